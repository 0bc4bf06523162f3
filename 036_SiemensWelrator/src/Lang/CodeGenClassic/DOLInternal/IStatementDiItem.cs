using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    /************************************************************************/
    /*																		*/
    /* Debug Information Item for current statement             		    */
    /* ============================================                         */
    /*																		*/
    /************************************************************************/
    public interface IStatementDIItem
    {
        /// <summary>
        /// Returns debug info for the parameters of this statement, typically for a call.
        /// </summary>
        IParameterDIItem[] GetParamDI();
        /// <summary>
        /// Statement address counter. Debug info items are matched to code through this value.
        /// </summary>
        uint SAC { get; set; }

        /// <summary>
        /// Items are sorted by UID in ascending order, so UIDs must be unique within a block.
        /// </summary>
        int UID /* for sorting the DI items ascendingly */ { get; set; }

        StatusTarget LookAt { get; set; }

    }
    /// <summary>
    /// These are bit flags and are combined with bitwise OR. For example, RLO | STA is 0x00060000.
    /// Every new member needs a bit that is not already used. The bit 0x00000001 and several others
    /// are free.
    /// </summary>
    [Flags]
    public enum StatusTarget
    {
        None                = 0x00000000,
        AKKU1               = 0x00000002,        
        AKKU2               = 0x00000004,
        AR1                 = 0x00000008,        
        AR2                 = 0x00000010,
        DB1                 = 0x00000100,
        DB2                 = 0x00000200,
        RLO                 = 0x00020000,
        STA                 = 0x00040000,
        OR                  = 0x00080000,
        OS                  = 0x00100000,
        OverflowFlag        = 0x00200000,
        A0Flag              = 0x00400000,
        A1Flag              = 0x00800000,
        BR                  = 0x01000000,
        OperandStatus       = 0x10000000,
        OperandValue        = 0x20000000,
        Jump                = 0x00000400,
        CallPathTrigger     = 0x00000800,
        BreakPoint          = 0x00001000,
        SingleStepInto      = 0x00002000,
        SingleStepOver      = 0x00004000,
        StatementAfterCall  = 0x00008000,
        // Members the PLC languages name that this copy lacked (values follow the last one; the single step break points
        // that the debug information tests beside Jump, CallPathTrigger, BreakPoint and StatementAfterCall are the single
        // step flags).
        OperandRefId = 536870913,
        OperandSpecial = 536870914,
        // The marker bit the STL debug information clears to leave the register mask: a free bit above the register
        // and status bits (its sequence value cleared the STW and ACCU1 bits of the mask).
        Register = 0x04000000,
        SAC = 536870916,
        SingleStepIntoBreakPoint = SingleStepInto,
        SingleStepOverBreakPoint = SingleStepOver,
        // The kinds of jump the STL debug information (020) tells apart, on bits still free.
        UnconditionalJump = 0x00000020,
        ConditionalJump = 0x00000040,
        AbsoluteJump = 0x00000080,
        RelativeJump = 0x00010000,
    }
}
