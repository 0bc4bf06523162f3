/*
 * Base for the record types, built from three parts. The 8-byte header has BlockType, BlockLength,
 * BlockVersion and Reserved as 16-bit fields at offsets 0, 2, 4 and 6. Derived classes allocate or
 * replace the data block, and a list holds sub-blocks. ToByteArray joins header, data block and
 * sub-blocks in that order into a new array. AddSubBlock and AddAlignment append bytes and add
 * their length to BlockLength.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Base class for an AR data block
    /// </summary>
    internal class DataRecordStruct
    {
        protected byte[] Header = new byte[8];
        protected byte[] m_DataBlock = new byte[0];
        /// <summary>The data block, under the name the device-properties and AR-communication records use.</summary>
        protected byte[] _data { get { return m_DataBlock; } set { m_DataBlock = value; } }
        private readonly List<byte[]> m_listSubBlocks = new List<byte[]>();

        /// <summary>
        /// Writes version and reserved into the current Header array, so a derived class that
        /// assigns a new Header must set them again.
        /// </summary>
        public DataRecordStruct()
        {
            BlockVersion = 0x100;
            Reserved = 0;
        }

        public virtual byte[] ToByteArray
        {
            get
            {
                var byteArrayList = new List<byte>();

                if (Header != null)
                {
                    byteArrayList.AddRange(Header);
                }

                byteArrayList.AddRange(m_DataBlock);

                foreach (byte[] item in m_listSubBlocks)
                {
                    byteArrayList.AddRange(item);
                }

                return byteArrayList.ToArray();
            }
        }

        public int BlockType
        {
            get { return Transformator.Read16(Header, 0); }
            set { Transformator.Write16(Header, 0, (ushort)value); }
        }

        public int BlockLength
        {
            get { return Transformator.Read16(Header, 2); }
            set { Transformator.Write16(Header, 2, (ushort)value); }
        }

        public int BlockVersion
        {
            get { return Transformator.Read16(Header, 4); }
            set { Transformator.Write16(Header, 4, (ushort)value); }
        }

        public int Reserved
        {
            get { return Transformator.Read16(Header, 6); }
            set { Transformator.Write16(Header, 6, (ushort)value); }
        }

        /// <summary>
        /// The array is stored by reference and its length is counted only once, so editing it
        /// later changes the output but not BlockLength. For example, BlockLength 6 plus a 12-byte
        /// sub-block gives 18.
        /// </summary>
        public void AddSubBlock(byte[] subblock)
        {
            m_listSubBlocks.Add(subblock);
            BlockLength += subblock.Length;
        }

        public void AddAlignment(byte[] param)
        {
            m_listSubBlocks.Add(param);
            BlockLength += param.Length;
        }
    }
}
