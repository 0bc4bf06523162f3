/*
 * Describes a 0x3082 record whose 17-byte data block holds eight 16-bit limits and counts, back to
 * back at offsets 0 to 14, read and written through Transformator. The header comes from
 * DataRecordStruct, whose ToByteArray emits the header followed by this block. An instance is
 * either built zeroed and filled through the properties, or wraps an existing data block.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// IoConfig Data Record Struct 0x3082 DR
    /// </summary>
    internal class IoConfigDataStruct : DataRecordStruct
    {
        /// <summary>
        /// BlockLength 21 equals the 17 data bytes plus the 4 header bytes after BlockType and
        /// BlockLength; all fields start at 0.
        /// </summary>
        public IoConfigDataStruct()
        {
            BlockType = 0x3082;
            BlockLength = 21;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[17];
        }

        public IoConfigDataStruct(byte[] dataBlock)
            : this()
        {
            // Takes the caller's array by reference after this() has set the header, so property
            // writes go straight into that array. BlockLength stays 21 even when the array has
            // another length.
            m_DataBlock = dataBlock;
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int MaxInputLength
        {
            get { return Transformator.Read16(m_DataBlock, 0); }
            set { Transformator.Write16(m_DataBlock, 0, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int MaxOutputLength
        {
            get { return Transformator.Read16(m_DataBlock, 2); }
            set { Transformator.Write16(m_DataBlock, 2, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int MaxDataLength
        {
            get { return Transformator.Read16(m_DataBlock, 4); }
            set { Transformator.Write16(m_DataBlock, 4, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int NumberOfAR
        {
            // NumberOfAR sits at offset 6, between the three length limits before it and the four
            // CR counts after it.
            get { return Transformator.Read16(m_DataBlock, 6); }
            set { Transformator.Write16(m_DataBlock, 6, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int NumberOfAdditionalInputCR
        {
            get { return Transformator.Read16(m_DataBlock, 8); }
            set { Transformator.Write16(m_DataBlock, 8, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int NumberOfAdditionalOutputCR
        {
            get { return Transformator.Read16(m_DataBlock, 10); }
            set { Transformator.Write16(m_DataBlock, 10, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int NumberOfAdditionalMulticastProviderCR
        {
            get { return Transformator.Read16(m_DataBlock, 12); }
            set { Transformator.Write16(m_DataBlock, 12, value); }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int NumberOfMulticastConsumerCR
        {
            get { return Transformator.Read16(m_DataBlock, 14); }
            set { Transformator.Write16(m_DataBlock, 14, value); }
        }
    }
}
