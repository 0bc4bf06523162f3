// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowDetails.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowDetails
    {
    }
}
