// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow class WorkflowException: a workflow
// add-in could not be reached or failed.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public class WorkflowException : System.Exception
    {
        public WorkflowException(string message)
            : base(message)
        {
        }
    }
}
