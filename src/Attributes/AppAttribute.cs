using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class AppAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public AppAttribute() { }
}
