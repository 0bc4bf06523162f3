/*
 * Declares a compile-context service with two getters, one for a control flow graph factory and
 * one for a statement provider.
 */
using Siemens.Automation.DataFrame;
using Siemens.Automation.DataFrame.Clusters;
using Siemens.Automation.Facets.Reflection;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IBlockAnalysisCompileContextService
    {
        IControlFlowGraphFactory GetControlFlowGraphFactory();

        IStatementProvider GetStatementProvider();
    }
}
