using System;
using System.Data;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A tile instance class.
/// </summary>
public class TileInstance
{
    /// <summary>
    /// Gets or sets the tech ID.
    /// </summary>
    public Guid TechId { get; set; }
    /// <summary>
    /// Gets or sets the ID.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Gets or sets the tile ID.
    /// </summary>
    public int TileId { get; set; }
    /// <summary>
    /// Gets or sets the X location.
    /// </summary>
    public int LocationX { get; set; }
    /// <summary>
    /// Gets or sets the Y location.
    /// </summary>
    public int LocationY { get; set; }
    /// <summary>
    /// Gets or sets the settings.
    /// </summary>
    public TileSettings? Settings { get; set; }
}

/// <summary>
/// A tile settings class.
/// </summary>
public class TileSettings
{
    /// <summary>
    /// Gets or sets the tech ID.
    /// </summary>
    public Guid TechId { get; set; }
    /// <summary>
    /// Gets or sets the ID.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Gets or sets the user.
    /// </summary>
    public string? User { get; set; }
    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    public DataRow? Data { get; set; }
}
