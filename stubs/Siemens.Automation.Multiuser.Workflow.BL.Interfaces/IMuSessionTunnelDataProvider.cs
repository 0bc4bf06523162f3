// Stands in for the host framework's Siemens.Automation.Multiuser.Workflow.BL.Interfaces interface IMuSessionTunnelDataProvider.
namespace Siemens.Automation.Multiuser.Workflow.BL.Interfaces
{
    public interface IMuSessionTunnelDataProvider
    {
    }
}
