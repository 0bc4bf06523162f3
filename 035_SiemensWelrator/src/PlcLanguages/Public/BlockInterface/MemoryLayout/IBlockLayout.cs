using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides the specifics of a block's memory layout.</summary>
    [PublicUse]
    public interface IBlockLayout : IBlockMemorySizes, ILocalStackSizes
    {
        /// <summary>Determines the number of slot pointers required.</summary>
        int SlotPointerCount { get; }

        /// <summary>Detemines the total bit-size of the block.</summary>
        RealmSizes SizeInUse { get; }

        /// <summary>Determines the size (0 or 2.5KB) that the TCOM area uses.</summary>
        int TComSize { get; }
    }
}
