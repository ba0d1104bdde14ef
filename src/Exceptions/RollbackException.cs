using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class RollbackException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RollbackException" /> class.
        /// </summary>
        /// <param name="reason">The reason.</param>
        public RollbackException(string reason) : base(reason)
        { }
    }
}
