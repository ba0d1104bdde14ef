/*
 * Gathers rows from model controllers and packages them with the model id that SetModel stores.
 */
using Cysaria.Tasman.Api.Controllers;

namespace Cysaria.Tasman.Api.DataModel;

public class ListTileResult : ITileResult
{
  private int modelId;
  public List<DataRow> DataRows { get; } = new List<DataRow>();
  
  public DataSet GetDataSet()
  {
    // The set shares the DataRows list and does not copy it; if SetModel was never called, ModelId
    // is 0.
    return new DataSet()
    {
        Rows = DataRows,
        ModelId = this.modelId
    };
  }

  public void Add(ModelController controller)
  {
    DataRows.Add(controller.Row.ToDataRow());
  }

  public void SetModel(Model model)
  {
    this.modelId = model.Id;
  }
}
