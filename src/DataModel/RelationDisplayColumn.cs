/*
 * Names the property to display for a relation, with a date-time format string.
 */
using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class RelationDisplayColumn
{
    [XmlAttribute] public int PropertyId { get; set; }

    [XmlAttribute] public string DateTimeFormat { get; set; }
}
