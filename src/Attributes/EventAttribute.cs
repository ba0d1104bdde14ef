using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class EventAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    public EventAttribute(string name = null)
    {
        // A null name is allowed and is the default.
        Name = name;
    }
}
