// Stand-in for the host framework: the complexity rules of a password policy.
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement
{
    public interface IPasswordComplexitySettings
    {
        /// <summary>The fewest characters a password has.</summary>
        int MinimumPasswordLength { get; }

        /// <summary>The most characters a password has.</summary>
        int MaximumPasswordLength { get; }
    }
}
