// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization interface
// IAccessControlManagerFactory: gives the access control manager that applies everywhere.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization
{
    public interface IAccessControlManagerFactory
    {
        IAccessControlManager GetGlobalInstance();
    }
}
