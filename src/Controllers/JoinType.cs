namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// 
/// </summary>
public enum JoinType
{
    /// <summary>
    /// 
    /// </summary>
    Left,

    /// <summary>
    /// 
    /// </summary>
    Inner,

    /// <summary>
    /// 
    /// </summary>
    Right
}
