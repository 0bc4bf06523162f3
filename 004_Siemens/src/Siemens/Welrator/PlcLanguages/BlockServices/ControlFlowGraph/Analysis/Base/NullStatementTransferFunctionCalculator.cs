/*
 * Identity statement transfer function: each statement passes its incoming value set through
 * unchanged, so a section chained from it ends in its own entry state.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal class NullStatementTransferFunctionCalculator<TValueSet> : IStatementTransferFunctionCalculator<TValueSet>
    {
        /// <inheritdoc />
        public TValueSet CalculateTransferFunction(IAnalyzerStatement statement, TValueSet currentTransferFunctionResult)
        {
            return currentTransferFunctionResult;
        }
    }
}
