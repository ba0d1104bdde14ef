using Cysaria.Tasman.Api.DataModel;
using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <summary>
    /// Exception whose payload is a ProgressTaskDescriptor. Message is always empty, so handlers
    /// must read Descriptor.
    /// </summary>
    public class ControllerTaskStartedException : Exception
    {
        /// <summary>
        /// Gets the descriptor.
        /// </summary>
        /// <value>
        /// The descriptor.
        /// </value>
        public ProgressTaskDescriptor Descriptor { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerTaskStartedException" /> class.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public ControllerTaskStartedException(ProgressTaskDescriptor descriptor) : base(string.Empty)
        {
            this.Descriptor = descriptor;
        }
    }
}
