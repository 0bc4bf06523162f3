// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class Bitset32, a 32-bit OMS+ attribute value.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset32
    {
        public Bitset32()
        {
        }

        public Bitset32(uint value)
        {
            UInt32Value = value;
        }

        public uint UInt32Value { get; set; }
    }
}
