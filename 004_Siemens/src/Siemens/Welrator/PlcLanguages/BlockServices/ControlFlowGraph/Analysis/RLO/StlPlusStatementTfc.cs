/*
 * Transfer function for one statement in the RLO analysis. It takes the statement's AWL
 * representation and hands its operator, together with the incoming state, to
 * RLOInstructionTable.GetState, returning that table's result as the outgoing state.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Transferfunction;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.ForwardProblem;
    using System;

    internal class StlPlusStatementTfc : IStatementTransferFunctionCalculator<RLODefinitionState>
    {
        public RLODefinitionState CalculateTransferFunction(IAnalyzerStatement statement, RLODefinitionState currentTransferFunctionResult)
        {
            // The null check has to come first, because the next step calls a method on statement.
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            IAwlStatement statementPlus = statement.GetLanguageSpecificRepresentation<IAwlStatement>();

            return RLOInstructionTable.GetState(statementPlus.Operation, currentTransferFunctionResult);
        }
    }
}
