namespace Siemens.Welrator.Lang.FLDiagram
{
    /// <summary>
    /// Indicates the directions of pins. Equivalent with the directions in VB/BRIVOBEX-Blocks and DataBlocks.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public enum PinDirection
    {
        /// <summary>
        /// The direction is not known.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The direction is TEMP.
        /// </summary>
        Operand = 1,
        /// <summary>
        /// The direction is INPUT.
        /// </summary>
        Input = 2,
        /// <summary>
        /// The direction is OUTPUT.
        /// </summary>
        Output = 3,
        /// <summary>
        /// The direction is IN_OUT.
        /// </summary>
        InOut = 4,
        /// <summary>
        /// INPUT, as the FLD diagram's checks, gates and language converts name it.
        /// </summary>
        In = Input,
        IN = Input,
        Inp = Input,
        /// <summary>
        /// OUTPUT, as the FLD diagram names it.
        /// </summary>
        Out = Output,
        OUT = Output,
        /// <summary>
        /// IN_OUT, as the FLD diagram names it.
        /// </summary>
        INOUT = InOut,
        Inout = InOut,
        // Names the block logic's diagram compile gives.
        Both = 5,
        OutIn = 6,
        None = 7,
        Undefined = 8,
        InIn = 9,
        PinOut = 10,
        IN_OUT = InOut,
        NONE = None,
        PinDirectionIn = 11,
        PinDirectionInOut = 12,
        PinDirectionInOutDynamicType = 13,
        Unspecified = 14,
        out_ = OUT,
        in_ = IN,
        // Names the syntax check gives.
        PinDirectionOut = OUT,
        // Names the LAD/FBD gates, checks and debug information give (aliases of the same members, or values after the highest).
        INPUT = Input,
        OUTPUT = Output,
        input = Input,
        output = Output,
        @in = Input,
        PinInput = Input,
        PinOutput = Output,
        InputParameter = Input,
        OutputParameter = Output,
        L = Input,
        R = Output,
        IO = InOut,
        Bi = InOut,
        InputOutput = InOut,
        Undef = Unknown,
        UNDEF = Unknown,
        DontCare = 15,
        InputRef = 16,
        Static = 17,
        Temp = 18,
        SipReturn = 19,
        TmpReturn = 20,
        Reference = 21,
        LeftToRight = 22,
        RETURN = 23,
        DEST = 24,
        SOURCE = 25,
        InputOutside = 26,
        U = 27,
        ReactiveInOut = 28,
    }
}
