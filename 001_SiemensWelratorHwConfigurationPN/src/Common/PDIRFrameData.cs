/*
 * Encodes a frame description as bytes. PDIRFrameDataMain holds a 17-byte fixed part of 8-, 16-
 * and 32-bit fields and bitfields, followed by one byte per added PDIRFrameTxPortGroups, then zero
 * padding to a multiple of 4. PDIRFrameDataProperties packs three small bitfields into a 4-byte
 * value and can load its buffer from existing bytes. Port groups are serialized only when the main
 * ToByteArray runs, so edits made to a group after AddPortData still appear.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	using Siemens.Welrator.HwConfiguration.Basics.Utilities;

	[SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "StyleCop bug 11560")]
    internal class PDIRFrameDataProperties
    {
        /// <summary>
        /// ByteArrayToStruct replaces this buffer rather than overwriting it, so an array obtained
        /// from ToByteArray before that call no longer tracks this object.
        /// </summary>
        private byte[] m_Data = new byte[4];

        public byte[] ToByteArray
        {
            get
            {
                return this.m_Data;
            }
        }

        /// <summary>
        /// The bitfields sit at bit offset 0 (1 bit), 1 (2 bits) and 3 (3 bits) of the 32-bit value
        /// at byte 0, and the remaining bits stay zero.
        /// </summary>
        public int ForwardingMode
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(this.m_Data, 0, 0, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(this.m_Data, 0, 0, 1, value);
            }
        }

        public int FastForwardingMulticastMACAdd
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(this.m_Data, 0, 1, 2);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(this.m_Data, 0, 1, 2, value);
            }
        }

        public int FragmentationMode
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(this.m_Data, 0, 3, 3);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(this.m_Data, 0, 3, 3, value);
            }
        }

        /// <summary>
        /// Copies exactly the first 4 bytes of byteArray into a fresh buffer; a longer array is
        /// truncated and a shorter one makes Array.Copy throw.
        /// </summary>
        public void ByteArrayToStruct(byte[] byteArray)
        {
            this.m_Data = new byte[4];
            System.Array.Copy(byteArray, 0, this.m_Data, 0, 4);
        }
    }

    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "StyleCop bug 11560")]
    internal class PDIRFrameDataMain
    {
        /// <summary>
        /// In the fixed part, FrameSendOffset is at 0, five 16-bit fields are at offsets 4 through
        /// 12, RxPort is at 14, the FrameDetails byte is at 15 and NumTxPortGroups is at 16.
        /// </summary>
        private byte[] data = new byte[17];
        private IList<PDIRFrameTxPortGroups> portsData = new List<PDIRFrameTxPortGroups>();

        public byte[] ToByteArray
        {
            get
            {
                List<byte> ret = new List<byte>();

                ret.AddRange(data);
                foreach (var txPortGroupData in this.portsData)
                {
                    ret.AddRange(txPortGroupData.ToByteArray);
                }

                // Padding counts one byte per port group. With 17 fixed bytes and 1 group, 18 % 4
                // is 2, so 2 zero bytes bring the total to 20. With 3 groups the sum is 20, pad is
                // 4 and nothing is added.
                int pad = 4 - ((data.Length + this.portsData.Count) % 4);
                if (pad != 4)
                {
                    ret.AddRange(new byte[pad]);
                }

                return ret.ToArray();
            }
        }

        public uint FrameSendOffset
        {
            get
            {
                return BufferManager.Read32(data, 0);
            }

            set
            {
                BufferManager.Write32(data, 0, value);
            }
        }

        public int DataLength
        {
            get
            {
                return BufferManager.Read16(data, 4);
            }

            set
            {
                BufferManager.Write16(data, 4, value);
            }
        }

        public int ReductionRatio
        {
            get
            {
                return BufferManager.Read16(data, 6);
            }

            set
            {
                BufferManager.Write16(data, 6, value);
            }
        }

        public int Phase
        {
            get
            {
                return BufferManager.Read16(data, 8);
            }

            set
            {
                BufferManager.Write16(data, 8, value);
            }
        }

        public int FrameID
        {
            get
            {
                return BufferManager.Read16(data, 10);
            }

            set
            {
                BufferManager.Write16(data, 10, value);
            }
        }

        public int EtherType
        {
            get
            {
                return BufferManager.Read16(data, 12);
            }

            set
            {
                BufferManager.Write16(data, 12, value);
            }
        }

        public int RxPort
        {
            get
            {
                return BufferManager.Read8(data, 14);
            }

            set
            {
                BufferManager.Write8(data, 14, value);
            }
        }

        /// <summary>
        /// FrameDetails reads and writes the whole of byte 15, which the four bitfield properties
        /// below also share. SyncFrame is at bit offset 0 (2 bits), MeaningFrameSendOffset at 2 (2
        /// bits), DisjoinedPaths at 4 and MediaRedundancyWatchdog at 7. Setting FrameDetails
        /// overwrites all of them, so set it before the individual bits.
        /// </summary>
        public int FrameDetails
        {
            get
            {
                return BufferManager.Read8(data, 15);
            }

            set
            {
                BufferManager.Write8(data, 15, value);
            }
        }

        public int SyncFrame
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(data, 15, 0, 2);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(data, 15, 0, 2, value);
            }
        }

        public int MediaRedundancyWatchdog
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(data, 15, 7, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(data, 15, 7, 1, value);
            }
        }

        public int MeaningFrameSendOffset
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(data, 15, 2, 2);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(data, 15, 2, 2, value);
            }
        }

        public int DisjoinedPaths
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(data, 15, 4, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(data, 15, 4, 1, value);
            }
        }

        /// <summary>
        /// AddPortData does not change this count, so the caller must set it to match the number of
        /// port groups added.
        /// </summary>
        public int NumTxPortGroups
        {
            get
            {
                return BufferManager.Read8(data, 16);
            }

            set
            {
                BufferManager.Write8(data, 16, value);
            }
        }

        public void AddPortData(PDIRFrameTxPortGroups portData)
        {
            this.portsData.Add(portData);
        }
    }

    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "StyleCop bug 11560")]
    internal class PDIRFrameTxPortGroups
    {
        private byte[] data = new byte[1];

        public byte[] ToByteArray
        {
            get
            {
                return this.data;
            }
        }

        public int Local
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(data, 0, 0, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(data, 0, 0, 1, value);
            }
        }

        /// <summary>
        /// Sets, and never clears, the bit at portNum % 8 for each port, so ports {1, 2} set bits 1
        /// and 2. Port numbers 8 apart map to the same bit, and ports 0 and 8 land on the bit that
        /// Local uses.
        /// </summary>
        public void SetPorts(IList<int> ports)
        {
            foreach (int portNum in ports)
            {
                BufferManager.WriteBitfieldBased8(data, 0, portNum % 8, 1, 1);
            }
        }
    }
}
