/*
 * Builds a fresh read-only AWL statement list on each request. It has the compile unit's AWL
 * compiler regenerate its statements and copies them out; an empty unit yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.AWL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.STL;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class OnDemandAwlStatementProvider : IAwlStatementProvider
    {
        IList<IAwlStatement> IAwlStatementProvider.GetStatementsForCompileUnit(ICompileUnit compileUnit)
        {
            IList<IAwlStatement> awlStatements;
            if (!compileUnit.IsEmpty)
            {
                var compiler = (BaseStatementListCompiler)compileUnit.GetAwlCompiler();
                // Clearing before SetXml makes the copy hold only this run's output, and clearing
                // again after the copy leaves the compiler with no statements. The returned list
                // survives the second clear because ToList already took a separate copy.
                compiler.ClearStatements();
                compiler.SetXml(false, false, false, true, false);
                awlStatements = compiler.StatementArray.Cast<IAwlStatement>().ToList().AsReadOnly();
                compiler.ClearStatements();
            }
            else
            {
                awlStatements = new List<IAwlStatement>(0).AsReadOnly();
            }

            return awlStatements;
        }
    }
}
