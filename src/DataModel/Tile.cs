using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A Tile class.
/// </summary>
[XmlInclude(typeof(CountTile))]
[XmlInclude(typeof(TextTile))]
[XmlInclude(typeof(ButtonsTile))]
[XmlInclude(typeof(ChartTile))]
[XmlInclude(typeof(ListTile))]
[XmlRoot("Tile")]
public class Tile : IVersionable, ILocalizable, INamable, IIdentifiable
{
    /// <summary>
    /// The default width of each tile in logical location coordinate units.
    /// </summary>
    [XmlAttribute]
    public virtual int Width { get; set; } = 1;
    /// <summary>
    /// The Height of each tile in logical location coordinate units.
    /// </summary>
    [XmlAttribute]
    public virtual int Height { get; set; } = 1;
    /// <summary>
    /// The ID of the tile.
    /// </summary>
    [XmlAttribute]
    public virtual int Id { get; set; }
    /// <summary>
    /// The name of the tile.
    /// </summary>
    [XmlAttribute]
    public virtual string? Name { get; set; }
    /// <summary>
    /// The name key to find the localized text in the client language.
    /// </summary>
    [XmlAttribute]
    public virtual string? Localization { get; set; }
    /// <summary>
    /// A collection of properties that can be added to the tile.
    /// </summary>
    [XmlElement(ElementName = "Property")]
    public List<Property>? Properties { get; set; }    
    /// <summary>
    /// The version of the tile.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("1.0.0")]
    public string Version { get; set; } = "1.0.0";
    /// <summary>
    /// The last time when a change was made to the tile.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("Never")]
    public string LastEdited { get; set; } = "Never";
    /// <summary>
    /// The type of the tile.
    /// </summary>
    [XmlIgnore]
    public string? TileType { get; set; }
}
