// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed struct StructOffset, as the PLC languages name it:
// the offsets of a structure member, in the classic and in the optimized (Nena) layout, each as byte and bit.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct StructOffset
    {
        public StructOffset(uint classic, uint bitClassic, uint nena, uint bitNena)
        {
            Classic = classic;
            BitClassic = bitClassic;
            Nena = nena;
            BitNena = bitNena;
        }

        public uint Classic { get; }

        public uint BitClassic { get; }

        public uint Nena { get; }

        public uint BitNena { get; }
    }
}
