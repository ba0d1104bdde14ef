/*
 * Holds a Guid identifier paired with a display name, with no behaviour.
 */
using System;

namespace Cysaria.Tasman.Api.Transfer
{
    public class ProgressTaskDescriptor
    {
        /// <summary>
        /// Stays Guid.Empty until set, because nothing here generates a value.
        /// </summary>
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
