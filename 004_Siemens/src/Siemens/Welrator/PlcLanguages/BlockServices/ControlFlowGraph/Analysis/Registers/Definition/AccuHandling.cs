/*
 * Models how a statement's definitions of an accumulator pair combine with the running register
 * definition state. Both public methods delegate to one helper, which writes the second register
 * of the pair before the first. When the statement defines the first register but leaves the
 * second unknown, the state the first register held so far moves into the second. The second
 * register is therefore written before the first is overwritten.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal static class AccuHandling
    {
        public static void AssignAccu1AndAccu2(RegisterDefinitionState statementDefinitions,
            RegisterDefinitionStateBuilder currentDefinitionState)
        {
            TransferAccuState(Register.Accu1, Register.Accu2, statementDefinitions, currentDefinitionState);
        }

        public static void AssignAccu3AndAccu4(RegisterDefinitionState statementDefinitions,
            RegisterDefinitionStateBuilder currentDefinitionState)
        {
            TransferAccuState(Register.Accu3, Register.Accu4, statementDefinitions, currentDefinitionState);
        }

        /// <summary>
        /// If the statement leaves accuA unknown, only accuB is passed on, through
        /// SetRegisterIfKnown. Otherwise accuA is always overwritten with the statement's value,
        /// last.
        /// </summary>
        private static void TransferAccuState(Register accuA, Register accuB, RegisterDefinitionState statementDefinitions,
            RegisterDefinitionStateBuilder currentDefinitionState)
        {
            if (statementDefinitions.IsUnknown(accuA))
            {
                currentDefinitionState.SetRegisterIfKnown(accuB, statementDefinitions[accuB]);
            }
            else
            {
                if (statementDefinitions.IsUnknown(accuB))
                {
                    var accuState = GetAccuDefintionState(currentDefinitionState, accuA);
                    currentDefinitionState.Set(accuB, accuState);
                }
                else
                {
                    currentDefinitionState.Set(accuB, statementDefinitions[accuB]);
                }

                currentDefinitionState.Set(accuA, statementDefinitions[accuA]);
            }
        }

        /// <summary>
        /// Builds a snapshot of the builder and reads one register from it.
        /// </summary>
        private static DefinitionState GetAccuDefintionState(RegisterDefinitionStateBuilder resultBuilder,
            Register accu)
        {
            return resultBuilder.Build()[accu];
        }
    }
}
