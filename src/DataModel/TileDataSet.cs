using System;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A TileDataSet class.
/// </summary>
public class TileDataSet : DataSet
{
    /// <summary>
    /// Gets or sets the optional chart type (bar, pie or line).
    /// </summary>
    public ChartType? Type { get; set; }
}
