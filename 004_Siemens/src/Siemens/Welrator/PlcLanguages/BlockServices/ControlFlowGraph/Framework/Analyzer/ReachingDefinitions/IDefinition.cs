/*
 * Compares definitions by meaning through IsSematicEqual and tells whether a statement is the one
 * that makes this definition.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
    internal interface IDefinition
    {
        bool IsSematicEqual(IDefinition other);
        
        bool IsStatementOfDefinition(IAnalyzerStatement statement);
    }
}
