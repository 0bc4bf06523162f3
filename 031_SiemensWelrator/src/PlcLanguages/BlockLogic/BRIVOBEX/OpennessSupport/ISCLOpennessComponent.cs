using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for generic components.
    /// </summary>
    internal interface ISCLOpennessComponent : ISCLOpennessNode
    {
        /// <summary>
        /// Processed data compilation container with symbol path information.
        /// </summary>
        ISymbolPathData SymbolPathData { get; }

        /// <summary>
        /// Access modifier for affected variable.
        /// </summary>
        DereferenceKindOPNS AccessModifier { get; }

        /// <summary>
        /// True, if export should create encapsulating quotes.
        /// </summary>
        bool HasQuotes { get; }

        /// <summary>
        /// True, if export should create a hash prefix (#).
        /// </summary>
        bool HasHash { get; }
    }
}
