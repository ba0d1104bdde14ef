namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// Rest method type
/// </summary>
public enum Method
{
    /// <summary>
    /// 
    /// </summary>
    Get,

    /// <summary>
    /// 
    /// </summary>
    Post,

    /// <summary>
    /// 
    /// </summary>
    Put,

    /// <summary>
    /// 
    /// </summary>
    Delete
}
