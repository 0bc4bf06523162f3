/*
 * Describes a 0x3102 record with a 10-byte header ending in IOCRCount. It can also parse
 * serialized input into CRBlock objects, which the private CRBlocks property enumerates as
 * ICRBlock.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// IOCR Data Record Struct 0x3102 DR
    /// </summary>
    internal class IOCRDataStruct : DataRecordStruct
    {
        private CRBlock[] m_CRBlocks;

        public IOCRDataStruct()
        {
            Header = new byte[10];
            BlockType = 0x3102;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        public IOCRDataStruct(byte[] inputData)
            : this()
        {
            int blockLen = Transformator.Read16(inputData, 0);

            // The input carries the block count at offset 6; it sizes the array and is copied into
            // IOCRCount. A count of 0 leaves the array empty and the loop is skipped.
            int cRBlockSize = Transformator.Read16(inputData, 6);
            m_CRBlocks = new CRBlock[cRBlockSize];
            IOCRCount = cRBlockSize;

            int pos = 8;
            for (int i = 0; i < cRBlockSize; i++)
            {
                // Each block begins with its own total length, which locates the next one. For
                // example, blocks of 20 and 16 bytes start at offsets 8 and 28, and a third would
                // start at 44.
                int blockLength = Transformator.Read16(inputData, pos);
                m_CRBlocks[i] = new CRBlock(inputData, pos, blockLength);
                pos = pos + blockLength;
            }
        }

        private IEnumerable<ICRBlock> CRBlocks
        {
            get
            {
                foreach (CRBlock crBlock in m_CRBlocks)
                {
                    yield return crBlock;
                }
            }
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int IOCRCount
        {
            get { return Transformator.Read16(Header, 8); }
            set { Transformator.Write16(Header, 8, (ushort)value); }
        }
    }
}
