using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>
    /// Defines a block's memory layout to use for calculating member's layout.
    /// </summary>
    [PublicUse]
    public enum MemoryLayoutKind : byte
    {
        /// <summary>Optimized layout.</summary>
        Optimized = 0,

        /// <summary>Standard layout.</summary>
        Standard = 1,

        /// <summary>Current layout.</summary>
        Current = 2,
        Default = 3,
        UseProjectSettings = 4,
    }
}
