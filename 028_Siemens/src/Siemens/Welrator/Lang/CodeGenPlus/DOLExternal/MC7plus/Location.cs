namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// The location of a native operand's slot, by its code.
    /// </summary>
    public enum Location
    {
        // Members the callers name that this copy lacked.
        AddressInvariant = 0,
        Any = 1,
        AnyPointer = 2,
        DB = 3,
        DI = 4,
        FC = 5,
        GLOBAL_BIT = 6,
        GS16 = 7,
        GS32 = 8,
        GS8 = 9,
        GSPTR_DB = 10,
        GSTW = 11,
        I = 12,
        II = 13,
        L = 14,
        LI = 15,
        M = 16,
        None = 17,
        OD = 18,
        SdtAreaAny = 19,
        SdtAreaBlock = 20,
        SdtAreaCounter = 21,
        SdtAreaMarker = 22,
        SdtAreaPointer = 23,
        SdtAreaTimer = 24,
        TI = 25,
        Unknown = 26,
        ad = 27,
        FlagRelative = 28,
        Literal = 29,
        RealFlagRelative = 30,
        Slot16 = 31,
        Slot32 = 32,
        Slot64 = 33,
        Slot8 = 34,
        Library = 35,
    }
}
