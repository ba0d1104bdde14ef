using System.Collections.Generic;

#nullable enable

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Status client bot status managent for convenient access.
    /// </summary>
    public class ChatStatus
    {
        /// <summary>
        /// Gets or sets the active conversation.
        /// </summary>
        public Conversation? ActiveConversation { get; set; }

        /// <summary>
        /// Gets or sets the previous message.
        /// </summary>
        public ChatBotMessage? PreviousMessage { get; set; }

        /// <summary>
        /// Gets the captures.
        /// </summary>
        public List<string> Captures { get; } = new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ChatStatus"/> is recorded.
        /// </summary>
        public bool Recorded { get; set; }
    }
}
