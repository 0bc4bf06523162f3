// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization interface
// IAccessControlManager: the user management's access control of a project.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization
{
    public interface IAccessControlManager
    {
    }
}
