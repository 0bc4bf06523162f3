// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Bitset16, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset16
    {
    }
}
