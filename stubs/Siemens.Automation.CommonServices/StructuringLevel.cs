// Stands in for the host framework's Siemens.Automation.CommonServices class StructuringLevel, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public class StructuringLevel
    {
    }
}
