// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowFeatureInstanceData.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowFeatureInstanceData
    {
        IWorkflowAddIn WorkflowAddIn { get; }
    }
}
