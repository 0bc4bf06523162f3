using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for labels.
    /// </summary>
    internal interface ISCLOpennessLabel : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all operand data for a label. 
        /// </summary>
        ILabelDataEOM LabelOperandData { get; }

        /// <summary>
        /// True, if encapsulating quotes should be exported.
        /// </summary>
        bool HasQuotes { get; }
    }
}
