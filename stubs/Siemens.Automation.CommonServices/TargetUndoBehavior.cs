// Stands in for the host framework's Siemens.Automation.CommonServices.TargetUndoBehavior.
namespace Siemens.Automation.CommonServices
{
    public enum TargetUndoBehavior
    {
        NotUndoable
    }
}
