using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Provides access to memory layout information of the block.</summary>
    [PublicUse]
    public interface IBlockMemoryLayout
    {
        /// <summary>Gets a value indicating whether this instance has offsets.</summary>
        bool HasOffsets { get; }

        /// <summary>Gets the block layout.</summary>
        IBlockLayout Block { get; }

        /// <summary>Gets information about the slots of function blocks.</summary>
        IFunctionSlotInformation FunctionSlots { get; }

        /// <summary>Gets the data type layout.</summary>
        IDatatypeLayout Datatype { get; }

        /// <summary>Gets the data type layout.</summary>
        ILocalStackSizes LocalStack { get; }

        /// <summary>Gets the absolute offset of the L stack slot for the slot pointers.</summary>
        int SymbolInfoPointer { get; }

        /// <summary>
        /// Gets the absolute offset into the L stack slot that is the target of the first
        /// symbol info pointer in the L stack slot referenced by target from this.SymbolInfoPointer.
        /// </summary>
        int SymbolInfoPathPointer { get; }

        /// <summary>Gets the amount of unused bytes in the data area.</summary>
        uint PenaltyBytes { get; }
    }
}
