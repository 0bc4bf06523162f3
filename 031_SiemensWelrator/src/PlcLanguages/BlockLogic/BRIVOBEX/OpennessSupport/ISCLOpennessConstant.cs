using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for constants.
    /// </summary>
    internal interface ISCLOpennessConstant : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all operand data for a constant.
        /// </summary>
        IConstantDataEOM ConstantData { get; }
        
        /// <summary>
        /// True, if encapsulating quotes should be exported.
        /// </summary>
        bool HasQuotes { get; }
    }
}
