/*
 * Holds rows together with data sets looked up by a joined primary key.
 */
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.DataModel;

public class JoinedDataSet
{
  public List<DataRow> Rows { get; set; } = new();
  
  public HashMap<JoinedPrimaryKey, DataSet> JoinedSet { get; set; } = new();
}
