// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow enum WorkflowReturnCode.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public enum WorkflowReturnCode
    {
        Successful,
        Connected,
        Failed,
        Cancelled
    }
}
