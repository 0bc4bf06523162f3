using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Describes how a member is declared within a block, for both static members and call parameters.</summary>
    [PublicUse]
    public enum ParameterAccess : byte
    {
        /// <summary>
        ///   The value of the parameter is neither provided on input, nor determined on output, see 7.4.6.2 of IEC 61131-1.
        ///   Not allowed for call parameters.
        /// </summary>
        NotPassed = 0,

        /// <summary>Call by value, the value is copied to the InstructionAny in input or copied back in output, see 7.4.6.4 of IEC 61131-1.</summary>
        ByValue = 1,

        /// <summary>Call by referencer, the value is read/written via an AnyPointer accessing the caller's variable, see 7.4.6.4 of IEC 61131-1.</summary>
        ByReference = 2,

        /// <summary>Call by slot, a part of the caller's DB or F-stack is referenced directly by a pointer.</summary>
        BySlot = 3,

        /// <summary>
        ///   The declaration of a block input or InOut parameter is neither accessed here,
        ///   (FC neither at declaration nor at instruction level) nor overlayed by local variables or call parameters.
        /// </summary>
        Incorporated = 5,

        /// <summary>Local declaration within your program, a part of the local F-stack is referenced directly by a pointer.</summary>
        Local = 6,

        /// <summary>Declared as a pointer type, the size of the ParameterValue is eight bytes.</summary>
        LocalPointer = 7,

        /// <summary>BySlotAndReference.</summary>
        BySlotAndReference = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AnyPointer = 8,
        Assign = 9,
        Block = 10,
        ByControl = 11,
        BySlotSymbolic = 12,
        ByTemp = 13,
        CONST_INPUT = 14,
        Const_V2 = 15,
        Constant = 16,
        Counter = 17,
        CurrentInstanceReference = 18,
        DeclMultiFB = 19,
        DeclNonRetain = 20,
        Default = 21,
        ForEach = 22,
        Full = 23,
        IN = 24,
        In = 25,
        InOut = 26,
        InOutIn = 27,
        In_ = 28,
        Input = 29,
        InputOutput = 30,
        LocalAccess = 31,
        LocalConstant = 32,
        LocalOnly = 33,
        Location = 34,
        MultiInstance = 35,
        Name_L = 36,
        NoParameter = 37,
        None = 38,
        OUT = 39,
        ObjectCastInput = 40,
        Optimized = 41,
        Out = 42,
        Output = 43,
        OutputParameterByRef = 44,
        Physical = 45,
        READ = 46,
        READ_OPT = 47,
        ReadOnly = 48,
        ReadWrite = 49,
        Return = 50,
        ReturnValue = 51,
        Shared = 52,
        Slot = 53,
        SlotNumber = 54,
        StatOut = 55,
        StaticInstanceReference = 56,
        SymbolicReference = 57,
        Temp = 58,
        TempOutput = 59,
        Timer = 60,
        Unknown = 61,
        Unspecified = 62,
        VALUE = 63,
        Value = 64,
        Variable = 65,
        VariableRecord = 66,
        VariantPointer = 67,
        Write = 68,
        // Members the callers name that this copy lacked.
        INPUT = Input,
        INPUT_OUTPUT = InputOutput,
        INPUT_VARIABLE_ANY = 69,
        INPUT_VARIABLE_DB = 70,
        INPUT_VARIABLE_OPT = 71,
        INPUT_VARIABLE_REF = 72,
        INPUT_VARIABLE_STD = 73,
        NOT_ASSIGNED = 74,
        NetInOut = 75,
        NetOut = 76,
        Static = 77,
        SymbolicAccessDB = 78,
    }
}
