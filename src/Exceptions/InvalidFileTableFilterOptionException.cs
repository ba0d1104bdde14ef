using Cysaria.Tasman.Api.FileTable;
using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class InvalidFileTableFilterOptionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFileTableFilterOptionException"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="option">The option.</param>
        public InvalidFileTableFilterOptionException(FileTableFilterType field, FileTableFilterOption option) : base($"Option {option} not supported for filter type {field}.")
        {

        }
    }
}
