/*
 * Read-only view of an analyzed graph whose nodes are TAnalysisResult values: entry and exit
 * sections, all sections, each one's predecessors and successors, and its compile unit id.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal interface IAnalyzedBlockControlFlowGraph<TAnalysisResult>
    {
        TAnalysisResult EntrySection { get; }
        TAnalysisResult ExitSection { get; }
        IEnumerable<TAnalysisResult> Sections { get; }
        IEnumerable<TAnalysisResult> GetPredecessorSections(TAnalysisResult section);
        IEnumerable<TAnalysisResult> GetSuccessorSections(TAnalysisResult section);
        int GetCompileUnitId(TAnalysisResult section);
    }
}
