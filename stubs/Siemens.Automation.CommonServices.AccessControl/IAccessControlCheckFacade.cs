// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.IAccessControlCheckFacade.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public interface IAccessControlCheckFacade
    {
        void CheckAndThrow(string operation);
    }
}
