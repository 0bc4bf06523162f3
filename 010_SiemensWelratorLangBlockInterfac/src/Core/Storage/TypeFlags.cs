namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types
{
    /// <summary>
    /// The type flags values its users tell apart.
    /// </summary>
    [System.Flags]
    public enum TypeFlags : long
    {
        Empty = 0,
        None = 0,
        Undefined = 0,
        All = ~0L,
        PlusOffsets = 1L << 0,
        NoPending = 1L << 1,
        StructureMember = 1L << 2,
        MASK = 1L << 3,
        TypeDepends = 1L << 4,
        Nested1 = 1L << 5,
        Nested2 = 1L << 6,
        DE_ByCopy = 1L << 7,
        Invalid = 1L << 8,
        DE_RankTooHigh = 1L << 9,
        CreateByteBound = 1L << 10,
        Struct = 1L << 11,
        Standard = 1L << 12,
        SymbolicAccessValid = 1L << 13,
        TypeClass = 1L << 14,
        DE_SolelyExternal = 1L << 15,
        NewBitArray = 1L << 16,
        VolatileTypeCoding = 1L << 17,
        CreateWordBound = 1L << 18,
        WordAligned = 1L << 19,
        NoEvtaLinllowed = 1L << 20,
        UseOffsets = 1L << 21,
        IsNonRet = 1L << 22,
        Basic = 1L << 23,
        ExtendedPeripheral = 1L << 24,
        ExtendedMemory = 1L << 25,
        TypesUpdated = 1L << 26,
        ByteBoolBoolean = 1L << 27,
        StructV2Plus2 = 1L << 28,
        Other = 1L << 29,
        ELEMENTS = 1L << 30,
        Bool = 1L << 31,
        ByteBool = 1L << 32,
        TypeFlagMask = 1L << 33,
        StructureModified = 1L << 34,
        DE_OddStringArray = 1L << 35,
        DE_ComplexInternal = 1L << 36,
        DE_SharedStructHandling = 1L << 37,
        DE_Name = 1L << 38
    }
}
