/*
 * A tile with a row format attribute, whose constructor sets TileType to ListTile.
 */
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class ListTile : Tile
{
  [XmlAttribute]
  public virtual string DataRowFormat
  {
    get;
    set;
  }
  
  public ListTile()
  {
    this.TileType = "ListTile";
  }
}
