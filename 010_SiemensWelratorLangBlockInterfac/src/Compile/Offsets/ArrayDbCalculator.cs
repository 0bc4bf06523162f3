/*
 * Assigns optimized offsets to the lines of a DB while the base class assigns their standard
 * offsets. Each standard offset computation is followed by an optimized one that uses the bit size
 * the base call leaves in plusBitSize. A retentive line named THIS is placed at 0 and sets the
 * retain size. Every other line is packed one after another in a volatile area.
 * FinalizeAndStoreOffsets stores both sizes on the part before the base finalizes.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [DebuggerDisplay("ArrayDbCalc:  flags={TypeFlags.AsString()}")]
    internal sealed class ArrayDbCalculator : NewOffsetCalculator
    {
        private int m_VolatileOffset;
        private int m_RetainOffset;

        public ArrayDbCalculator(XmlDBPart part)
            : base(part)
        {
            // Volatile packing starts at 64, not 0. The retain size is tracked on its own and
            // stays 0 unless a retentive THIS line sets it.
            m_VolatileOffset = 64;
        }

        public override void Prepare()
        {
            base.Prepare();
            DisableInitOptimizedOffset();
        }

        protected override void CalcStandardOffset(ILine line, int elementBitSize, ref int plusBitSize)
        {
            base.CalcStandardOffset(line, elementBitSize, ref plusBitSize);
            CalcOptimizedOffset(line, plusBitSize);
        }

        private void CalcOptimizedOffset(ILine line, int plusBitSize)
        {
            int optOffset;
            if (line.Name == "THIS")
            {
                if (line.Remanence == ParameterArea.Retain)
                {
                    optOffset = 0;
                    // The retain size is overwritten, not added to, so only the last retentive
                    // THIS line handled decides OptimizedBitSize.
                    m_RetainOffset = plusBitSize.RoundUpWord();
                }
                else
                {
                    m_VolatileOffset = m_VolatileOffset.RoundUp64();
                    optOffset = m_VolatileOffset;
                    m_VolatileOffset += plusBitSize;
                }
            }
            else
            {
                // Other lines take the current volatile offset and advance it by their size, with
                // no alignment. At 64 with size 16, a line gets 64 and the next one starts at 80.
                optOffset = m_VolatileOffset;
                m_VolatileOffset += plusBitSize;
            }


            line.OptimizedOffset = optOffset;
        }

        public override void FinalizeAndStoreOffsets()
        {
            Part.OptimizedBitSize = m_RetainOffset;
            Part.OverallVolatileBitSize = m_VolatileOffset.RoundUpWord();

            base.FinalizeAndStoreOffsets();
        }

        [ExcludeFromCodeCoverage]
        protected override void CalcAndStorePlusOffsets()
        {
            throw new System.NotSupportedException("Should not be called!");
        }
    }
}
