/*
 * Works out the RLO definition state after one AWL operator, given the state before it. The table
 * gives a fixed result for each listed operator, whatever the incoming state. OP_NOT is handled on
 * its own because its result depends on the incoming state. Any operator not in the table passes
 * the incoming state through unchanged.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    internal static class RLOInstructionTable
    {
        /// <summary>
        /// Fixed result per operator, applied regardless of the state before the instruction.
        /// OP_SET, OP_SAVE, OP_BEB and OP_BEA yield Defined1, OP_CLR yields Defined0, and the rest
        /// yield Ambiguous. Adding an operator here makes it override the incoming state. Leaving
        /// it out makes it keep the incoming state.
        /// </summary>
        private static readonly Dictionary<AwlOperator, RLODefinitionState> s_RLODefinitionSet = new Dictionary<AwlOperator, RLODefinitionState>
        {
                { AwlOperator.OP_A, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_AN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SET, RLODefinitionState.Defined1 },
                { AwlOperator.OP_CALL, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_L, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_LAR1, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_CLR, RLODefinitionState.Defined0 },
                { AwlOperator.OP_O, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_ON, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_OW, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_S, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SPA, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SPB, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SPBN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SPNB, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SPBI, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SPBIN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_SAVE, RLODefinitionState.Defined1 },
                { AwlOperator.OP_FN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_FP, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_BEB, RLODefinitionState.Defined1 },
                { AwlOperator.OP_OPN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_O_DOT, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_O_O, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_O_OPN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_X, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_X_DASharp, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_X_X, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_X_OPN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_NULL, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_NOT, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_A_DOT, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_A_A, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_A_OPN, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_BEA, RLODefinitionState.Defined1 },
                { AwlOperator.OP_FC, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_CC, RLODefinitionState.Ambiguous },
                { AwlOperator.OP_JL, RLODefinitionState.Ambiguous }
        };

        /// <summary>
        /// Returns the state after operation, given currentRloState before it. For example, OP_NOT
        /// with Defined0 gives Defined1, OP_CLR with any input gives Defined0, OP_A gives
        /// Ambiguous, and an operator absent from the table returns currentRloState itself.
        /// </summary>
        internal static RLODefinitionState GetState(AwlOperator operation, RLODefinitionState currentRloState)
        {
            // OP_NOT must be checked before the table lookup, because its result comes from the
            // incoming state rather than from a fixed entry.
            if (operation == AwlOperator.OP_NOT)
            {
                if (currentRloState == RLODefinitionState.Defined0)
                {
                    return RLODefinitionState.Defined1;
                }

                if (currentRloState == RLODefinitionState.Defined1)
                {
                    return RLODefinitionState.Defined0;
                }

                // Any state other than Defined0 or Defined1, such as Ambiguous, is returned as it
                // came in, since it has no defined value to invert.
                return currentRloState;
            }

            bool success = s_RLODefinitionSet.TryGetValue(operation, out RLODefinitionState transformedState);

            // Unlisted operators do not touch the RLO state, so the incoming value flows on to the
            // next statement.
            if (!success)
            {
                return currentRloState;
            }

            return transformedState;
        }
    }
}
