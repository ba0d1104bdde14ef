using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class ResultException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ResultException(string message) : base(message) { }
    }
}
