/*
 * Describes a 0x010C record that keeps its payload in its own 4-byte Data array instead of the
 * base data block. AlarmTransport is stored as a bitfield at offset 0 of Data.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Reducedeed SR ARinfo/Cminfo Tpyes
    /// </summary>
    internal class RsInfoData : DataRecordStruct
    {
        protected byte[] Data = new byte[4];

        public RsInfoData()
        {
            BlockType = 0x010C;
            BlockLength = 8;
            BlockVersion = 0x100;

            AlarmTransport = 0;
        }

        /// <summary>
        /// Declared virtual, not override, so it hides the base property. Only a reference typed as
        /// RsInfoData yields header plus Data, and sub-blocks are not included.
        /// </summary>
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

                return byteArrayList.ToArray();
            }
        }

        public int AlarmTransport
        {
            get { return BufferManager.ReadBitfieldBased32(Data, 0, 0, 1); }
            set { BufferManager.WriteBitfieldBased32(Data, 0, 0, 1, value); }
        }
    }
}
