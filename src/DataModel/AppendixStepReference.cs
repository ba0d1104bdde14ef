using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Defines how an appendix is referenced in a step.
/// </summary>
public class AppendixStepReference
{
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    [XmlText]
    public int Id { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is visible.
    /// </summary>
    /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    [DefaultValue(true)]
    public bool IsVisible { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether this appendix is an info appendix, which means that it does not effect the visiblity of the step it is included in
    /// </summary>
    /// <value><c>true</c> if this appendix is an info-appendix; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    [DefaultValue(false)]
    public bool Info { get; set; }
}
