// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Version class V13Sp1TypeConvertSupportBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Version
{
    public class V13Sp1TypeConvertSupportBase
    {
    }
}
