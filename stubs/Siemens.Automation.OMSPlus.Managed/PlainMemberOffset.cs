// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed offset of a plain member, as the PLC languages read it: where the member starts, in bytes and the bit within the byte.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct PlainMemberOffset
    {
        public PlainMemberOffset(uint absolute, byte bitAbsolute)
        {
            Absolute = absolute;
            BitAbsolute = bitAbsolute;
        }

        public uint Absolute { get; }

        public byte BitAbsolute { get; }
    }
}
