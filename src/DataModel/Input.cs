/*
 * Describes an input control read from XML: its bound property, the columns it shows, masking,
 * download and upload switches, format and pattern strings, and whether it can be edited, mostly
 * as attributes.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    [Serializable]
    public class Input: Control
    {
        [XmlAttribute]
        public int PropertyId { get; set; }

        /// <summary>
        /// Each entry maps to a repeated Column child element, with no wrapping list element.
        /// </summary>
        [XmlElement(ElementName = "Column")]
        public List<RelationDisplayColumn> DisplayedColumns { get; set; } = new();

        [XmlAttribute]
        public bool Masked { get; set; }

        /// <summary>
        /// deprecated
        /// replaced by Type="InputWatermarkTextBox", contains watermarked text
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string Watermark { get; set; } = string.Empty;
        
        /// <summary>
        /// XmlSerializer does not write a value equal to its DefaultValue, so false leaves this
        /// attribute out.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool DisableDownload { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool DirectDownload { get; set; }
        
        [XmlAttribute]
        [DefaultValue(false)]
        public bool DisableUpload { get; set; }

        [XmlAttribute]
        public string? DateFormat { get; set; }

        [XmlAttribute]
        public string? TimeFormat { get; set; }

        [XmlAttribute]
        public string? TextPattern { get; set; }

        [XmlAttribute]
        public string? PatternHint { get; set; }

        /// <summary>
        /// The initializer matches DefaultValue(true), so an input whose XML lacks this attribute
        /// stays editable.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsEditable { get; set; } = true;

        [XmlElement]
        public MenuHelpText LocalizedMenuHelpText { get; set; }
    }
}
