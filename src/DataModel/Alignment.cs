using System;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Alignment for text
/// </summary>
[Serializable]
public enum Alignment
{
    /// <summary>
    /// Align the elements to the left
    /// </summary>
    Left,

    /// <summary>
    /// Center the elements
    /// </summary>
    Center,

    /// <summary>
    /// Align the elements to the right
    /// </summary>
    Right
}
