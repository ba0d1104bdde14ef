using Cysaria.Tasman.Api.Controllers.Rest;
using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// Add a path to a method that will be available on the rest api
/// </summary>
public class EndpointAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// 
    /// </summary>
    public Method Method { get; }

    /// <summary>
    /// 
    /// </summary>
    public SecurityLevel Security { get; }

    /// <summary>
    /// Create a rest endpoint
    /// </summary>
    /// <param name="path">Path of the endpoint</param>
    public EndpointAttribute(string path, Method method, SecurityLevel security = SecurityLevel.Token)
    {
        // Stored as given; the path is not normalized here, so slashes stay as written.
        Path = path;
        Method = method;
        // Token is the default, so an endpoint is only Insecure when that is asked for explicitly.
        Security = security;
    }
}
