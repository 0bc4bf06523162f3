// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Bitset16, as the PLC languages name it:
// sixteen flags.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Bitset16
    {
        public Bitset16()
        {
        }

        public Bitset16(ushort value)
        {
            Value = value;
        }

        /// <summary>The flags, bit 0 the first.</summary>
        public ushort Value { get; private set; }

        /// <summary>The flags as one number.</summary>
        public ushort UInt16Value { get => Value; set => Value = value; }

        /// <summary>Reads the flag at the index.</summary>
        public void GetFlagAt(int index, ref bool value)
        {
            value = (Value & (1 << index)) != 0;
        }

        public void SetFlagAt(int index, bool value)
        {
            Value = (ushort)(value ? Value | (1 << index) : Value & ~(1 << index));
        }
    }
}
