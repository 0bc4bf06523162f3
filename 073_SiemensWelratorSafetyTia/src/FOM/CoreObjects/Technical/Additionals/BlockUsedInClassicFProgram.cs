/*
 * Reads and writes whether a block stored as a classic loadable binary is used in the F program, a
 * state kept as bit 0x40 of header byte 6. The getter reports false when the block has no such
 * binary. The setter updates the FAILSAFE block attribute and that header bit, then writes the
 * header back with the existing MC7 and additional data. Only when the state actually changed does
 * it also update the used bit in the failsafe attribute set and recalculate the checksum.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlockUsedInClassicFProgram : BlockUsedInFProgram
    {
        public BlockUsedInClassicFProgram(IBlock block)
            : base(block)
        {
        }

        public override bool UsedInFProgram
        {
            get
            {
                var objectFoundAtCheckin = m_Block.LoadableBinary as ILoadableBinary;
                return objectFoundAtCheckin != null && GetUsedInFProgramFrom(objectFoundAtCheckin.Header);
            }

            set
            {
                var classicLoadableBinary = m_Block.LoadableBinary as ILoadableBinary;
                if (classicLoadableBinary == null)
                {
                    return;
                }

                // A request to set the flag to true is ignored unless the source object is
                // NOT_PLACED; clearing the flag has no such limit.
                if (classicLoadableBinary.SourceObject.CurrentChangeState != ChangeState.NOT_PLACED && value)
                {
                    return;
                }

                var binaryHeader = classicLoadableBinary.Header;
                // Index 6 must exist, so headers shorter than seven bytes are left untouched.
                if (binaryHeader == null || binaryHeader.Length <= 6)
                {
                    return;
                }

                // Read before the header is edited, so the comparison further down sees the
                // previous state.
                var oldState = GetUsedInFProgramFrom(binaryHeader);

                m_Block.SetBlockAttribute(BlockAttribute.FAILSAFE, value);

                if (value) // adjust header
                {
                    // 64 is 0x40, the bit the getter tests; FB blocks additionally get bit 0x20.
                    binaryHeader[6] |= 64;
                    if (m_Block.Blocktype == BlockClass.FB)
                    {
                        binaryHeader[6] |= 32;
                    }
                }
                else
                {
                    // 191 is 0xBF, which clears only bit 0x40, so a 0x20 bit set for an FB stays
                    // in place.
                    binaryHeader[6] &= 191;
                }

                // From here on, a missing ASSSB or MC7 returns after the FAILSAFE attribute has
                // already been changed, without writing the binary or recalculating the checksum.
                var addInfo = classicLoadableBinary.ASSSB;
                if (addInfo == null)
                {
                    return;
                }

                var mc7 = classicLoadableBinary.MC7;
                if (mc7 == null)
                {
                    return;
                }

                classicLoadableBinary.SetBinaryData(binaryHeader, mc7, classicLoadableBinary.AddInfo, addInfo);
                if (oldState != value)
                {
                    SetUsedFlagInFailsafeAttributeSet(value);
                    classicLoadableBinary.RecalculateChecksum(true);
                }
            }
        }

        private static bool GetUsedInFProgramFrom(byte[] header)
        {
            if (header != null && header.Length > 6)
            {
                // When bytes 2 to 5 are all 0xFF, the block reads as not used regardless of bit
                // 0x40.
                if (header[2] != 0xFF || header[3] != 0xFF || header[4] != 0xFF || header[5] != 0xFF)
                {
                    if ((header[6] & 0x40) == 0x40)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
