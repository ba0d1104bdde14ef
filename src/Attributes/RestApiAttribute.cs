using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class RestApiAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public string BasePath { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="basePath"></param>
    public RestApiAttribute(string basePath)
    {
        // Stored as given, with no slash normalization.
        BasePath = basePath;
    }
}
