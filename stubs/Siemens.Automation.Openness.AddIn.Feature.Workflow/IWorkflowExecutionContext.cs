// Stands in for the host framework's Siemens.Automation.Openness.AddIn.Feature.Workflow interface IWorkflowExecutionContext:
// runs and rolls back a workflow item of the add-ins on the given objects; disposed after use.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.AddIn.Feature.Workflow
{
    public interface IWorkflowExecutionContext : System.IDisposable
    {
        WorkflowExecutionResult Execute(IBrowsableCollection inputBrowsables, string workflowItem);

        void Rollback(IBrowsableCollection inputBrowsables, string workflowItem);
    }
}
