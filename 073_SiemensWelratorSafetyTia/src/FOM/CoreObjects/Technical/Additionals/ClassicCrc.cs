/*
 * Gives read-only checksum access for classic blocks. Crc parses the text checksum of the block's
 * loadable binary and returns 0 when the block has no binary. Setting Crc and both accessors of
 * the buffer length always throw InvalidOperationException.
 */
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class ClassicCrc : BaseCrc
    {
        private string Checksum
        {
            get
            {
                // The cast throws InvalidCastException if the binary is not an
                // IClassicLoadableBinary; Crc only reads this property after its null check.
                return ((IClassicLoadableBinary)FBlock.LoadableBlockBinary).Checksum;
            }
        }

        public override uint Crc
        {
            get
            {
                if (FBlock.LoadableBlockBinary != null)
                {
                    return ConvertCheckSumToUint(Checksum);
                }
                return default(uint);
            }
            set
            {
                throw new InvalidOperationException("Setting of crc not allowed");
            }
        }

        public override int BufferLenForCrcCalculation
        {
            get
            {
                throw new InvalidOperationException("Getting of crcLen for classic blocks not possible");
            }
            set
            {
                throw new InvalidOperationException("Setting of crcLen for classic blocks not possible");
            }
        }

        public ClassicCrc(IFBlock block) : base(block)
        {
        }
    }
}
