using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Generic structure which represents an AR block with sub blocks.
    /// </summary>
    internal class ARBlockStruct
    {
        #region Attributes

        /// <summary>
        /// AR block header.
        /// </summary>
        protected const int HEADER_LENGTH = 8;

        protected byte[] header = new byte[8];
        /// <summary>
        /// List with sub blocks.
        /// </summary>
        protected IList<byte[]> listSubBlocks = new List<byte[]>();
        #endregion Attributes

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ARBlockStruct()
        {
            // A new block holds only the 8-byte header, so its length starts at 8.
            this.BlockLength = 8;
            // The high byte is the major version and the low byte the minor: 1 << 8 = 0x0100,
            // which is V1.0.
            this.BlockVersion = 1 << 8; // data structure version V1.0 (+ 0.0)
        }

        /// <summary>
        /// Constructor from data.
        /// </summary>
        /// <param name="_data">Data to create the object.</param>
        public ARBlockStruct(byte[] _data)
        {
            // The data must be at least 8 bytes long; shorter input makes Array.Copy throw.
            Array.Copy(_data, 0, this.header, 0, 8);
            if (_data.Length > 8)
            {
                // Everything after the header is kept as one single sub block, and BlockCount is
                // taken from the header as it stands.
                byte[] sb = new byte[_data.Length - 8];
                Array.Copy(_data, 8, sb, 0, _data.Length - 8);
                this.listSubBlocks.Add(sb);
            }
        }

        /// <summary>
        /// Get an AR block API object from a specific position index.
        /// </summary>
        /// <param name="idx">Position index.</param>
        /// <returns>A <see cref="ARConfigAPIStruct"/> object representing a valid AR block API.</returns>
        public ARConfigAPIStruct GetArBlockApiStruct(int idx)
        {
            // Only works for blocks that hold API sub blocks; idx must be within listSubBlocks.
            return new ARConfigAPIStruct(this.listSubBlocks[idx]);
        }

        /// <summary>
        /// Get the data as an array of bytes.
        /// </summary>
        public virtual byte[] ToByteArray
        {
            get
            {
                List<byte> result = new List<byte>();
                result.AddRange(this.header);
                foreach (byte[] subBlock in listSubBlocks)
                {
                    result.AddRange(subBlock);
                }
                // The output is the header followed by each sub block in the order they were
                // added.
                return result.ToArray();
            }
        }

        /// <summary>
        /// Property to get and set the length of the AR block.
        /// </summary>
        /// <value>Length of the AR block.</value>
        public int BlockLength
        {
            get { return this.header.Read16(0); }
            set { this.header.Write16(0, value); }
        }

        /// <summary>
        /// Property to get and set the version of the AR block.
        /// </summary>
        /// <value>Version of the AR block.</value>
        public int BlockVersion
        {
            get { return this.header.Read16(2); }
            set { this.header.Write16(2, value); }
        }

        /// <summary>
        /// Property to get and set the count of the AR block.
        /// </summary>
        /// <value>AR block count.</value>
        public int BlockCount
        {
            get { return this.header.Read16(6); }
            set { this.header.Write16(6, value); }
        }

        /// <summary>
        /// Adds a sub block to the block.
        /// </summary>
        /// <param name="subblock">Data to add.</param>
        public virtual void AddSubblock(byte[] subblock)
        {
            // Null and empty sub blocks are skipped, so the count and length only change for real
            // data.
            if (subblock != null && subblock.Length > 0)
            {
                this.listSubBlocks.Add(subblock);
                this.BlockCount++;
                // The length needs to be increased because of the subblock.
                this.BlockLength += subblock.Length;
            }
        }

        /// <summary>
        /// Adds the subblock. This method should be only used at subblocks which require
        /// knowing the address information number to generate them.
        /// </summary>
        /// <param name="subblock">Data to add.</param>
        /// <param name="addressInformationNumber">Number of address informations.</param>
        public virtual void AddSubblock(byte[] subblock, int addressInformationNumber)
        {
            // The address information number is ignored here; subclasses may use it.
            this.AddSubblock(subblock);
        }

        /// <summary>
        /// Adds alignment data to the block in order to have a size beeing a mulitple
        /// of the given alignment length.
        /// </summary>
        /// <param name="alignmentLength">Required length of alignment.</param>
        public virtual void AlignmentBlock(int alignmentLength)
        {
            // Padding up to the next multiple. For example, length 30 with alignment 4 gives 2
            // bytes. alignmentLength must not be zero.
            int length = this.BlockLength % alignmentLength == 0 ? 0 : alignmentLength - (this.BlockLength % alignmentLength);

            // The padding is added as a sub block but does not change BlockCount. Calling this
            // more than once adds further sub blocks, though they are empty if the length is
            // already aligned.
            this.listSubBlocks.Add(new byte[length]);
            this.BlockLength += length;
        }

        /// <summary>
        /// Adds alignment data to the block for a 64 bit (8 byte) alignment.
        /// </summary>
        public void AlignmentBlock()
        {
            this.AlignmentBlock(8);
        }
    }
}
