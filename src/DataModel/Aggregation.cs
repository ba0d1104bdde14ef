using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Filter for Foreign Model Keys
    /// </summary>
    [System.Serializable]
    public class Aggregation
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [XmlAttribute]
        public AggregationType Type { get; set; }
        /// <summary>
        /// Gets or sets the model identifier.
        /// </summary>
        /// <value>The model identifier.</value>
        [XmlAttribute]
        public int ModelId { get; set; }
        /// <summary>
        /// Gets or sets the property identifier.
        /// </summary>
        /// <value>The property identifier.</value>
        [XmlAttribute]
        public int PropertyId { get; set; }
        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        /// <value>The filters.</value>
        [XmlElement(ElementName = "Filter")]
        public List<Filter> Filters { get; set; }
        /// <summary>
        /// Gets or sets the conditions.
        /// </summary>
        /// <value>The conditions.</value>
        [XmlElement(ElementName = "Condition")]
        public List<Condition> Conditions { get; set; }
    }
}
