using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A Text class.
/// </summary>
[Serializable]
public class Text : Control
{
    /// <summary>
    /// Gets or sets the ID of the property displayed as text.
    /// </summary>
    [XmlAttribute]
    public int PropertyId { get; set; }
    /// <summary>
    /// Gets or sets the localization key for the text.
    /// </summary>
    [XmlAttribute]
    public string? Localization { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether the text should be emphasized.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool Emphasize { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether the text is multiline.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool MultiLine { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether the text is informative only.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool IsInfoText { get; set; }
}
