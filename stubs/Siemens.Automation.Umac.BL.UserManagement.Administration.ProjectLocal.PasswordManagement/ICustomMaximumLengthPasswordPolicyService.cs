// Stand-in for the host framework: a password policy service whose maximum length can be set.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement
{
    public interface ICustomMaximumLengthPasswordPolicyService
    {
        /// <summary>Checks the password against the policy; the error state and description of what it breaks.</summary>
        Siemens.Automation.Basics.DataBinding.IErrorInfo ValidatePolicies(System.Security.SecureString password);

        /// <summary>The longest password the policy takes from now on.</summary>
        void SetMaximumLength(short maximumLength);
    }
}
