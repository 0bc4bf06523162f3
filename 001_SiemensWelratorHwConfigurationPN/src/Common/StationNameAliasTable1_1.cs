/*
 * Builds a version 1.1 station name alias AR block. After the 8-byte header come address info
 * blocks, each a 2-byte alias count followed by its raw alias blocks, and then optional alignment
 * padding. AddSubblocks adds one address info block per call and keeps BlockLength and BlockCount
 * in step. AlignmentBlock pads the block to a multiple of the given length. ToByteArray writes the
 * header, the address info blocks in insertion order, and the padding.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This structure is an AR block containing the station name alias block of a station address from PNIO.
    /// </summary>
    internal class StationNameAliasTable1_1 : ARBlockStruct
    {
        /// <summary>
        /// Emitted in insertion order. ToByteArray reads this list, not the base sub-block list.
        /// </summary>
        private IList<AddressInfoBlock> m_AddressInfoBlocks;
        /// <summary>
        /// Padding is written last. It starts empty, so a block that is never aligned adds no
        /// bytes.
        /// </summary>
        private byte[] m_Alignment;

        public StationNameAliasTable1_1()
        {
            this.BlockLength = 8;
            this.BlockVersion = (1 << 8) + 1; // data structure version V1.1
            this.m_AddressInfoBlocks = new List<AddressInfoBlock>(2);
            this.m_Alignment = new byte[0];
        }

        /// <summary>
        /// A null or empty collection changes nothing. Otherwise the whole collection becomes one
        /// address info block. For example, two 10-byte aliases add 2 + 10 + 10 = 22 to BlockLength
        /// and 1 to BlockCount.
        /// </summary>
        public void AddSubblocks(ICollection<byte[]> subblocks)
        {
            if (subblocks != null && subblocks.Count > 0)
            {
                AddressInfoBlock aibNew = new AddressInfoBlock();
                foreach (byte[] block in subblocks)
                {
                    aibNew.AddAliasBlock(block);
                }
                this.m_AddressInfoBlocks.Add(aibNew);
                // The count of this AR block is increased because of the new subblock.
                this.BlockCount++;
                // The length needs to be increased because of the subblock.
                this.BlockLength += aibNew.Length;
            }
        }

        /// <summary>
        /// Computes the bytes missing to the next multiple. For example, BlockLength 38 with
        /// alignment 8 gives 38 % 8 = 6, so 2 pad bytes are added for a total of 40. The new
        /// padding replaces any earlier padding instead of being appended.
        /// </summary>
        public override void AlignmentBlock(int alignmentLength)
        {
            int length = this.BlockLength % alignmentLength == 0 ? 0 : alignmentLength - (this.BlockLength % alignmentLength);

            m_Alignment = new byte[length];
            this.BlockLength += length;
        }

        public override byte[] ToByteArray
        {
            get
            {
                List<byte> result = new List<byte>(this.BlockLength);
                result.AddRange(this.header);
                foreach (AddressInfoBlock aib in this.m_AddressInfoBlocks)
                {
                    result.AddRange(aib.ToByteArray);
                }
                result.AddRange(this.m_Alignment);
                return result.ToArray();
            }
        }

        /// <summary> Nested sub class for address info block </summary>
        private class AddressInfoBlock
        {
            private IList<AliasBlock> m_AliasBlocks;

            public AddressInfoBlock()
            {
                m_AliasBlocks = new List<AliasBlock>(1);
            }

            internal void AddAliasBlock(byte[] block)
            {
                m_AliasBlocks.Add(new AliasBlock(block));
            }

            internal byte[] ToByteArray
            {
                get
                {
                    if (m_AliasBlocks == null || m_AliasBlocks.Count == 0)
                    {
                        return new byte[0];
                    }
                    List<byte> result = new List<byte>();
                    // The count goes in the second byte and the first byte is fixed to 0, so 3
                    // aliases give {0, 3}. byte.Parse throws an OverflowException for more than
                    // 255 aliases.
                    byte[] length = new byte[] { 0, byte.Parse(m_AliasBlocks.Count.ToString()) };
                    result.AddRange(length);
                    foreach (AliasBlock ab in m_AliasBlocks)
                    {
                        result.AddRange(ab.ToByteArray);
                    }
                    return result.ToArray();
                }
            }

            /// <summary>
            /// Returns 2 count bytes plus every alias length. AddSubblocks builds a block only when
            /// it has at least one alias.
            /// </summary>
            internal int Length
            {
                get
                {
                    int size = 2;
                    foreach (AliasBlock ab in m_AliasBlocks)
                    {
                        size += ab.Length;
                    }
                    return size;
                }
            }

            private class AliasBlock
            {
                private byte[] m_Data;

                public AliasBlock(byte[] data)
                {
                    m_Data = data;
                }

                internal byte[] ToByteArray
                {
                    get { return m_Data; }
                }

                internal byte Length
                {
                    get { return (byte)m_Data.Length; }
                }
            }
        }
    }
}
