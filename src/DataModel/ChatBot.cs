using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

#nullable enable
namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Central object for an integrated chat bot.
/// </summary>
public class ChatBot
{
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [XmlAttribute]
    [DefaultValue("Tasman")]
    public string Name { get; set; } = "Tasman";

    /// <summary>
    /// Gets or sets the time to type.
    /// </summary>
    /// <value>The time to type.</value>
    [XmlAttribute]
    [DefaultValue(1000)]
    public int TimeToType { get; set; } = 1000;

    /// <summary>
    /// Gets or sets the typing indicator.
    /// </summary>
    /// <value>The typing indicator.</value>
    [XmlAttribute]
    [DefaultValue("Tasman schreibt...")]
    public string TypingIndicator { get; set; } = "Tasman schreibt...";

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    [XmlAttribute]
    [DefaultValue("Tasman Chat")]
    public string Title { get; set; } = "Tasman Chat";

    /// <summary>
    /// Gets or sets the conversations.
    /// </summary>
    /// <value>The conversations.</value>
    [XmlElement(ElementName = "Conversation")]
    public List<Conversation>? Conversations { get; set; }

    /// <summary>
    /// Gets or sets the fallback conversation.
    /// </summary>
    /// <value>The fallback conversation.</value>
    public Conversation? FallbackConversation { get; set; }

    /// <summary>
    /// Gets or sets the starting conversation.
    /// </summary>
    /// <value>The starting conversation.</value>
    public Conversation? StartingConversation { get; set; }
}
