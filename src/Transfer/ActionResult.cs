namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Encapsulates the attributes of an action result action.
    /// </summary>
    public class ActionResult
    {
        /// <summary>
        /// Specifies if another process * must record the action that occurred on a task.
        /// </summary>
        /// <remarks>
        /// * Such as a background service.
        /// </remarks>
        public bool IsLongRunning { get; set; }

        /// <summary>
        /// The viewResult, if any.
        /// </summary>
        public ViewResult ViewResult { get; set; }

        /// <summary>
        /// Will be set if the action result holds a report file to download.
        /// </summary>
        public ReportFileDownload ReportFileDownload { get; set; }

        /// <summary>
        /// Defines what type of the action result is.
        /// </summary>
        public ActionResultType Type { get; set; }
    }
}
