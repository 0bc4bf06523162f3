// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider interface IAcpRootObjectProvider, as the PLC languages name it.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IAcpRootObjectProvider
    {
    }
}
