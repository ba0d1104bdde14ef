using System;

namespace Cysaria.Tasman.Api.Exceptions;

/// <summary>
/// Exception to be thrown for missing filters in FileTable-based queries
/// </summary>
/// <seealso cref="System.Exception" />
public class MissingFileTablePathFilterException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MissingFileTablePathFilterException"/> class.
    /// </summary>
    public MissingFileTablePathFilterException() : base("No path filter set!")
    {

    }
}
