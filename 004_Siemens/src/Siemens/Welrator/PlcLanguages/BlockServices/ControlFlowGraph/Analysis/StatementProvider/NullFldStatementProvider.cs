/*
 * Answers every FLD request with TreeInfo.Empty without reading the compile unit, so even a null
 * unit is accepted.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class NullFldStatementProvider : IFldStatementProvider
    {
        public TreeInfo GetTreeInfoForCompileUnit(ICompileUnit compileUnit)
        {
            return TreeInfo.Empty;
        }
    }
}
