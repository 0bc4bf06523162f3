using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>Determines the slot numbers of the F data areas of a function block.</summary>
    [PublicUse]
    public interface IFBTSlotNumbers : IBlockMemorySizes
    {
        /// <summary>Determines the slot number of the F stack area that contains all 'retain' block members.</summary>
        int RetainSlotNumber { get; }

        /// <summary>Determines the slot number of the F stack area that contains all 'volatile' block members.</summary>
        int VolatileSlotNumber { get; }

        /// <summary>Determines the slot number of the F stack area that contains all 'classic' block members.</summary>
        int ClassicSlotNumber { get; }
    }
}
