using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Template to for colorss
    /// </summary>
    [System.Serializable]
    public class ColorTemplate
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the red.
        /// </summary>
        /// <value>The red.</value>
        [XmlAttribute]
        public byte Red { get; set; }
        /// <summary>
        /// Gets or sets the green.
        /// </summary>
        /// <value>The green.</value>
        [XmlAttribute]
        public byte Green { get; set; }
        /// <summary>
        /// Gets or sets the blue.
        /// </summary>
        /// <value>The blue.</value>
        [XmlAttribute]
        public byte Blue { get; set; }
        /// <summary>
        /// Gets or sets the alpha.
        /// </summary>
        /// <value>The alpha.</value>
        [XmlAttribute]
        public byte Alpha { get; set; }
    }
}
