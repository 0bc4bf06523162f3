/*
 * Backward liveness transfer for registers. For a whole section, the registers live on entry are
 * those the section uses before defining them, plus those live at its exit that the section does
 * not define. Per-statement results come from a supplied statement calculator. Each statement's
 * result is chained as the input of the next one, so every result is cumulative from the section
 * start.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Extension;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Utility;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
    internal class LivenessTfc : ITransferFunctionCalculator<Mc7RegisterSet, LivenessSectionSolution>, IStatementTransferFunctionsProvider<Mc7RegisterState>
    {
        private readonly IStatementTransferFunctionCalculator<Mc7RegisterState> m_StatementTransferFunctionCalculator;

        public LivenessTfc(IStatementTransferFunctionCalculator<Mc7RegisterState> statementTransferFunctionCalculator)
        {
            m_StatementTransferFunctionCalculator = statementTransferFunctionCalculator;
        }

        /// <summary>
        /// In = Use | (Out − Def). Example: Use = {RLO}, Def = {ACCU1}, Out = {ACCU1, AR1} gives
        /// {RLO, AR1}.
        /// </summary>
        public Mc7RegisterSet CalculateSectionTransferFunction(LivenessSectionSolution sectionSolution)
        {
            if (sectionSolution == null)
                throw new ArgumentNullException("sectionSolution");

            return sectionSolution.State.Use | sectionSolution.Out.Remove(sectionSolution.State.Def);
        }

        /// <summary>
        /// The method is a lazy iterator, so nothing runs and no argument is touched until it is
        /// enumerated. Statements are processed in collection order, starting from sectionState.
        /// </summary>
        public IEnumerable<StatementBasedTransferFunctionResult<Mc7RegisterState>> GetStatementTransferFunctions(ICollection<IAnalyzerStatement> statements, Mc7RegisterState sectionState)
        {
            Mc7RegisterState currentState = sectionState;
            foreach (var statement in statements)
            {
                var newState = m_StatementTransferFunctionCalculator.CalculateTransferFunction(statement, currentState);
                yield return new StatementBasedTransferFunctionResult<Mc7RegisterState>
                {
                    Statement = statement,
                    Result = newState
                };
                currentState = newState;
            }
        }
    }
}
