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
        // Names the block logic's diagram compile gives.
        Both = 5,
        OutIn = 6,
        IN = 7,
        OUT = 8,
        None = 9,
        Undefined = 10,
        InIn = 11,
        PinOut = 12,
        INOUT = InOut,
        IN_OUT = InOut,
        NONE = None,
        PinDirectionIn = 13,
        PinDirectionInOut = 14,
        PinDirectionInOutDynamicType = 15,
        Unspecified = 16,
        Inout = InOut,
        out_ = OUT,
        in_ = IN,
        // Names the syntax check gives.
        Out = OUT,
        PinDirectionOut = OUT
    }
}
