using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for instances.
    /// </summary>
    internal interface ISCLOpennessCallInfo : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all call information for an instance.
        /// </summary>
        ICallDataEOM CallInfoData { get; }
    }
}
