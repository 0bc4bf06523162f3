/*
 * Builds a 0x3110 record on its own header rather than DataRecordStruct's: offset 6 of the 8-byte
 * header holds APICount where the base class has Reserved. ToByteArray emits header, Data and
 * sub-blocks in that order. AddSubBlock grows BlockLength by each sub-block's length.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal class SubmodulePropertiesStruct
    {
        protected byte[] Header = new byte[8];
        protected byte[] Data = new byte[0];
        private readonly List<byte[]> m_listSubBlocks = new List<byte[]>();

        public SubmodulePropertiesStruct()
        {
            Header = new byte[8];
            BlockType = 0x3110;
            // 4 counts the header bytes after BlockType and BlockLength while Data is empty. The
            // array constructor leaves this value unchanged.
            BlockLength = 4;
            BlockVersion = 0x100;
        }

        public SubmodulePropertiesStruct(byte[] inputData) : this()
        {
            Data = inputData;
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

                byteArrayList.AddRange(Data);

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

        public int APICount
        {
            get { return Transformator.Read16(Header, 6); }
            set { Transformator.Write16(Header, 6, (ushort)value); }
        }

        public void AddSubBlock(byte[] subblock)
        {
            // A 12-byte sub-block raises BlockLength from 4 to 16. The array is kept by reference,
            // so later edits change the output but not the length.
            m_listSubBlocks.Add(subblock);
            BlockLength += subblock.Length;
        }
    }
}
