// Stands in for the host framework's Siemens.Automation.CommonServices.ProjectManagement enum UpgradeDecision: what the
// project open command does with a project of an older version (an argument of the command), with the members the PLC
// languages name.
namespace Siemens.Automation.CommonServices.ProjectManagement
{
    public enum UpgradeDecision
    {
        Accept
    }
}
