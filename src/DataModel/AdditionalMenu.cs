/*
 * Name and path pair, each stored as an XML attribute.
 */
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class AdditionalMenu
{
    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public string Path { get; set; }
}
