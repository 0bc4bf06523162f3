// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowFeatureInstanceFactory.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowFeatureInstanceFactory
    {
        IWorkflowFeatureInstanceData CreateWorkflowFeatureInstanceData(IDocument document, byte[] packageHash);
    }
}
