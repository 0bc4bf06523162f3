/*
 * Gives the TreeInfo of one compile unit, the FLD counterpart to the IAwlStatement list the AWL
 * provider returns.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Statements.FLD;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal interface IFldStatementProvider
    {
        TreeInfo GetTreeInfoForCompileUnit(ICompileUnit compileUnit);
    }
}
