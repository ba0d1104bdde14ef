/*
 * A ribbon button definition for XML. It holds an action, id, name and view, an optional dialog,
 * key and image, a tooltip child element, and collections of user and code constraints.
 * IsHitTestVisible is runtime-only state and is not serialized.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class RibbonButton : IButton
{
    [XmlAttribute]
    [DefaultValue("")]
    public string Dialog { get; set; } = string.Empty;

    [XmlAttribute]
    [DefaultValue("")]
    public string Key { get; set; } = string.Empty;

    [XmlAttribute]
    [DefaultValue("")]
    public string Image { get; set; } = string.Empty;

    /// <summary>
    /// Action and Id have no DefaultValue, so they are always written.
    /// </summary>
    [XmlAttribute] public ButtonAction Action { get; set; }
    [XmlAttribute] public int Id { get; set; }

    [XmlAttribute] public string Name { get; set; }

    [XmlAttribute] public string Localization { get; set; }

    [XmlElement] public HelpText LocalizedToolTip { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool NoTransaction { get; set; }

    /// <summary>
    /// The button is visible unless the XML says otherwise, and the attribute is written only when
    /// it is false.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(true)]
    public bool IsVisible { get; set; } = true;

    [XmlAttribute] public int ViewId { get; set; }

    /// <summary>
    /// 0 is the default value and is left out of the XML.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(0)]
    public int HyperlinkPropertyId { get; set; }

    /// <summary>
    /// These have no XML attribute, so XmlSerializer treats them as child elements named after the
    /// properties.
    /// </summary>
    public ConstraintCollection UserConstraints { get; set; }
    public ConstraintCollection CodeConstraints { get; set; }

    [XmlIgnore] public bool IsHitTestVisible { get; set; }
}
