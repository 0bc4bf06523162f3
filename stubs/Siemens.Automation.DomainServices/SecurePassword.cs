// Stand-in for the host framework: Siemens.Automation.DomainServices class SecurePassword, a password as the framework's
// dialogs hand it over (the PLC languages pass it on to the protection checks and never read it).
namespace Siemens.Automation.DomainServices
{
    public sealed class SecurePassword
    {
    }
}
