/*
 * Builds a block control flow graph in one of three ways: full jump analysis, full jump analysis
 * restricted to given compile units, or jumps to labels only.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.IO.ReadOnlyBlock;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Helpers;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Interface.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Interface.STL;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph
{
    internal interface IControlFlowGraphFactory
    {
        /// <summary>
        /// Each builder takes an UnreachableCodeAnalysis that defaults to None.
        /// </summary>
        IBlockControlFlowGraph CreateGraphCompleteJumpAnalysis(UnreachableCodeAnalysis unreachableCodeAnalysis = UnreachableCodeAnalysis.None);
        /// <summary>
        /// compileunitHashset is a HashSet of int values, so duplicates collapse to one entry and
        /// membership checks take constant time.
        /// </summary>
        IBlockControlFlowGraph CreateGraphCompleteJumpAnalysisRestrictedCompileunit(HashSet<int> compileunitHashset, UnreachableCodeAnalysis unreachableCodeAnalysis = UnreachableCodeAnalysis.None);
        IBlockControlFlowGraph CreateGraphJumpsToLabelsOnly(UnreachableCodeAnalysis unreachableCodeAnalysis = UnreachableCodeAnalysis.None);
    }

    /// <summary>
    /// None is value 0 and is the default of each builder's optional parameter.
    /// </summary>
    internal enum UnreachableCodeAnalysis
    {
        None,
        Remove
    }
}
