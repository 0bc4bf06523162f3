// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class Bitset64, a 64-bit OMS+ attribute value.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset64
    {
        public Bitset64()
        {
        }

        public Bitset64(ulong value)
        {
            UInt64Value = value;
        }

        public ulong UInt64Value { get; set; }
    }
}
