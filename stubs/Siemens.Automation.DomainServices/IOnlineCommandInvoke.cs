// Stands in for the host framework's Siemens.Automation.DomainServices interface IOnlineCommandInvoke, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineCommandInvoke
    {
    }
}
