namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public enum SecurityLevel
{
    /// <summary>
    /// 
    /// </summary>
    Token,

    /// <summary>
    /// 
    /// </summary>
    Insecure,

    /// <summary>
    /// 
    /// </summary>
    UserBoundToken
}
