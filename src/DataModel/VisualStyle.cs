using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Represents a visual style, where resources and colors can be overridden for restyling the Tasman UI.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Style")]
    public class VisualStyle : object
    {
        /// <summary>
        /// The DisplayName that is shown to the user in the options window.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string DisplayName { get; set; } = String.Empty;

        /// <summary>
        /// List of images (or xaml code).
        /// </summary>
        [XmlElement(ElementName = "Resource")]
        public List<ResourceFile> Resources { get; set; } = new List<ResourceFile>();

        /// <summary>
        /// List of wpf colors to replace.
        /// </summary>
        [XmlElement(ElementName = "Color")]
        public List<ColorTemplate> Colors { get; set; } = new List<ColorTemplate>();
    }
}
