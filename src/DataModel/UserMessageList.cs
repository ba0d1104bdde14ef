using System;
using System.Linq;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A user message list class.
/// </summary>
public class UserMessageList
{
    /// <summary>
    /// Gets or sets a flag indicating whether the list has been updated and not yet been
    /// acknowledged by the server.
    /// </summary>
    public bool IsUpdated { get; set; }
    /// <summary>
    /// Clears the list of messages.
    /// </summary>
    public void Clear()
    {
       Messages.Clear();
       // Clearing counts as a change even when the list was already empty, so the flag is raised
       // anyway.
       IsUpdated = true;
    }
    /// <summary>
    /// Gets the number of messages contained in the list.
    /// </summary>
    /// <returns>The count of messages.</returns>
    public int Count()
    {
        return Messages.Count;
    }
    /// <summary>
    /// Gets the number of messages contained in the list for a given type.
    /// </summary>
    /// <returns>The count of messages.</returns>
    public int Count(UserMessageType type)
    {
        // Scans the whole list on each call and returns zero when no message has the given type.
        return Messages.Count(x => x.Type == type);
    }
    /// <summary>
    /// Adds a UserMessage to the list.
    /// </summary>
    /// <param name="userMessage">A UserMessage.</param>
    public void Add(UserMessage userMessage)
    {
        Messages.Add(userMessage);
        // The flag is raised after the message is stored, so it stays set until Acknowledge is
        // called.
        IsUpdated = true;
    }
    /// <summary>
    /// Acknowledges the last log.
    /// </summary>
    public void Acknowledge()
    {
        // Only the flag is reset; the messages stay in the list.
        IsUpdated = false;
    }
    /// <summary>
    /// A list of messages.
    /// </summary>
    public ThreadSafeList<UserMessage> Messages { get; set; } = new ThreadSafeList<UserMessage>();
}
