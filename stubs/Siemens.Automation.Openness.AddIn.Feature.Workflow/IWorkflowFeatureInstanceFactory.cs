// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowFeatureInstanceFactory.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowFeatureInstanceFactory
    {
        IWorkflowFeatureInstanceData CreateWorkflowFeatureInstanceData(IDocument document, byte[] packageHash);

        /// <summary>The execution context of the add-ins that support the workflow, or null where none is installed.</summary>
        IWorkflowExecutionContext TryCreateWorkflowExecutionContext<TFeatureInstanceData>(string workflowSupport)
            where TFeatureInstanceData : class, IWorkflowFeatureInstanceData;

        /// <summary>The default add-in of the feature instance data's kind.</summary>
        IWorkflowAddInInfo GetDefaultAddInInfo<TFeatureInstanceData>()
            where TFeatureInstanceData : class, IWorkflowFeatureInstanceData;
    }
}
