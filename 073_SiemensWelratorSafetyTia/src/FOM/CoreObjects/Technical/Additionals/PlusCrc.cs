/*
 * Gives read-write checksum access for blocks whose loadable binary is an IPlusLoadableBinary. Crc
 * parses the binary's hex text checksum on read and writes it on set, and the buffer length passes
 * straight through to the block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class PlusCrc : BaseCrc
    {
        private string Checksum
        {
            get
            {
                return ((IPlusLoadableBinary)FBlock.LoadableBlockBinary).Checksum;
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
            // Writes the formatted text, for example 26 as "0x001A"; when the block has no binary
            // the value is dropped without error, and a later read returns 0.
            set
            {
                if (FBlock.LoadableBlockBinary != null)
                {
                    string crcString = ConvertCheckSumToString(value);
                    ((IPlusLoadableBinary)FBlock.LoadableBlockBinary).Checksum = crcString;
                }
            }
        }

        public override int BufferLenForCrcCalculation
        {
            get
            {
                return FBlock.BufferLenForCrcCalculation;
            }
            set
            {
                FBlock.BufferLenForCrcCalculation = value;
            }
        }

        public PlusCrc(IFBlock block) : base(block)
        {
        }
    }
}
