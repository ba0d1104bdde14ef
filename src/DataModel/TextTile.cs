using System.Collections.Generic;
using System.Data;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A TextTile class.
/// </summary>
public class TextTile : Tile
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TextTile"/> class.
    /// </summary>
    public TextTile()
    {
        // TileType is not serialized, so the constructor sets it on every instance, including ones
        // created while loading XML.
        TileType = nameof(TextTile);
    }
}
/// <summary>
/// A TextTileResult class.
/// </summary>
public class TextTileResult : ITileResult
{
    /// <summary>
    /// Gets or sets the text for the tile.
    /// </summary>
    public string Text { get; set; } = string.Empty;
    /// <summary>
    /// Gets the data set for the dashboard view.
    /// </summary>
    /// <returns>A DataSet.</returns>
    public DataSet GetDataSet()
    {
        // The result is always a single row that holds the tile text under key 1.
        return new DataSet { Rows = new List<DataRow> { new DataRow { {1, Text} } } };
    }
}
