namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using System;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Each flag is 1 shifted by the matching AwlRequestIndex, so Db1 is 1 &lt;&lt; 11 = 2048 and
    /// BR is 1 &lt;&lt; 27.
    /// </summary>
    [Flags]
    public enum AwlRequestFlags
    {
        /// <summary>
        /// None asks for no registers and is the only flag value of zero.
        /// </summary>
        None = 0x00,
        Statement = 1 << (int)AwlRequestIndex.Statement,
        Operand = 1 << (int)AwlRequestIndex.Operand,
        Extra = 1 << (int)AwlRequestIndex.Extra,
        Stw = 1 << (int)AwlRequestIndex.Stw,
        Accu1 = 1 << (int)AwlRequestIndex.Accu1,
        Accu2 = 1 << (int)AwlRequestIndex.Accu2,
        Ar1 = 1 << (int)AwlRequestIndex.Ar1,
        Ar2 = 1 << (int)AwlRequestIndex.Ar2,
        Db1 = 1 << (int)AwlRequestIndex.Db1,
        Db2 = 1 << (int)AwlRequestIndex.Db2,
        ER = 1 << (int)AwlRequestIndex.ER,
        RLO = 1 << (int)AwlRequestIndex.RLO,
        STA = 1 << (int)AwlRequestIndex.STA,
        OR = 1 << (int)AwlRequestIndex.OR,
        OS = 1 << (int)AwlRequestIndex.OS,
        OV = 1 << (int)AwlRequestIndex.OV,
        A0 = 1 << (int)AwlRequestIndex.A0,
        A1 = 1 << (int)AwlRequestIndex.A1,
        BR = 1 << (int)AwlRequestIndex.BR,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FlagExtra,
        FlagOperand,
        FlagStatement,
    }

    /// <summary>
    /// Bit positions of the register request flags; the gaps at 8 to 10 and 13 to 18 are unused
    /// positions.
    /// </summary>
    public enum AwlRequestIndex
    {
        Statement = 0,
        Operand,
        Extra,
        Stw,
        Accu1,
        Accu2,
        Ar1,
        Ar2,

        /// <summary>
        /// Changing these numbers changes the bit of the matching AwlRequestFlags value.
        /// </summary>
        Db1 = 11,
        Db2,
        ER = 19,
        RLO,
        STA,
        OR,
        OS,
        OV,
        A0,
        A1,
        BR,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        RegA0 = 28,
        RegA1 = 29,
        RegAR1 = 30,
        RegAR2 = 31,
        RegBR = 32,
        RegCC0 = 33,
        RegCC1 = 34,
        RegDB = 35,
        RegDI = 36,
        RegFC = 37,
        RegISTA = 38,
        RegNER = 39,
        RegOR = 40,
        RegOS = 41,
        RegOV = 42,
    }

    /// <summary>
    /// Result of IDebugUnitBreakPointSupplier.CalcNextBreakPointAddress; Valid is 0.
    /// </summary>
    public enum FoundSAC
    {
        Valid = 0,
        Invalid = 1,
        UseBreakPointAfterThisNet = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Error = 3,
        Failed = 4,
        Found = 5,
        FoundSAC = 6,
        FoundSACIsFirstInNextUnit = 7,
        NotFound = 8,
        NotFoundSAC = 9,
    }

    /// <summary>
    /// User-selected number format for status values; Automatic leaves the choice to the value.
    /// </summary>
    public enum DebugValueUserFormat
    {
        Automatic = 0,
        Decimal = 1,
        Hexadecimal = 2,
        FloatingPoint = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Hex = 4,
        Unknown = 5,
    }
}
