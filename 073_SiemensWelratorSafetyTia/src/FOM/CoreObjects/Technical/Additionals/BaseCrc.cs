/*
 * Shared base for block checksum wrappers: it holds the non-null block that subclasses read from,
 * and converts checksums between the block's hex text form and a uint. Each subclass decides how
 * Crc and the buffer length are read or written.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal abstract class BaseCrc : IBlockCrc
    {
        public abstract uint Crc { get; set; }
        public abstract int BufferLenForCrcCalculation { get; set; }
        
        private readonly IFBlock m_Block;

        protected IFBlock FBlock { get { return m_Block; } }

        protected BaseCrc(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;
        }

        /// <summary>
        /// Drops the first two characters without checking them and parses the rest as hex, so
        /// "0x1A2B" gives 6699; null, empty, two-character or unparsable input gives 0.
        /// </summary>
        protected uint ConvertCheckSumToUint(string checkSum)
        {
            uint tmpUnit;
            if (!String.IsNullOrEmpty(checkSum)
                //0x1234
                && checkSum.Length > 2
                //cut off 0x
                && uint.TryParse(checkSum.Substring(2),
                    //inner is: 1234 --> 1234
                    NumberStyles.HexNumber,
                    CultureInfo.InvariantCulture,
                    out tmpUnit))
            {
                return tmpUnit;
            }
            return default(uint);
        }

        protected string ConvertCheckSumToString(uint checkSum)
        {
            // X04 pads to at least four uppercase hex digits, so 26 becomes "0x001A", which
            // ConvertCheckSumToUint reads back as 26.
            return string.Format("0x{0:X04}", checkSum);
        }
    }
}
