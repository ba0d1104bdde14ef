using Cysaria.Tasman.Api.Exceptions;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class RestException : ControllerException
{
    /// <summary>
    /// 
    /// </summary>
    /// <param name="message"></param>
    public RestException(string message) : base(message) { }
}
