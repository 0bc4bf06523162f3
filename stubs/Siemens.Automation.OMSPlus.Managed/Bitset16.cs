// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Bitset16, as the PLC languages name it:
// sixteen flags.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset16
    {
        /// <summary>The flags, bit 0 the first.</summary>
        public ushort Value { get; private set; }

        public void SetFlagAt(int index, bool value)
        {
            Value = (ushort)(value ? Value | (1 << index) : Value & ~(1 << index));
        }
    }
}
