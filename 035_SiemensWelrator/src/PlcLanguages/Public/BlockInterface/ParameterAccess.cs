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
        BySlotAndReference = 4
    }
}
