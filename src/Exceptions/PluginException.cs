using System;

namespace Cysaria.Tasman.Api.Exceptions;

/// <summary>
/// e.g. Server Exception are tunneled to Controller as Plugin Error
/// </summary>
public class PluginException : ControllerException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PluginException" /> class.
    /// </summary>
    /// <param name="inner">The inner.</param>
    public PluginException(Exception inner) : base($"Plugin: {inner.Message}", inner)
    {
    }
}
