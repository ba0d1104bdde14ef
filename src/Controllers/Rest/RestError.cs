namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class RestError
{
    /// <summary>
    /// 
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public string Details { get; set; }
}
