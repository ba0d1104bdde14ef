/*
 * Holds a sort specification as one raw Properties string taken from an XML attribute.
 */
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class OrderBy
{
    [XmlAttribute] public string Properties { get; set; }
}
