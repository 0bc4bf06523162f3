/*
 * Describes a 0x3012 record with a 4-byte data block of two 16-bit values, idle at offset 0 and
 * send at offset 2, which can be loaded from serialized bytes.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// TCP-Keepalive Datast 0x3012 DR
    /// </summary>
    internal class TcpKeepaliveStruct : DataRecordStruct
    {
        public TcpKeepaliveStruct()
        {
            BlockType = 0x3012;
            BlockLength = 8;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[4];
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int TCPKeepAliveIdle
        {
            get { return Transformator.Read16(m_DataBlock, 0); }
            set { Transformator.Write16(m_DataBlock, 0, (ushort)value); }
        }

        public int TCPKeepAliveSend
        {
            get { return Transformator.Read16(m_DataBlock, 2); }
            set { Transformator.Write16(m_DataBlock, 2, (ushort)value); }
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Skips the 8-byte header and copies 4 bytes, so the input needs at least 12 bytes;
            // the header fields keep their constructor values.
            System.Array.Copy(byteArray, Header.Length, m_DataBlock, 0, m_DataBlock.Length);
        }
    }
}
