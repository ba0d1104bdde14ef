using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class ControllerExitException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerExitException"/> class.
        /// </summary>
        public ControllerExitException() : base(string.Empty)
        { }
    }
}
