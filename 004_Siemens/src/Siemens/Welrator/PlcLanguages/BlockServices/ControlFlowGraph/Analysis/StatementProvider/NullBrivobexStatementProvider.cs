using System;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    /// <summary>
    /// Validates like the real BRIVOBEX provider, but yields no statement.
    /// </summary>
    internal class NullBrivobexStatementProvider : ISCLStatementProvider
    {
        public ISCLReturnStatement GetStatementForCompileUnit(ICompileUnit compileUnit)
        {
            if (compileUnit == null) throw new ArgumentNullException("compileUnit");
            // Rejects units outside the BRIVOBEX family, just as the on-demand provider does.
            if (!compileUnit.ProgrammingLanguage.IsInFamily(ProgrammingLanguageFamily.BRIVOBEX)) throw new ArgumentException("Expected a compile unit of programming language family BRIVOBEX", "compileUnit");

            return null;
        }
    }
}
