using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class AssistantStepException : Exception
    {
        /// <summary>
        /// Gets the step identifier.
        /// </summary>
        /// <value>
        /// The step identifier.
        /// </value>
        public int StepId { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantStepException"/> class.
        /// </summary>
        /// <param name="stepId">The step identifier.</param>
        public AssistantStepException(int stepId)
        {
            // No message is passed to the base class, so Message is the framework default. StepId
            // carries the only detail.
            this.StepId = stepId;
        }
    }
}
