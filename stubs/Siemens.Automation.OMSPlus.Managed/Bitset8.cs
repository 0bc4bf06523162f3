// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class Bitset8, an 8-bit OMS+ attribute value.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset8
    {
        public byte UInt8Value { get; set; }
    }
}
