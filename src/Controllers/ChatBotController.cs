/*
 * Routes a chatbot's output and conversation control through Server.Action: the Status property
 * reads its chat status, SendMessage and both StartConversation overloads pass their arguments
 * straight on, and the overridden Message and Error methods send text into the chat. Error formats
 * its text, sends it as a message and then calls Exit.
 */
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using System;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Main controller to handle chatbot
    /// </summary>
    public class ChatBotController : BaseController
    {
        /// <summary>
        /// Current status of the conversation
        /// </summary>
        public ChatStatus Status
        {
            get
            {
                return Server.Action.ChatStatus;
            }
        }
        /// <summary>
        /// Sends a message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="waitForInput"></param>
        /// <param name="options"></param>
        public void SendMessage(string message, bool waitForInput = true, params string[] options)
        {
            Server.Action.SendMessage(message, waitForInput, options);
        }
        /// <summary>
        /// Starts a conversation with a given name
        /// </summary>
        /// <param name="conversationName"></param>
        public void StartConversation(string conversationName)
        {
            Server.Action.StartConversation(conversationName);
        }

        public void StartConversation(Conversation conversation)
        {
            Server.Action.StartConversation(conversation);
        }

        /// <summary>
        /// Checks if the user input contains one or many keywords
        /// </summary>
        /// <param name="input"></param>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public bool HasKeyword(string input, params string[] keywords)
        {
            // Returns true at the first keyword that matches, so keyword order only decides which
            // is tested first; an empty keyword list gives false.
            foreach (var k in keywords)
            {
                if (input.Match(k))
                    return true;
            }
            return false;
        }
        protected override void Error(string message, params object[] parameter)
        {
            if (message == string.Empty)
            {
                Exit();
            }
            // Formatting runs only when parameters are given, so a message such as "Use {braces}"
            // with no parameters is sent as written rather than passed to string.Format, which
            // would throw on the stray braces.
            if (parameter.Length > 0)
                message = string.Format(message, parameter);

            Message(message, waitForInput: true);
            Exit();
        }

        protected void Error(string message, bool waitForInput, params object[] parameter)
        {
            if (message == string.Empty)
            {
                Exit();
            }
            if (parameter.Length > 0)
                message = string.Format(message, parameter);

            Message(message, waitForInput: waitForInput);
            Exit();
        }
        protected override void Message(object text)
        {
            // Sends without waiting for input; the two-argument overload below lets the caller
            // choose to wait.
            Server.Action.SendMessage(text.ToString(), false);
        }
        protected void Message(object text, bool waitForInput)
        {
            Server.Action.SendMessage(text.ToString(), waitForInput);
        }
        protected override void Message(string text, params object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
                text = string.Format(text, parameters);

            // The cast to object selects Message(object); without it, the string would bind back
            // to this method with an empty params array and recurse without end.
            Message((object)text);
        }
    }
}
