using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Encapsulates the result data of an executed workflow's step.
    /// </summary>
    public class WorkflowResult
    {
        public WorkflowResult()
        {
        }

        /// <summary>
        /// Without a step id, NextStepId stays zero, the int default.
        /// </summary>
        public WorkflowResult(DataRow row)
        {
            Row = row;
        }

        /// <summary>
        /// The in modifier only passes nextStepId read-only; the value is still copied into
        /// NextStepId.
        /// </summary>
        public WorkflowResult(DataRow row, in int nextStepId)
        {
            Row = row;
            NextStepId = nextStepId;
        }

        /// <summary>
        /// The data to be used for the result, may be the same as was the request. The client will request to open the Views included in the list of the View of the Workflows (and use the information in this value to onload to achieve the expected result).
        /// </summary>
        public DataRow Row { get; set; }

        /// <summary>
        /// The next step that the back-end suggests that the front-end controller should follow.
        /// </summary>
        public int NextStepId { get; set; }
    }
}
