using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Common interface for address operands.
    /// </summary>
    internal interface ISCLOpennessAddress : ISCLOpennessOperand
    {
        /// <summary>
        /// Range of affected operand.
        /// </summary>
        Ident.OperandRange OpRange { get; }

        /// <summary>
        /// A DB-number for user defined data blocks, or a reserved DB-number (> 255)  
        /// for any other combination memory area + operand width.
        /// </summary>
        int BlockNumber { get; }

        /// <summary>
        /// Width of operand.
        /// </summary>
        Ident.OperandWidth OperandWidth { get; }

        /// <summary>
        /// TypeDescription of affected operand.
        /// </summary>
        TypeClass Type { get; }

        /// <summary>
        /// Bit-offset in a byte.
        /// </summary>
        uint BitOffset { get; }

        /// <summary>
        /// True, if percentage sign should be set.
        /// </summary>
        bool HasPercentage { get; }
    }
}
