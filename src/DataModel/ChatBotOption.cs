using System.ComponentModel;
using System.Xml.Serialization;

#nullable enable

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Client side option to select.
/// </summary>
public class ChatBotOption
{
    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>The text.</value>
    [XmlAttribute]
    public string? Text { get; set; }

    /// <summary>
    /// Gets or sets the follow up.
    /// </summary>
    /// <value>The follow up.</value>
    [XmlAttribute]
    [DefaultValue("")]
    public string? FollowUp { get; set; } = string.Empty;
}
