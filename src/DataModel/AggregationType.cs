namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum AggregationType
{
    /// <summary>
    /// 
    /// </summary>
    Sum,

    /// <summary>
    /// 
    /// </summary>
    Count,

    /// <summary>
    /// 
    /// </summary>
    LookUp,

    /// <summary>
    /// 
    /// </summary>
    Average,

    /// <summary>
    /// 
    /// </summary>
    Minimum,

    /// <summary>
    /// 
    /// </summary>
    Maximum,

    /// <summary>
    /// 
    /// </summary>
    Exists
}
