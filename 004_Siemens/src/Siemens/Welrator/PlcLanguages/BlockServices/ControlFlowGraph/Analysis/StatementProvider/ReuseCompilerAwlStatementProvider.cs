/*
 * Returns a read-only copy of the AWL statements held by the compile unit's compiler, generating
 * them only when the compiler has none yet. An empty unit yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.AWL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.STL;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class ReuseCompilerAwlStatementProvider : IAwlStatementProvider
    {
        IList<IAwlStatement> IAwlStatementProvider.GetStatementsForCompileUnit(ICompileUnit compileUnit)
        {
            IList<IAwlStatement> awlStatements;
            if (!compileUnit.IsEmpty)
            {
                var compiler = (BaseStatementListCompiler)compileUnit.GetAwlCompiler();
                // Unlike the on-demand provider, this never clears statements before or after. A
                // second call therefore finds HasStatements true and copies the existing
                // statements without regenerating them.
                if (!compiler.HasStatements)
                {
                    compiler.SetXml(false, false, false, true, true);
                }
                awlStatements = compiler.StatementArray.Cast<IAwlStatement>().ToList().AsReadOnly();
            }
            else
            {
                awlStatements = new List<IAwlStatement>(0).AsReadOnly();
            }

            return awlStatements;
        }
    }
}
