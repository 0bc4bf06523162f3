// Stand-in for the host framework: a user local to the project.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal
{
    public interface IProjectUser : Siemens.Automation.Umac.BL.UserManagement.Administration.IUser
    {
        System.Security.SecureString Password { get; }

        bool IsAnonymousUser();

        bool IsRoleAssigned(Siemens.Automation.Umac.BL.AccessControl.Administration.IRole role);
    }
}
