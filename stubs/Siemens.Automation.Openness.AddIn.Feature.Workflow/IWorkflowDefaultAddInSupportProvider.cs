// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowDefaultAddInSupportProvider.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowDefaultAddInSupportProvider
    {
        bool DefaultAddInSupportRequired { get; }
    }
}
