/*
 * Defines two records on top of DataRecordStruct. The 0x301E record has a 20-byte block holding an
 * IPv4 address, a subnet mask, a one-byte cluster ID and reserved fields. The 0x301F record has a
 * 4-byte block holding a 16-bit validation value. Each can be filled from serialized bytes through
 * ByteArrayToStruct, which copies only the data portion and leaves the header fields at their
 * constructor values.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal class ClusterIPv4SuiteStruct : DataRecordStruct
    {
        public ClusterIPv4SuiteStruct()
        {
            BlockType = 0x301E;
            BlockLength = 24;
            BlockVersion = 0x100;
            Reserved = 0;
            m_DataBlock = new byte[20];
        }

        public uint IPAddress
        {
            get { return BufferManager.Read32(m_DataBlock, 0); }
            set { BufferManager.Write32(m_DataBlock, 0, value); }
        }

        public uint SubnetMask
        {
            get { return BufferManager.Read32(m_DataBlock, 4); }
            set { BufferManager.Write32(m_DataBlock, 4, value); }
        }

        public int ClusterID
        {
            get { return BufferManager.Read8(m_DataBlock, 8); }
            set { BufferManager.Write8(m_DataBlock, 8, value); }
        }

        public int Reserved8
        {
            get { return BufferManager.Read8(m_DataBlock, 9); }
            set { BufferManager.Write8(m_DataBlock, 9, value); }
        }

        public int Reserved16
        {
            get { return BufferManager.Read16(m_DataBlock, 10); }
            set { BufferManager.Write16(m_DataBlock, 10, value); }
        }

        /// <summary>
        /// The 64-bit reserved field fills offsets 12 to 19, which is the end of the 20-byte block.
        /// </summary>
        public ulong Reserved64
        {
            get { return BufferManager.Read64(m_DataBlock, 12); }
            set { BufferManager.Write64(m_DataBlock, 12, value); }
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Skips the input's 8-byte header and copies exactly 20 bytes. The input needs at
            // least 28 bytes, otherwise Array.Copy throws ArgumentException.
            System.Array.Copy(byteArray, Header.Length, m_DataBlock, 0, m_DataBlock.Length);
        }
    }

    internal class ClusterIPv4SuiteValidationStruct : DataRecordStruct
    {
        public ClusterIPv4SuiteValidationStruct()
        {
            BlockType = 0x301F;
            BlockLength = 8;
            // Uses version 0x101, unlike the 0x100 of the 0x301E record above.
            BlockVersion = 0x101;
            Reserved = 0;
            m_DataBlock = new byte[4];
        }

        public int IPAddressValidation
        {
            get { return BufferManager.Read16(m_DataBlock, 0); }
            set { BufferManager.Write16(m_DataBlock, 0, value); }
        }

        public int ReservedData
        {
            get { return BufferManager.Read16(m_DataBlock, 2); }
            set { BufferManager.Write16(m_DataBlock, 2, value); }
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Needs at least 12 input bytes: 8 are skipped for the header and 4 are copied.
            System.Array.Copy(byteArray, Header.Length, m_DataBlock, 0, m_DataBlock.Length);
        }
    }
}
