/*
 * Chains statement transfer functions for a section: starting from the section state, each
 * statement's transfer function is applied to the previous result, and every intermediate result
 * is reported together with its statement.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal class DefaultStatementBasedTransferFunctionCalculator<TValueSet> :
        AbstractStatementBasedTransferFunctionCalculator<TValueSet>
    {
        public DefaultStatementBasedTransferFunctionCalculator(
            IStatementTransferFunctionCalculator<TValueSet> statementTransferFunctionCalculator,
            DataflowDirection dataflow)
            : base(statementTransferFunctionCalculator, dataflow)
        {
        }

        public override IEnumerable<StatementBasedTransferFunctionResult<TValueSet>> GetStatementTransferFunctions(
            ICollection<IAnalyzerStatement> statements, TValueSet sectionState)
        {
            // The first statement sees the section state, and each later statement sees its
            // predecessor's result.
            TValueSet currentResult = sectionState;

            foreach (IAnalyzerStatement statement in statements)
            {
                currentResult = StatementTransferFunctionCalculator.CalculateTransferFunction(statement, currentResult);

                // Results are produced lazily in collection order, so every new enumeration
                // recomputes the whole chain from the section state.
                yield return new StatementBasedTransferFunctionResult<TValueSet>
                {
                    Statement = statement,
                    Result = currentResult,
                };
            }
        }
    }
}
