using System;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A user message class.
/// </summary>
public class UserMessage
{
    /// <summary>
    /// Gets or sets the technical ID of the message.
    /// </summary>
    public Guid Id { get; set; }
    /// <summary>
    /// Gets or sets the code.
    /// </summary>
    public string? Code { get; set; }
    /// <summary>
    /// Gets or sets the localizable text that can be formatted with parameters.
    /// </summary>
    public string? LocalizableText { get; set; }
    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    public UserMessageType Type { get; set; }
    /// <summary>
    /// Gets or sets the time stamp.
    /// </summary>
    public DateTime TimeStamp { get; set; }
    /// <summary>
    /// Gets or sets the sender.
    /// </summary>
    public string? Sender { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether a view is linked to the message.
    /// </summary>
    public bool IsViewLinked { get; set; }
    /// <summary>
    /// Gets or sets the view ID.
    /// </summary>
    public int ViewId { get; set; }
    /// <summary>
    /// Gets or sets an optional data row that can be used to deep link the message to a view.
    /// </summary>
    public DataRow? Row { get; set; }
    /// <summary>
    /// Gets or sets an optional date if the message is relevant for a specific date (e.g. a pay day).
    /// </summary>
    public DateTime RelevantDateTime { get; set; }
    /// <summary>
    /// Gets or sets the optional company that the message is relevant for.
    /// </summary>
    public Company? CurrentCompany { get; set; }
    /// <summary>
    /// Gets or sets the optional exact Lohn version that is relevant for the message.
    /// </summary>
    public string? LohnVersion { get; set; }
}
