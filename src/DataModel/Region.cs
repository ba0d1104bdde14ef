/*
 * Content that groups a list of Line elements under a localization key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class Region : Content
{
    [XmlAttribute] public string Localization { get; set; }

    [XmlElement(ElementName = "Line")] public List<Line> Lines { get; set; }
}
