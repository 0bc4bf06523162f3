// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class Bitset32, a 32-bit OMS+ attribute value.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset32
    {
    }
}
