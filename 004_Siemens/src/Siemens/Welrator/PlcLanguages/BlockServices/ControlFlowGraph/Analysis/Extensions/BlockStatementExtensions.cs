using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Extensions
{
    /// <summary>
    /// The statements the analyzers run over: those of every compile unit of a block, in order.
    /// STL and BRIVOBEX units give their AWL statements, the classic FLD units (FBD, LAD, CSF, mixed)
    /// the parts of their tree; other units give none.
    /// </summary>
    internal static class BlockStatementExtensions
    {
        public static IEnumerable<IAnalyzerStatement> GetStatements(this IBlock block, IStatementProvider statementProvider)
        {
            var statements = new List<IAnalyzerStatement>();
            foreach (ICompileUnit compileUnit in block.CompileUnits)
            {
                switch (compileUnit.ProgrammingLanguage)
                {
                    case ProgrammingLanguage.STL:
                    case ProgrammingLanguage.BRIVOBEX:
                        foreach (IAwlStatement statement in statementProvider.AwlStatementProvider.GetStatementsForCompileUnit(compileUnit))
                        {
                            statements.Add(new StlAnalyzerStatement(statement, compileUnit.RefID));
                        }
                        break;
                    case ProgrammingLanguage.FBD:
                    case ProgrammingLanguage.PLC_LAD:
                    case ProgrammingLanguage.CSF:
                    case ProgrammingLanguage.PLC_BLOCK_MIX:
                        foreach (var part in statementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(compileUnit).GetParts())
                        {
                            statements.Add(new FldAnalyzerStatement(part));
                        }
                        break;
                }
            }
            return statements;
        }
    }
}
