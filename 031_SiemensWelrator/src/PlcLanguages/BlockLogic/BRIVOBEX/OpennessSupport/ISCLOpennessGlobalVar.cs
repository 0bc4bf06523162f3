using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for global variables.
    /// </summary>
    internal interface ISCLOpennessGlobalVar : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all operand data for a global variable.
        /// </summary>
        IGlobalDataEOM GlobalOperandData { get; }
    }
}
