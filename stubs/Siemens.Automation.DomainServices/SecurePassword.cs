// Stand-in for the host framework: Siemens.Automation.DomainServices class SecurePassword, a password as the framework's
// dialogs hand it over; the PLC languages read it as a secure string for the protection checks.
using System.Security;

namespace Siemens.Automation.DomainServices
{
    public sealed class SecurePassword
    {
        public SecurePassword(SecureString password)
        {
            Password = password;
        }

        /// <summary>The password as typed.</summary>
        public SecureString Password { get; }
    }
}
