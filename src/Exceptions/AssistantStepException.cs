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
        /// <param name="stepIdId">The step identifier identifier.</param>
        public AssistantStepException(int stepIdId)
        {
            // No message is passed to the base class, so Message is the framework default. StepId
            // carries the only detail.
            this.StepId = stepIdId;
        }
    }
}
