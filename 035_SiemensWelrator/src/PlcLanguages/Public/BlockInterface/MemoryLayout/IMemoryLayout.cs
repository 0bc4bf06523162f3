using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides access to memory layout information of the block or member.</summary>
    [PublicUse]
    public interface IMemoryLayout
    {
        /// <summary>Gets a value indicating whether this instance has offsets.</summary>
        bool HasOffsets { get; }

        /// <summary>Gets the member layout.</summary>
        IMemberLayout Member { get; }

        /// <summary>Gets the multi fb layout.</summary>
        IMultiFBLayout MultiFB { get; }

        /// <summary>Gets the slot pointer of the named value type.</summary>
        /// <value>The block slot pointer.</value>
        IBlockSlotPointer BlockSlotPointer { get; }

        /// <summary>Gets a value indicating whether this block member contains only reference-free-read elements.</summary>
        bool IsReferenceFreeAccess { get; }
    }
}
