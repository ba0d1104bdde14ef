namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// 
/// </summary>
public enum FilterGroups
{
    /// <summary>
    /// 
    /// </summary>
    Code,

    /// <summary>
    /// 
    /// </summary>
    User
}
