namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Identifies the expected kind of result the front-end is expecting.
    /// </summary>
    public enum ActionResultType
    {
        /// <summary>
        /// Will be presented an information message if there has not been executed any tasks by the invoked action (yet, the action may still have validated and gathered results for presentation in another view or a message-box).
        /// </summary>
        NoActionRequired = 0,

        /// <summary>
        /// Will be presented with an additional or a new tabbed view (with the ViewId, epoch and mainModel id as suggested).
        /// Any data within the View-shell object returned should not be retrieved, but may be used if required, for instance validation of the parent
        /// view-family table itself.
        /// </summary>
        RunView = 1,

        /// <summary>
        /// Will be presented with a Tasman Client interface step. creates multiple views that should be open (update main view with new workflow sessionId and include it in the workflow close request).
        /// </summary>
        RunWorkflow = 2,

        /// <summary>
        /// Will present a generic failure-message if the interface has not already been presented with a request-specific inline message - such inline messages can be added as required to the view and/or workflow step that initiated the request.
        /// </summary>
        Failure = 3
    }
}
