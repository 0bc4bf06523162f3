// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider class AcpMappingProviderFactory, as the PLC languages name it.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class AcpMappingProviderFactory
    {
    }
}
