// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow class WorkflowExecutionResult: how a
// workflow item's run ended, with the add-in's message.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public class WorkflowExecutionResult
    {
        public WorkflowExecutionResult(WorkflowReturnCode returnCode, string feedbackMessage)
        {
            ReturnCode = returnCode;
            FeedbackMessage = feedbackMessage;
        }

        public WorkflowReturnCode ReturnCode { get; }

        public string FeedbackMessage { get; }
    }
}
