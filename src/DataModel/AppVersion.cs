using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Versioning descriptor for apps
    /// </summary>
    [System.Serializable]
    public class AppVersion
    {
        /// <summary>
        /// Gets or sets the major.
        /// </summary>
        /// <value>The major.</value>
        [XmlAttribute]
        public int Major { get; set; }
        /// <summary>
        /// Gets or sets the minor.
        /// </summary>
        /// <value>The minor.</value>
        [XmlAttribute]
        public int Minor { get; set; }
        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        /// <value>The revision.</value>
        [XmlAttribute]
        public int Revision { get; set; }

        /// <summary>
        /// Returns the version as string formatted {major}.{minor}.{revision}
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // No padding or separators beyond the dots. For example, Major 2, Minor 0, Revision 5
            // gives "2.0.5", and an unset version gives "0.0.0".
            return $"{this.Major}.{this.Minor}.{this.Revision}";
        }
    }
}
