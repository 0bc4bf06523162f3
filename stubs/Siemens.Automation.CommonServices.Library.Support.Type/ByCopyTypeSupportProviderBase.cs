// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class ByCopyTypeSupportProviderBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public class ByCopyTypeSupportProviderBase
    {
    }
}
