// Stand-in for the host framework: a password policy service whose maximum length can be set.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement
{
    public interface ICustomMaximumLengthPasswordPolicyService
    {
    }
}
