namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum ChartType
{
    /// <summary>
    /// 
    /// </summary>
    Pie,

    /// <summary>
    /// 
    /// </summary>
    Bar,

    /// <summary>
    /// 
    /// </summary>
    Doughnut,

    /// <summary>
    /// 
    /// </summary>
    Line,

    /// <summary>
    /// 
    /// </summary>
    Spline,

    /// <summary>
    /// 
    /// </summary>
    Bubble,

    /// <summary>
    /// 
    /// </summary>
    Area
}
