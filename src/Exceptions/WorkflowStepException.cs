/*
 * Exception carrying a step id; its one constructor sets no message, so the base default message
 * applies.
 */
using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    
    public class WorkflowStepException : Exception
    {
        public int StepId { get; }

        public WorkflowStepException(int stepId)
        {
            StepId = stepId;
        }
    }
}
