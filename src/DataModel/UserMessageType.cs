namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum UserMessageType
{
    /// <summary>
    /// 
    /// </summary>
    Debug,

    /// <summary>
    /// 
    /// </summary>
    Info,

    /// <summary>
    /// 
    /// </summary>
    Warning,

    /// <summary>
    /// 
    /// </summary>
    Error
}
