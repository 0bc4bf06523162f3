/*
 * Bundles three statement sources behind one object: AWL, FLD, and an ISCLStatementProvider
 * exposed as BrivobexStatementProvider.
 */
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal interface IStatementProvider
    {
        IAwlStatementProvider AwlStatementProvider { get; }

        IFldStatementProvider FldStatementProvider { get; }

        ISCLStatementProvider BrivobexStatementProvider { get; }
    }
}
