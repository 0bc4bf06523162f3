namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    using System;

    /// <summary>
    /// A block inside the bytes of a system data block (SDB): reads its fields, big-endian, at
    /// offsets counted from the start of the block.
    /// </summary>
    public abstract class SdbBlock
    {
        protected SdbBlock(byte[] data, int offset, int length)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (offset < 0 || length < 0 || offset + length > data.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "The block must lie within the data.");
            }

            this.Data = data;
            this.BlockOffset = offset;
            this.BlockLength = length;
        }

        /// <summary>All bytes of the SDB the block lies in.</summary>
        protected byte[] Data { get; }

        protected int BlockOffset { get; }

        protected int BlockLength { get; }

        protected byte Read8(int offsetInBlock)
        {
            return this.Data[this.Position(offsetInBlock, 1)];
        }

        protected ushort Read16(int offsetInBlock)
        {
            int i = this.Position(offsetInBlock, 2);
            return (ushort)((this.Data[i] << 8) | this.Data[i + 1]);
        }

        protected uint Read32(int offsetInBlock)
        {
            int i = this.Position(offsetInBlock, 4);
            return ((uint)this.Data[i] << 24) | ((uint)this.Data[i + 1] << 16) | ((uint)this.Data[i + 2] << 8) | this.Data[i + 3];
        }

        /// <summary>The bits <paramref name="firstBit"/> to <paramref name="lastBit"/> (both included, bit 0 the lowest) of one byte.</summary>
        protected int ReadBitfieldBased8(int offsetInBlock, int firstBit, int lastBit)
        {
            if (firstBit < 0 || lastBit > 7 || firstBit > lastBit)
            {
                throw new ArgumentOutOfRangeException(nameof(lastBit), "The bits must lie within one byte.");
            }

            int width = lastBit - firstBit + 1;
            return (this.Read8(offsetInBlock) >> firstBit) & ((1 << width) - 1);
        }

        private int Position(int offsetInBlock, int size)
        {
            if (offsetInBlock < 0 || offsetInBlock + size > this.BlockLength)
            {
                throw new ArgumentOutOfRangeException(nameof(offsetInBlock), "The field lies outside the block.");
            }

            return this.BlockOffset + offsetInBlock;
        }
    }
}
