namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// Crc16-calculation
    /// </summary>
    internal class Crc16
    {
        /// <summary>
        /// The initial value and the final XOR are both zero, so with no input FinishChecksum would
        /// produce 0. That case is then mapped to 1.
        /// </summary>
        private const ushort INIT_VALUE = 0x0000;
        private const ushort XOR_VALUE = 0x0000;
        /// <summary>
        /// Generator polynomial without the top x^16 term. The table shifts left MSB-first and
        /// keeps only the low 16 bits.
        /// </summary>
        private const uint POLYNOM = (uint)(0x4EAB);

        /// <summary>
        /// crc table
        /// </summary>
        private ushort[] crctable;

        /// <summary>
        /// crc value
        /// </summary>
        private ushort crcvalue;

        /// <summary>
        /// Constructor
        /// </summary>
        public Crc16()
        {
            uint poly = POLYNOM;
            crctable = new ushort[256];

            for (uint i = 0; i < crctable.Length; i++)
            {
                // Put the table index in the high byte of a 16-bit register so the next 8 shifts
                // process it MSB-first.
                uint data = i << 8;
                for (int j = 0; j < 8; j++)
                {
                    // If bit 15 is set before the shift, the bit that shifts out is the implicit
                    // x^16 term, so XOR in the polynomial. Bits above 16 that build up in the uint
                    // are dropped by the ushort cast.
                    data = (data & 0x8000) > 0 ? poly ^ (data << 1) : (data << 1);
                }
                // Entry i holds the 16-bit remainder of byte i placed in the high byte.
                crctable[i] = (ushort)data;
            }

            return;
        }

        /// <summary>
        /// calculate starting crc value for crc computation
        /// </summary>
        public void InitChecksum()
        {
            crcvalue = INIT_VALUE;
        }

        /// <summary>
        /// update current crc value
        /// </summary>
        /// <param name="data">data for update</param>
        public void Update(byte data)
        {
            // Byte-wise table step. The high byte of the register is combined with the input byte
            // to pick the table entry, and the low byte shifts up. The cast drops the bits pushed
            // above 16. A table lookup is used instead of eight bitwise steps per byte.
            crcvalue = (ushort)((crcvalue << 8) ^ crctable[(crcvalue >> 8) ^ (int)data]);
        }

        /// <summary>
        /// calculate crc value for data segment
        /// </summary>
        /// <param name="data">array of octets</param>
        public void UpdateChecksum(byte[] data)
        {
            // An empty array leaves the value unchanged. A null array throws
            // NullReferenceException.
            for (int i = 0; i < data.Length; i++)
            {
                crcvalue = (ushort)((crcvalue << 8) ^ crctable[(crcvalue >> 8) ^ (int)data[i]]);
            }
        }

        /// <summary>
        /// calculate finish checksum
        /// </summary>
        /// <returns>calculated crc value</returns>
        public ushort FinishChecksum()
        {
            // A zero result is replaced by 1, so the returned checksum is never 0. Callers can
            // therefore use 0 to mean "not computed". Note that an input with a true CRC of 0 and
            // one with a true CRC of 1 both return 1.
            crcvalue ^= XOR_VALUE;
            if (crcvalue == 0x0000)
            {
                crcvalue = 0x0001;
            }

            return crcvalue;
        }

        /// <summary>
        /// calculate crc value
        /// </summary>
        /// <param name="data">array of octets</param>
        /// <returns>calculated crc value</returns>
        public ushort BlockChecksum(byte[] data)
        {
            this.InitChecksum();
            this.UpdateChecksum(data);
            return this.FinishChecksum();
        }
    }
}
