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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AbsoluteLocation = 5,
        ByteAligned = 6,
        Classic = 7,
        FollowingMember = 8,
        Handle = 9,
        InstanceDataSource = 10,
        Interface = 11,
        L_16bit = 12,
        L_64bit = 13,
        NENA = 14,
        Native = 15,
        NaturalMemoryLayout = 16,
        Nena = 17,
        OldLayout = 18,
        Online = 19,
        OutputParameter = 20,
        PLC = 21,
        Paged = 22,
        Physical = 23,
        PlcOptimized = 24,
        Public = 25,
        Raw = 26,
        ReadOnly = 27,
        ReadWrite = 28,
        RemanenceAndInstanceData = 29,
        Retain = 30,
        Runtime = 31,
        StaticParameter = 32,
        StructureLayout = 33,
        Temp = 34,
        Unoptimized = 35,
        Variable = 36,
        Volatile = 37,
        WordAligned = 38,
        OptimizedAccess = 39,
        StandardAccess = 40,
        TypeSafe = 41,
        Integrated = 42,
        // The non-optimized (standard) layout, as the type information's offsets name it.
        NonOptimized = Nena,
    }
}
