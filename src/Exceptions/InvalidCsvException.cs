using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class InvalidCsvException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCsvException"/> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="line">The line.</param>
        public InvalidCsvException(string filename, in int line) : base($"File {filename} is not a valid csv file, because the number of items in line {line} differs from the other lines.")
        {

        }
    }
}
