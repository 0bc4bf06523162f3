/*
 * Builds a nested parameter record. PDIRSubframeData holds a 16-bit block count and a list of
 * serialized blocks, and each SubframeBlock holds a FrameID, a 4-byte SFIOCRProperties bitfield
 * and a list of 4-byte SubframeData entries. Inner objects become bytes when they are added, so a
 * SubframeBlock must be complete, with all its SubframeData added, before it is passed to
 * AddSubframeBlock. Each add also grows the parent's ParaBlockLength by the number of bytes added.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	using System.Collections.Generic;

	using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal class PDIRSubframeData : ParameterDSSubBlockStruct
    {
        private readonly byte[] m_Data = new byte[2];
        private readonly IList<byte[]> m_SubframeBlocks = new List<byte[]>();

        public PDIRSubframeData()
        {
            ParaBlockLength = 4;
            ParaBlockType = 0x022A;
            ParaBlockVersion = 0x0100;
            // The count starts at zero and changes only through AddSubframeBlock, because its
            // setter is private.
            NumberOfSubframeBlocks = 0;
        }

        public override byte[] ToByteArray
        {
            get
            {
                var ret = new List<byte>();

                ret.AddRange(header);
                ret.AddRange(m_Data);
                foreach (byte[] subframeBlockBytes in m_SubframeBlocks)
                {
                    ret.AddRange(subframeBlockBytes);
                }

                return ret.ToArray();
            }
        }

        internal int NumberOfSubframeBlocks
        {
            get
            {
                return BufferManager.Read16(m_Data, 0);
            }

            private set
            {
                BufferManager.Write16(m_Data, 0, value);
            }
        }

        /// <summary>
        /// Stores the array returned at call time; for a SubframeBlock that array is newly built,
        /// so later edits to the block are not seen. Each call adds 1 to the count and adds that
        /// block's full byte length to ParaBlockLength.
        /// </summary>
        public void AddSubframeBlock(ParameterDSSubBlockStruct subframeBlock)
        {
            byte[] bytes = subframeBlock.ToByteArray;
            m_SubframeBlocks.Add(bytes);
            ++NumberOfSubframeBlocks;
            ParaBlockLength += bytes.Length;
        }
    }

    internal class SubframeBlock : ParameterDSSubBlockStruct
    {
        private readonly byte[] m_Data = new byte[2];
        /// <summary>
        /// The block owns this object and exposes it only through Properties, so callers set its
        /// bitfields in place. Unlike the SubframeData entries, these bitfields are read at
        /// serialization time.
        /// </summary>
        private readonly SFIOCRProperties m_Props = new SFIOCRProperties();
        private readonly IList<byte[]> m_SubframeDatas = new List<byte[]>();

        public SubframeBlock()
        {
            ParaBlockLength = 8;
            ParaBlockType = 0x022B;
            ParaBlockVersion = 0x100;
        }

        public override byte[] ToByteArray
        {
            get
            {
                var ret = new List<byte>();

                ret.AddRange(header);
                ret.AddRange(m_Data);
                ret.AddRange(Properties.ToByteArray);
                foreach (byte[] subframeDataBytes in m_SubframeDatas)
                {
                    ret.AddRange(subframeDataBytes);
                }

                return ret.ToArray();
            }
        }

        public int FrameID
        {
            get
            {
                return BufferManager.Read16(m_Data, 0);
            }

            set
            {
                BufferManager.Write16(m_Data, 0, value);
            }
        }

        public SFIOCRProperties Properties
        {
            get
            {
                return m_Props;
            }
        }

        public void AddSubframeData(SubframeData subframeData)
        {
            // Clones the 4 bytes because SubframeData.ToByteArray returns its internal buffer, so
            // setting Position or DataLength afterwards does not change what this block emits.
            byte[] bytes = (byte[])subframeData.ToByteArray.Clone();
            m_SubframeDatas.Add(bytes);
            ParaBlockLength += bytes.Length;
        }
    }

    /// <summary>
    /// The bitfields sit in the 32-bit value at byte 0: bit offsets 0, 8 and 16 hold 8-bit fields,
    /// and offsets 29, 30 and 31 hold single bits. Bits 24 to 28 are not exposed and stay zero.
    /// </summary>
    internal class SFIOCRProperties
    {
        private readonly byte[] m_Data = new byte[4];

        /// <summary>
        /// get the bytes of this structure.
        /// </summary>
        public System.Collections.Generic.ICollection<byte> ToByteArray
        {
            get
            {
                // Returns the internal array typed as a collection, so List.AddRange in
                // SubframeBlock copies its bytes as they stand at serialization time.
                return m_Data;
            }
        }

        public int DistributedWatchDogFactor
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 0, 8);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 0, 8, value);
            }
        }

        public int RestartFactorForDistributedWD
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 8, 8);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 8, 8, value);
            }
        }

        public int DFPMode
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 16, 8);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 16, 8, value);
            }
        }

        public int DFPType
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 29, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 29, 1, value);
            }
        }

        public int DFPRedundantPathLayout
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 30, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 30, 1, value);
            }
        }

        public int SFCRC16
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 31, 1);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 31, 1, value);
            }
        }
    }

    internal class SubframeData
    {
        /// <summary>
        /// Position uses 6 bits at offset 0 (values 0 to 63) and DataLength uses 8 bits at offset 8
        /// (values 0 to 255); the other bits stay zero.
        /// </summary>
        private readonly byte[] m_Data = new byte[4];

        /// <summary>
        /// Gets the bytes of this structure.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                return m_Data;
            }
        }

        public int Position
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 0, 6);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 0, 6, value);
            }
        }

        public int DataLength
        {
            get
            {
                return BufferManager.ReadBitfieldBased32(m_Data, 0, 8, 8);
            }

            set
            {
                BufferManager.WriteBitfieldBased32(m_Data, 0, 8, 8, value);
            }
        }
    }
}
