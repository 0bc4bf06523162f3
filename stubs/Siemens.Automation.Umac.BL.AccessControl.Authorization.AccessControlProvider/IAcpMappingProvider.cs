// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpMappingProvider:
// what maps a command to the access-control operations it needs.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IAcpMappingProvider
    {
    }
}
