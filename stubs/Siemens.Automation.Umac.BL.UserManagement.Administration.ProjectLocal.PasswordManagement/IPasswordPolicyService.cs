// Stand-in for the host framework: the password policy of the project's local users.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement
{
    public interface IPasswordPolicyService
    {
        /// <summary>Checks the password against the policy; the error state and description of what it breaks.</summary>
        Siemens.Automation.Basics.DataBinding.IErrorInfo ValidatePolicies(System.Security.SecureString password);
    }
}
