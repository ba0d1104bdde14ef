using System.Xml.Serialization;

#nullable enable

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// App's credit item
    /// </summary>
    public class Credit
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string? Name { get; set; }
    }
}
