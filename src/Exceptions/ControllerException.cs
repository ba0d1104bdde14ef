using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception"/>
    public class ControllerException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ControllerException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The inner.</param>
        public ControllerException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
