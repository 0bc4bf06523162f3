// Stand-in for the host framework: the complexity settings of the project's password policy, at their defaults (the
// lengths the master secret's password length rule names: 8 to 120 characters).
namespace Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement
{
    public sealed class PasswordComplexitySettings : IPasswordComplexitySettings
    {
        public int MinimumPasswordLength { get; } = 8;

        public int MaximumPasswordLength { get; } = 120;
    }
}
