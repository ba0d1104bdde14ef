using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// A virtual aggregation body (Models can have multiple aggregation bodies)
    /// </summary>
    [XmlRoot(ElementName = "Object")]
    public class AggregationObject : IVersionable, ILocalizable, INamable, IIdentifiable
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [XmlAttribute]
        public int Id { get; set; }
        /// <value>The localization.</value>
        [XmlAttribute]
        public string Localization { get; set; }
        /// <summary>
        /// The list of the object's version
        /// </summary>
        /// <value>The version.</value>
        [XmlAttribute]
        [DefaultValue("1.0.0")]
        public string Version { get; set; } = "1.0.0";
        /// <summary>
        /// The Date of the last edit
        /// </summary>
        /// <value>The last edited.</value>
        [XmlAttribute]
        [DefaultValue("Never")]
        public string LastEdited { get; set; } = "Never";

        /// <summary>
        /// The embedded objects
        /// </summary>
        /// <value>The objects.</value>
        [XmlElement(ElementName = "Object")]
        public List<AggregationObject> Objects { get; set; } = new List<AggregationObject>();
        /// <summary>
        /// The available properties
        /// </summary>
        /// <value>The properties.</value>
        [XmlElement(ElementName = "Properties")]
        public List<Property> Properties { get; set; } = new List<Property>();
        /// <summary>
        /// Objects to scan when querring
        /// </summary>
        /// <value>The lists.</value>
        [XmlElement(ElementName = "List")]
        public List<AggregationList> Lists { get; set; } = new List<AggregationList>();
    }
}
