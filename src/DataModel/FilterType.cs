namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum FilterType
{
    /// <summary>
    /// 
    /// </summary>
    Value,

    /// <summary>
    /// 
    /// </summary>
    Filter,

    /// <summary>
    /// 
    /// </summary>
    LiveFilter,

    /// <summary>
    /// 
    /// </summary>
    Property
}
