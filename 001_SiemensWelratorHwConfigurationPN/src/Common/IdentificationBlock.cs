/*
 * Builds a fixed-size parameter sub-block that holds three 16-bit identifiers. The constructor
 * sets the base header fields, and the three properties read and write 16-bit values in a 12-byte
 * buffer. ToByteArray emits the base header, then two zero reserved bytes, then the whole buffer.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	using System.Collections.Generic;

	using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal class IdentificationBlock : ParameterDSSubBlockStruct
    {
        /// <summary>
        /// Only offsets 0, 2 and 4 are written by the properties below, so the remaining bytes keep
        /// their zero initial value in the output.
        /// </summary>
        private readonly byte[] m_Data = new byte[12];

        public IdentificationBlock()
        {
            ParaBlockLength = 16;
            ParaBlockType = 0xF001;
            ParaBlockVersion = 0x0100;
        }

        public override byte[] ToByteArray
        {
            get
            {
                byte[] reserved = new byte[2];

                var ret = new List<byte>();

                ret.AddRange(header);
                ret.AddRange(reserved);
                ret.AddRange(m_Data);
                return ret.ToArray();
            }
        }

        public int VendorID
        {
            get
            {
                return BufferManager.Read16(m_Data, 0);
            }

            set
            {
                BufferManager.Write16(m_Data, 0, value);
            }
        }

        public int DeviceID
        {
            get
            {
                return BufferManager.Read16(m_Data, 2);
            }

            set
            {
                BufferManager.Write16(m_Data, 2, value);
            }
        }

        public int InstanceID
        {
            get
            {
                return BufferManager.Read16(m_Data, 4);
            }

            set
            {
                BufferManager.Write16(m_Data, 4, value);
            }
        }
    }
}
