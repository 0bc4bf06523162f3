/*
 * Takes one statement and the result so far and returns a new value set, so calls can chain
 * statement by statement.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal interface IStatementTransferFunctionCalculator<TValueSet>
    {
        TValueSet CalculateTransferFunction(IAnalyzerStatement statement, TValueSet currentTransferFunctionResult);
    }
}
