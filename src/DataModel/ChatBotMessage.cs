using System.Collections.Generic;
using System.Xml.Serialization;

#nullable enable

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Single message block.
/// </summary>
public class ChatBotMessage
{
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [XmlAttribute]
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>The text.</value>
    [XmlAttribute]
    public string? Text { get; set; }

    /// <summary>
    /// Gets or sets the options.
    /// </summary>
    /// <value>The options.</value>
    [XmlElement(ElementName = "Option")]
    public List<ChatBotOption>? Options { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [trigger record].
    /// </summary>
    /// <value><c>true</c> if [trigger record]; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public bool TriggerRecord { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [wait for input].
    /// </summary>
    /// <value><c>true</c> if [wait for input]; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public bool WaitForInput { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="ChatBotMessage"/> is validate.
    /// </summary>
    /// <value><c>true</c> if validate; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public bool Validate { get; set; }
}
