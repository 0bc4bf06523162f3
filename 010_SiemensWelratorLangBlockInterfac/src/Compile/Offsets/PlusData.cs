/*
 * Packs per-member layout data: a padded bit size, a back reference and a 16-bit sort key. The key
 * holds the low four type-flag bits in bits 4 to 7, ORed with the section flags. Flags returns the
 * whole key, type-flag bits included.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    using System.Diagnostics;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

    [DebuggerDisplay("{ToString(),nq}")]
    internal struct PlusData
    {
        public readonly ushort m_SortKey;
        public readonly ushort m_BackRef;
        public readonly int m_PaddedBitSize;

        /// <summary>
        /// Example: a key of 0x35 yields type flags 0x3.
        /// </summary>
        public TypeFlags TypeFlags => (TypeFlags)((this.m_SortKey & 0xF0) >> 4);

        public PlusDataFlags Flags => (PlusDataFlags)this.m_SortKey;

        public PlusData(TypeFlags typeFlags, int paddedBitSize, ushort backRef, PlusDataFlags flags)
        {
            // Type flags 0x3 become 0x30 before the flags are ORed in.
            int sortKey = (((ushort)typeFlags & 0xF) << 4) | (ushort)flags;

            this.m_SortKey = (ushort)sortKey;
            this.m_PaddedBitSize = paddedBitSize;
            this.m_BackRef = backRef;
        }

        public override string ToString()
        {
            return "size=" + this.m_PaddedBitSize + "  key=0x" + this.m_SortKey.ToString("X") + "  backRef=" + this.m_BackRef;
        }

        /// <summary>
        /// Only Input, Output and InOut have section flags; every other section maps to Undef.
        /// </summary>
        public static PlusDataFlags GetSection(Section section)
        {
            switch (section)
            {
                case Section.Input:  return PlusDataFlags.Sec0;
                case Section.Output: return PlusDataFlags.Sec1;
                case Section.InOut:  return PlusDataFlags.Sec2;

                default:
                    break;
            }

            return PlusDataFlags.Undef;
        }
    }
}
