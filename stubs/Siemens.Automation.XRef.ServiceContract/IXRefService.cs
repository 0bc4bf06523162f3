// Stands in for the host framework's Siemens.Automation.XRef.ServiceContract interface IXRefService, as the PLC languages name it.
namespace Siemens.Automation.XRef.ServiceContract
{
    public interface IXRefService
    {
    }
}
