/*
 * Models a 0x3018 DNS parameter list whose data block is loaded whole from serialized bytes. A
 * separate 8-byte entry type holds a 32-bit length at offset 0, followed by the address bytes.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Dns Parameter List (0x3018)
    /// </summary>
    internal class DnsParametersStruct : DataRecordStruct
    {
        /// <summary>
        /// Dns Parameter List (0x3018)
        /// </summary>
        public DnsParametersStruct()
        {
            BlockType = 0x3018;
            BlockLength = 4;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Sizes the block to everything after the 8-byte header, so a 20-byte input yields a
            // 12-byte block. An input under 8 bytes gives a negative size and throws
            // OverflowException.
            m_DataBlock = new byte[byteArray.Length - Header.Length];
            System.Array.Copy(byteArray, Header.Length, m_DataBlock, 0, m_DataBlock.Length);
        }
    }

    /// <summary>
    /// Single Dns Parameter
    /// </summary>
    internal class DnsParameterEntryStruct
    {
        protected byte[] Data;

        public DnsParameterEntryStruct()
        {
            Data = new byte[8];
        }

        public uint LengthServerAddress
        {
            get { return BufferManager.Read32(Data, 0); }
            set { BufferManager.Write32(Data, 0, (ushort)value); }
        }

        public byte[] ServerAddress
        {
            // Reads as many bytes as LengthServerAddress holds, so that length must be set before
            // this getter is used.
            get { return BufferManager.ReadBuffer(Data, 4, (int)LengthServerAddress); }
            set { BufferManager.WriteBuffer(Data, 4, value); }
        }

        public byte[] ToByteArray
        {
            get { return Data; }
        }
    }
}
