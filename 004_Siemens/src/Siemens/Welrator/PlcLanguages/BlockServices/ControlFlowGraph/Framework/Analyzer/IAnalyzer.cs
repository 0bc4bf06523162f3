/*
 * Runs from a border value set and returns the graph annotated with section solutions.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer
{
    internal interface IAnalyzer<TValueSet, TSolution>
    {
        IAnalyzedBlockControlFlowGraph<TSolution> Analyze(TValueSet vBorder);
    }
}
