// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowAddInInfo: what
// is known of an installed workflow add-in.
namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowAddInInfo
    {
        string AddInName { get; }
    }
}
