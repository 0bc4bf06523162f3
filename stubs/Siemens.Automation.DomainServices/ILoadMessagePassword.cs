// Stand-in for the host framework: Siemens.Automation.DomainServices interface ILoadMessagePassword, a load message that
// carries the password the user entered for it.
namespace Siemens.Automation.DomainServices
{
    public interface ILoadMessagePassword
    {
        SecurePassword Password { get; }
    }
}
