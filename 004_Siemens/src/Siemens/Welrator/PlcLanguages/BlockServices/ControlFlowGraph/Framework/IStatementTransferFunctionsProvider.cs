/*
 * Two levels of transfer function. The statement-level provider turns a section's statements and
 * state into a sequence of statement results. The section-level calculator turns a section
 * solution into one value set.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal interface IStatementTransferFunctionsProvider<TValueSet>
    {
        IEnumerable<StatementBasedTransferFunctionResult<TValueSet>> GetStatementTransferFunctions(
            ICollection<IAnalyzerStatement> statements, TValueSet sectionState);
    }

    internal interface ITransferFunctionCalculator<TValueSet, TSolution>
    {
        TValueSet CalculateSectionTransferFunction(TSolution sectionState);
    }

}
