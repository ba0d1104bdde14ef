using System;

namespace Cysaria.Tasman.Api.Extension
{
    /// <summary>
    /// Holder class
    /// </summary>
    public class ExtensionWrapper
    {
        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public Type Gateway { get; set; }
        /// <summary>
        /// Gets or sets the name of the extension.
        /// </summary>
        /// <value>The name of the extension.</value>
        public string ExtensionName { get; set; }
    }
}
