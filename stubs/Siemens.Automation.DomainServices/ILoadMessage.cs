// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadMessage, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ILoadMessage
    {
    }
}
