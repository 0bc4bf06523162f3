using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Determines the layout of the L stack slot.</summary>
    [PublicUse]
    public interface ILocalStackSizes
    {
        /// <summary>
        /// Determines the size of the local L stack slot (!!!NOT PADDED TO WORD SIZE like all other sizes and offsets!!!).
        /// </summary>
        int LocalStackUnpaddedSize { get; }

        /// <summary>Queries the number of blocks that the block needs to access via pointers in the F-stack</summary>
        int NativeLocalSlotPointerCount { get; }
    }
}
