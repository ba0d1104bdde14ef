/*
 * Content that draws a separator, with its line shown unless ShowLine is false in the XML.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class Separator : Content
{
    [XmlAttribute]
    [DefaultValue(true)]
    public bool ShowLine { get; set; } = true;
}
