using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class PluginAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public PluginAttribute() { }
}
