/*
 * Rejects a null compile unit with ArgumentNullException and a unit outside the BRIVOBEX language
 * family with ArgumentException. It then returns exactly what the unit's ISCLStatementProvider
 * language service yields.
 */
using System;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    /// <summary>
    /// Hands the work to the BRIVOBEX language service registered on the compile unit.
    /// </summary>
    internal class OnDemandBrivobexStatementProvider : ISCLStatementProvider
    {
        public ISCLReturnStatement GetStatementForCompileUnit(ICompileUnit compileUnit)
        {
            if (compileUnit == null) throw new ArgumentNullException("compileUnit");
            if (!compileUnit.ProgrammingLanguage.IsInFamily(ProgrammingLanguageFamily.BRIVOBEX)) throw new ArgumentException("Expected a compile unit of programming language family BRIVOBEX","compileUnit");

            // The service is looked up again on every call and nothing is cached, so repeated
            // requests for one unit repeat the service's work.
            var codeBlockLevelAnalyzerLanguageService = compileUnit.GetLanguageService<ISCLStatementProvider>();

            return codeBlockLevelAnalyzerLanguageService.GetStatementForCompileUnit(compileUnit);
        }
    }
}
