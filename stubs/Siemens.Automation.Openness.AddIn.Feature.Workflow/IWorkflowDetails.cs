// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowDetails.
using Siemens.Automation.Basics;
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowDetails
    {
        MultilingualText WorkflowName { get; }
    }
}
