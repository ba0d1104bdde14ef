using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class ControllerValidationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerValidationException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ControllerValidationException(string message) : base(message) { }
    }
}
