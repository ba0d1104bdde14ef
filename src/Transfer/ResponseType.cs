namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Defines what the response holds.
    /// </summary>
    public enum ResponseType
    {
        /// <summary>
        /// As service method returning a result type (bool, enum, object, etc).
        /// </summary>
        Result = 0,

        /// <summary>
        /// No results.
        /// </summary>
        Success = 1,

        /// <summary>
        /// A response contains an error - typically it will no Data rows, but will contain at least one error.
        /// </summary>
        Error = 2,

        /// <summary>
        /// Data contains one or more rows with new data to display in a view.
        /// </summary>
        OpenView = 3,

        /// <summary>
        /// Data is a workflow to execute (and will contain the keys of the step to start in the row(s)).
        /// </summary>
        OpenWorkflow = 4,

        /// <summary>
        /// Rows will contain parameters for a report. If the parameters are invalid, an error will be returned.
        /// </summary>
        OpenReport = 5,

        /// <summary>
        /// If you request for a report, and the requested task takes more effort than the back-end will wait for the response session - the back-end may return with a task id. This result is intended to be sent back to the back-end by your implementation. Typically, you will check if the file is ready by asking the back-end once every second for the report. You can choose to have a view (or mixed with a message-box) counting upwards in seconds for how long the report has been generated.
        /// </summary>
        TaskStarted = 6
    }
}
