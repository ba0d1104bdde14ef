/*
 * XML text block: Header is stored as an attribute and Description as the element's inner text.
 * Both default to empty.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class HelpText
{
    [XmlAttribute]
    [DefaultValue("")]
    public string Header { get; set; } = string.Empty;

    [XmlText]
    [DefaultValue("")]
    public string Description { get; set; } = string.Empty;
}
