/*
 * Declares per-statement lookups of register analysis results: the NFL and RLO definition states,
 * each in a plain and a non-linear variant, keyed by UniqueStatementId.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    /// <summary>
    /// The register analysis results provider of the PLC languages (implemented by RegisterAnalysisResultsProvider).
    /// </summary>
    internal interface IRegisterAnalysisResultsProvider
    {
        DefinitionState GetNFLState(UniqueStatementId statement);

        /// <summary>
        /// The RLO lookups return RLODefinitionState, while the NFL ones return the general
        /// DefinitionState.
        /// </summary>
        RLODefinitionState GetRLOStateNonLinear(UniqueStatementId statement);

        RLODefinitionState GetRLOState(UniqueStatementId statement);

        DefinitionState GetNFLStateNonLinear(UniqueStatementId statement);
    }
}
