using Cysaria.Tasman.Api.Util;
using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class VersionAttribute : System.Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public string Version { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="version"></param>
    public VersionAttribute(string version)
    {
        // Kept as raw text; the version format is not checked here.
        Version = version;
    }
}
