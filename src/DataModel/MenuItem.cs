/*
 * A recursive menu tree node for XML. Nested Menu elements become Children, and each node carries
 * a target id, a start type and an image, which default to 0, View and empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class MenuItem
{
    [XmlAttribute] public string Localization { get; set; }

    [XmlAttribute]
    [DefaultValue(0)]
    public int TargetId { get; set; }

    [XmlAttribute]
    [DefaultValue(MenuStartType.View)]
    public MenuStartType Type { get; set; }

    /// <summary>
    /// A newly constructed node starts with an empty, non-null list.
    /// </summary>
    [XmlElement(ElementName = "Menu")] public List<MenuItem> Children { get; set; } = new();

    [XmlAttribute]
    [DefaultValue("")]
    public string Image { get; set; } = "";
}
