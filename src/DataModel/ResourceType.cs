using System;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Type of resource
/// </summary>
[Serializable]
public enum ResourceType
{
    /// <summary>
    /// The resource is an image
    /// </summary>
    Image,

    /// <summary>
    /// The resource is a font
    /// </summary>
    Font,

    /// <summary>
    /// The resource is an icon
    /// </summary>
    Icon
}
