using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for local variables.
    /// </summary>
    internal interface ISCLOpennessLocalVar : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all operand data for a local variable. 
        /// </summary>
        ILocalDataEOM LocalOperandData { get; }
    }
}
