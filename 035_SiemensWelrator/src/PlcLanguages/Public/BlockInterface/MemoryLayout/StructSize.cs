namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>The size of a structure in one memory layout, in bits: as laid out and padded to its alignment.</summary>
    public struct StructSize
    {
        public StructSize(int bitSize, int paddedBitSize)
        {
            BitSize = bitSize;
            PaddedBitSize = paddedBitSize;
        }

        public int BitSize { get; }

        public int PaddedBitSize { get; }

        public override string ToString()
        {
            return BitSize + " bits (" + PaddedBitSize + " padded)";
        }
    }
}
