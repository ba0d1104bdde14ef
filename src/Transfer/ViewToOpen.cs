using System;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// A detailed description of a view to be opened by the client.
    /// </summary>
    public class ViewToOpen
    {
        /// <summary>
        /// The unique identifier of the view-session.
        /// </summary>
        public Guid ViewSessionId { get; set; }

        /// <summary>
        /// The view which shall be opened.
        /// </summary>
        public View View { get; set; }

        /// <summary>
        /// Only required if the view is a step in a workflow. Then this value shall be true.
        /// </summary>
        public bool IsWorkflow { get; set; }

        /// <summary>
        /// Will be set if this view is requesting to open a report.
        /// </summary>
        public ReportFileDownload ReportFileDownload { get; set; }
    }
}
