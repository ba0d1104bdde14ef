using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Filter condition element to be embedded in <see cref="Filter"/> or <see cref="Aggregation"/>
    /// </summary>
    [System.Serializable]
    public class Condition
    {
        /// <summary>
        /// Gets or sets the property identifier.
        /// </summary>
        /// <value>The property identifier.</value>
        [XmlAttribute]
        public int PropertyId { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [XmlAttribute]
        public FilterType Type { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [XmlAttribute]
        public string Value { get; set; }
    }
}
