// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AccessControlProvider;
// its nested mapping-provider interface is the access-control provider's.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlProvider
    {
        public interface IAcpMappingProvider : Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpMappingProvider
        {
        }
    }
}
