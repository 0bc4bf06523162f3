using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// AWl-Addressing-Mode
    /// </summary>
    [PublicUse]
    public enum AwlAccess
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order, so inserting or reordering members
        /// changes every value after that point.
        /// </summary>
        UNDEF,
        DIRECT,		// A E, A M 0.0, ...
        PARA_W,     // A P#E 12.0, A P#IB 17, ...
        PARA_D,     // A P#80.0, A P#60, ...
        RI_E1,		// A E[AR1,P#12.6], A E [AR1,100], ...
        RI_E2,		// A E[AR2,P#12.6], A E [AR2,100], ...
        RI_1,		// A M[AR1,P#12.6], A M [AR1,100], ...
        RI_2,		// A M[AR2,P#12.6], A M [AR2,100], ...
        MI_MD,		// A [MD 120]
        /// <summary>
        /// The example matches the one for MI_DW below.
        /// </summary>
        MI_DD,		// A [MD 120, P#10.1]
        MI_DXD,     // A [MD 120, MD 100]
        MI_LD,		// A [MD 120, LD 128]
        MI_MW,		// A [MD 12, MW 10]
        MI_DW,		// A [MD 120, P#10.1]
        MI_DXW,		// A [MD 12, MW 10]
        MI_LW,		// A [MD 12, LW 10]
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ABS = 16,
        ADDRESS = 17,
        Absolute = 18,
        AreaCrossingIndirect = 19,
        BIT = 20,
        BytesTwo = 21,
        DBLoadAndTransfer = 22,
        DBMemoryIndirect = 23,
        DBRegisterIndirect = 24,
        DILoadAndTransfer = 25,
        DIMemoryIndirect = 26,
        DIRegisterIndirect = 27,
        Direct1 = 28,
        Direct2 = 29,
        Direkt = 30,
        Empty = 31,
        AB = 32,
        ABEW = 33,
        ABW = 34,
        Global = 35,
        INT_RET_VAL = 36,
        I_Z = 37,
        Immediate = 38,
        IndAR1 = 39,
        IndAR2 = 40,
        Index = 41,
        Indirect1 = 42,
        Indirect2 = 43,
        IndirectAccess = 44,
        InstanceMemoryIndirect = 45,
        InstanceMemoryIndirectSingle = 46,
        LABEL = 47,
        Label = 48,
        LocalIndirect = 49,
        LocalLoadAndTransfer = 50,
        LocalMemoryIndirect = 51,
        LocalMemoryIndirectSingle = 52,
        MemoryFrameIndirect = 53,
        // The memory-indirect range the STL block logic tests (MemoryIndirect to MemoryIndirectLocalWithOffset) is
        // the first-commit MI_MD to MI_LW, as the statement writer reads kinds 8 to 15.
        MemoryIndirect = MI_MD,
        MemoryIndirectLocalWithOffset = MI_LW,
        NONE = 56,
        NoAccess = 57,
        None = 58,
        O_Z = 59,
        OffsetAccess = 60,
        P = 61,
        PI = 62,
        PartialDirectLZD = 63,
        R_Z = 64,
        Register = 65,
        RegisterFrameIndirect = 66,
        // The register-indirect range the STL block logic tests (RegisterIndirect to RegisterIndirectLocal) is the
        // first-commit RI_E1 to RI_2, as the statement writer reads kinds 4 to 7.
        RegisterIndirect = RI_E1,
        RegisterIndirectLocal = RI_2,
        S_Z = 69,
        SlotAR1 = 70,
        SlotAR2 = 71,
        UNDEFINED = 72,
        UnknownAccess = 73,
        Value = 74,
        WRITE = 75,
        WholeAccess = 76,
        Z = 77,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        RegisterIndirect_RI_1 = RI_1,
        RegisterIndirect_RI_1_RangeTimer = 79,
        RegisterIndirect_RI_2 = RI_2,
        RegisterIndirect_RI_2_RangeCounter = 81,
        undef = UNDEF,
        // The operand access 050's F-code optimizer gives a statement without operand.
        aoThereIsNothing = None,
    }
}
