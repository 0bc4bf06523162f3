using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// General internal interface for all operand elements. Combines ISCLOpennessNode with IOperandDataEOM.
    /// </summary>
    internal interface ISCLOpennessOperand : ISCLOpennessNode
    {
        /// <summary>
        /// Encapsulates all operand data which is common for every operand type (address, variable, constant, ...).
        /// </summary>
        IIdentDataEOM OperandData { get; }
    }
}
