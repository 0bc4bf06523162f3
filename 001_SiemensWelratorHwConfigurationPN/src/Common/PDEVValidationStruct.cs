/*
 * Describes a 0x3014 record with a 2-byte data block holding one 16-bit PDEVValidation value,
 * which ByteArrayToStruct can load from serialized bytes.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// PDEV-Validation 0x3014 DR
    /// </summary>
    internal class PDEVValidationStruct : DataRecordStruct
    {
        public PDEVValidationStruct()
        {
            BlockType = 0x3014;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[2];
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int PDEVValidation
        {
            get { return Transformator.Read16(m_DataBlock, 0); }
            set { Transformator.Write16(m_DataBlock, 0, (ushort)value); }
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Copies the 2 bytes right after the 8-byte header, so the input needs at least 10
            // bytes; the input's header fields are not read.
            System.Array.Copy(byteArray, Header.Length, m_DataBlock, 0, m_DataBlock.Length);
        }
    }
}
