// Stand-in for the host framework: the password policy of the project's local users.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement
{
    public interface IPasswordPolicyService
    {
    }
}
