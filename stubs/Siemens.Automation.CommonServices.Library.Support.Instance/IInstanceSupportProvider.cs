// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Instance interface IInstanceSupportProvider, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Instance
{
    public interface IInstanceSupportProvider
    {
    }
}
