/*
 * Constructs a new TreeInfo from the compile unit on every call, without caching.
 * CachingFldStatementProviderDecorator can wrap it so that repeated requests reuse one instance.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation;
using Siemens.Welrator.PlcLanguages.FLD;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class OnDemandFldStatementProvider : IFldStatementProvider
    {
        TreeInfo IFldStatementProvider.GetTreeInfoForCompileUnit(ICompileUnit compileUnit)
        {
            return new TreeInfo(compileUnit);
        }
    }
}
