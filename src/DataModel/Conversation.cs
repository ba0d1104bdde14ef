using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A scripted chat-bot dialogue; each entry in Script is written as a separate Message element, in
/// list order.
/// </summary>
public class Conversation
{
    /// <summary>
    ///     A word that can be used in any intent to recognize it.
    /// </summary>
    [XmlAttribute]
    [DefaultValue("")]
    public string Keywords { get; set; } = string.Empty;

    /// <summary>
    /// The name of the chat.
    /// </summary>
    [XmlAttribute]
    [UsedImplicitly]
    public string Name { get; set; }

    /// <summary>
    /// The list of messages.
    /// </summary>
    [XmlElement(ElementName = "Message")]
    public List<ChatBotMessage> Script { get; set; } = [];

    /// <summary>
    /// if true, the bot will record the user's input
    /// </summary>
    [XmlAttribute]
    [DefaultValue(false)]
    public bool RecordInput { get; set; }
}
