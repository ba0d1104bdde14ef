using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
/// A simple tile showing a Number. Also possible to show a number and an icon
/// with a hint number and a hint text.
/// </summary>
public class CountTile : Tile
{
    /// <summary>
    /// Sets the type tag so a CountTile keeps its kind when stored or serialized through the base
    /// Tile.
    /// </summary>
    public CountTile()
    {
        TileType = "CountTile";
    }

    /// <summary>
    /// The format of the number, given as a .NET numeric format string.
    /// </summary>
    /// <example>C - currency</example>
    /// <example>D - decimal</example>
    /// <example>F - fixed point</example>
    /// <example>G - general</example>
    /// <example>N - number</example>
    /// <example>P - percent</example>
    [XmlAttribute]
    public virtual string NumberFormat { get; set; }

    /// <summary>
    /// Displays a hint below the number.
    /// </summary>
    [XmlAttribute]
    public virtual bool DisplayHint { get; set; }
}

/// <summary>
///     Represents the result of a CountTile query
/// </summary>
public class CountTileResult : ITileResult
{
    /// <summary>
    ///     semantic number
    /// </summary>
    public decimal Count { get; set; }

    /// <summary>
    ///     Main text
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <summary>
    ///     hint label
    /// </summary>
    public string HintText { get; set; } = string.Empty;

    /// <summary>
    ///     hint icon
    /// </summary>
    public string HintImage { get; set; } = string.Empty;

    /// <summary>
    /// Packs the result into one row keyed 1 to 4: Count, Text, HintText, HintImage. Readers depend
    /// on these ids, so renumbering breaks them.
    /// </summary>
    public DataSet GetDataSet()
    {
        return new DataSet
        {
            Rows = new List<DataRow>
            {
                new()
                {
                    { 1, Count },
                    { 2, Text },
                    { 3, HintText },
                    { 4, HintImage }
                }
            }
        };
    }
}
}
