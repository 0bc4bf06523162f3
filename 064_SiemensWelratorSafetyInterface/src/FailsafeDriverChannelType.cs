namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Channel types for F-Driver
    /// </summary>
    public enum FailsafeDriverChannelType
    {
        /// <summary>
        /// unbekannt
        /// </summary>
        None,
        /// <summary>
        /// Channel kinds in the order the enum assigns their values. Inserting a member shifts
        /// every later value.
        /// </summary>
        Real,
        Bool,
        /// <summary>
        /// A bool channel that is declared but not used.
        /// </summary>
        BoolUnused,
        Int,
        DInt,
        InputQualifier,
        OutputQualifier,
        Qualifier,
        AdditionalInfo,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Bit16Input = 10,
        Bit32Input = 11,
        BoolByte = 12,
        Byte = 13,
        CH_QUALIFIER = 14,
        CVC_BOOL = 15,
        CVC_DINT = 16,
        CVC_INT = 17,
        CVC_PROFIADDITIONALINFO = 18,
        CVC_PROFIQUALIFIED = 19,
        CVC_QUALIFIED = 20,
        ColdRestartNeeded = 21,
        CommonUp = 22,
        DriverCategoryFdiInternalDiag = 23,
        DriverCategoryFdiInternalStd = 24,
        DriverCategoryFdiOutputEnable = 25,
        DriverCategoryFdiTransferChannel = 26,
        F_Device = 27,
        Float = 28,
        Illegal = 29,
        Integer16 = 30,
        Integer32 = 31,
        JustOneBitUsed = 32,
        NoChannel = 33,
        NotExisting = 34,
        OneBitInput = 35,
        OneIntSignalsOneBitSignal = 36,
        Output = 37,
        PaSysDiagInput = 38,
        ParameterGroup = 39,
        Profisafe = 40,
        QualifierIn = 41,
        QualifierOut = 42,
        ReadOnlyPaSysDiagInput = 43,
        SUBsUsed = 44,
        SignalGroup4ByteVariable = 45,
        SignalGroupBitVariable = 46,
        SignalGroupIntVariable = 47,
        TwoBitInputAntivalent = 48,
        TwoBitInputEquivalent = 49,
        Undefined = 50,
        Unused = 51,
    }
}
