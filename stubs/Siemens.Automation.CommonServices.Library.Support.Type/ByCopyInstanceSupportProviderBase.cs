// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class ByCopyInstanceSupportProviderBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public class ByCopyInstanceSupportProviderBase
    {
    }
}
