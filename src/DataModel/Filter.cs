/*
 * A serializable filter condition: a property id, a filter type and a value string, written as XML
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
[Serializable]
public class Filter
{
    [XmlAttribute]
    public int PropertyId { get; set; }

    [XmlAttribute]
    public FilterType Type { get; set; }

    [XmlAttribute]
    public string Value { get; set; }
}
}
