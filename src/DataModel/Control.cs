using System;
using System.ComponentModel;
using System.Xml.Serialization;
// ReSharper disable MemberCanBePrivate.Global


namespace Cysaria.Tasman.Api.DataModel
{


///<summary>
/// Represents a UI element which can be displayed in a view to filter the view contents (e.g. a button or slider).
///</summary>
[Serializable]
public class Control
{
    ///<summary>
    /// The id of the control. It must be unique across the view it is used in.
    ///</summary>
    [XmlAttribute]
    public int Id { get; set; }

    /// <summary>
    /// The name of the control.
    /// </summary>
    [XmlAttribute]
    public string Name { get; set; } = null!;

    ///<summary>
    /// (Optional, defaults to false) If true, the Control is floating.
    ///</summary>
    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsFloating { get; set; }

    ///<summary>
    /// (Optional) The height of the control. Defaults to 0.
    ///</summary>
    [XmlAttribute]
    [DefaultValue(0)]
    public int Height { get; set; }

    /// <summary>
    ///  (Optional) The width of the control. Default value is 150.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(150)]
    public int Width { get; set; } = 150;

    /// <summary>
    /// (Optional) The margin to left neighbour.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(5)]
    public int MarginLeft { get; set; } = 5;


    /// <summary>
    /// (Optional) The margin to right neighbour.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(5)]
    public int MarginRight { get; set; } = 5;

    /// <summary>
    /// (Optional) The alignment of the control.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(Alignment.Left)]
    public Alignment Alignment { get; set; }

    /// <summary>
    /// (Optional, default=true) If false, the Control is not visible but still exists in the UI.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(true)]
    public bool IsVisible { get; set; } = true;

    /// <summary>
    /// (optional) tooltip to be displayed instead.
    /// </summary>
    [XmlAttribute]
    [DefaultValue("")]
    public string LocalizedToolTip { get; set; } = string.Empty;
}
}
