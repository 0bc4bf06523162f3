// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider interface IAcpRootObjectProvider, as the PLC languages name it.
using Siemens.Automation.CommonServices.AccessControl;
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IAcpRootObjectProvider
    {
        bool TryGetAcpRootObject(out AcpRootObject acpRootObject);
    }
}
