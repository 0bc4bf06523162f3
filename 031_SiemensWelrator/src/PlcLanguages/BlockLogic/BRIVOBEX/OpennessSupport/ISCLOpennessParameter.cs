using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for instance parameters.
    /// </summary>
    internal interface ISCLOpennessParameter : ISCLOpennessNode
    {
        /// <summary>
        /// Provides access to all relevant data for the current instance parameter.
        /// </summary>
        ICallParameterDataEOM CallParameterData { get; }

        /// <summary>
        /// True, if parameter has no name.
        /// </summary>
        bool Nameless { get; }

        /// <summary>
        /// True, if the parameter is invisible (inlined).
        /// </summary>
        bool Invisible { get; }

        /// <summary>
        /// True, if the parameter is an informative parameter.
        /// </summary>
        bool Informative { get; }

        /// <summary>
        /// True, if the current parameter should be encapsulated with quotes for export.
        /// </summary>
        bool HasQuotes { get; }
    }
}
