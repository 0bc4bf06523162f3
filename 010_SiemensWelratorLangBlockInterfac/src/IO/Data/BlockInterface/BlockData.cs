namespace Siemens.Welrator.Lang.BlockInterface.IO.Data.BlockInterface
{
    /// <summary>
    /// The data of a block that goes with its interface to the receiver of the block interface data (EntityData): its
    /// runtime id, block type family, access and library flags, the block it is an instance of, layout and memory facts.
    /// </summary>
    public sealed class BlockData
    {
        public BlockData(uint rid, byte blockTypeFamily, bool symbolicAccessOnly, bool isFromLib, string sourceBlockName,
                         bool isOptimized, int volatileTypeCodingSize, bool onlyStoreInLoadMemory, bool oHCRelevant)
        {
            Rid = rid;
            BlockTypeFamily = blockTypeFamily;
            SymbolicAccessOnly = symbolicAccessOnly;
            IsFromLib = isFromLib;
            SourceBlockName = sourceBlockName;
            IsOptimized = isOptimized;
            VolatileTypeCodingSize = volatileTypeCodingSize;
            OnlyStoreInLoadMemory = onlyStoreInLoadMemory;
            OHCRelevant = oHCRelevant;
        }

        public uint Rid { get; }

        public byte BlockTypeFamily { get; }

        public bool SymbolicAccessOnly { get; }

        public bool IsFromLib { get; }

        /// <summary>The name of the block an instance block was made from (null for other blocks).</summary>
        public string SourceBlockName { get; }

        public bool IsOptimized { get; }

        /// <summary>The coding size of the volatile part of a data type; -1 for other blocks.</summary>
        public int VolatileTypeCodingSize { get; }

        public bool OnlyStoreInLoadMemory { get; }

        public bool OHCRelevant { get; }
    }
}
