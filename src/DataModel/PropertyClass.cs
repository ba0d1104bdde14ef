namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum PropertyClass
{
    /// <summary>
    /// 
    /// </summary>
    Data,

    /// <summary>
    /// 
    /// </summary>
    Aggregation,

    /// <summary>
    /// 
    /// </summary>
    Filter
}
