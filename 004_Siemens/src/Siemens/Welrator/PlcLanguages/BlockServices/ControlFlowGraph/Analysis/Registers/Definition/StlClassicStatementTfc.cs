/*
 * Computes how one STL statement changes the definition state of each processor register for the
 * classic target. The incoming state seeds a builder, and the instruction set reports the
 * statement's own register effects. Helper methods then apply those effects group by group: on CDB
 * and CAR, DB/DI and AR1/AR2 are swapped instead; the four accumulators go through AccuHandling;
 * the status registers come last. The built result is the state after the statement.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal class StlClassicStatementTfc : IStatementTransferFunctionCalculator<RegisterDefinitionState>
    {
        private readonly ISTLInstruction m_StlInstruction;

        public StlClassicStatementTfc(ISTLInstruction stlInstruction)
        {
            if (stlInstruction == null)
            {
                throw new ArgumentNullException("stlInstruction");
            }
            m_StlInstruction = stlInstruction;
        }

        public RegisterDefinitionState CalculateTransferFunction(IAnalyzerStatement statement, RegisterDefinitionState currentTransferFunctionResult)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }
            var awlStatement = statement.GetLanguageSpecificRepresentation<IAwlStatement>();
            var resultBuilder = new RegisterDefinitionStateBuilder(currentTransferFunctionResult);
            // Built with DefinitionState.Unknown as its second argument. The helpers below only
            // read it; every change goes to resultBuilder.
            var statementState = new RegisterDefinitionStateBuilder(m_StlInstruction.GetRegisterDef(awlStatement), DefinitionState.Unknown).Build();
      
            ChangeRegisterDefinitionOnCDB(resultBuilder, statementState, awlStatement);
            ChangeRegisterDefinitionOnCAR(resultBuilder, statementState, awlStatement);

            AccuHandling.AssignAccu1AndAccu2(statementState, resultBuilder);
            AccuHandling.AssignAccu3AndAccu4(statementState, resultBuilder);
            
            AssignNonSpecialRegisters(resultBuilder, statementState);

            return resultBuilder.Build();
        }

        private static void ChangeRegisterDefinitionOnCDB(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState, IAwlStatement statement)
        {
            // CDB exchanges the current states of the two data block registers and ignores the DB
            // and DI values the statement reports. For example, DB Defined and DI Undefined become
            // DB Undefined and DI Defined.
            if (statement.IsCDB())
            {
                SwapDefinitionStates(Register.DB, Register.DI, resultBuilder);
            }
            else
            {
                resultBuilder.SetRegisterIfKnown(Register.DB, statementState[Register.DB]);
                resultBuilder.SetRegisterIfKnown(Register.DI, statementState[Register.DI]);
            }
        }

        private static void ChangeRegisterDefinitionOnCAR(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState, IAwlStatement statement)
        {
            // Same pattern for the address registers: CAR exchanges AR1 and AR2, and every other
            // statement applies its own reported AR1 and AR2 values.
            if (statement.IsCAR())
            {
                SwapDefinitionStates(Register.AR1, Register.AR2, resultBuilder);
            }
            else
            {
                resultBuilder.SetRegisterIfKnown(Register.AR1, statementState[Register.AR1]);
                resultBuilder.SetRegisterIfKnown(Register.AR2, statementState[Register.AR2]);
            }
        }

        /// <summary>
        /// Applies the statement's reported OV, RLO, OS, A0 and A1 values through
        /// SetRegisterIfKnown. This is the same call used for DB, DI, AR1 and AR2 when no swap
        /// happens.
        /// </summary>
        private static void AssignNonSpecialRegisters(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState)
        {
            resultBuilder.SetRegisterIfKnown(Register.OV, statementState[Register.OV]);
            resultBuilder.SetRegisterIfKnown(Register.RLO, statementState[Register.RLO]);
            resultBuilder.SetRegisterIfKnown(Register.OS, statementState[Register.OS]);
            resultBuilder.SetRegisterIfKnown(Register.A0, statementState[Register.A0]);
            resultBuilder.SetRegisterIfKnown(Register.A1, statementState[Register.A1]);
        }

        private static void SwapDefinitionStates(Register register1, Register register2, RegisterDefinitionStateBuilder resultBuilder)
        {
            // The old value of register1 is saved from a built snapshot before it is overwritten;
            // without this, both registers would end up with register2's value. Build is called
            // again for the second read so that it sees the builder's current state.
            var register1FromResult = resultBuilder.Build()[register1];
            resultBuilder.Set(register1, resultBuilder.Build()[register2]);
            resultBuilder.Set(register2, register1FromResult);
        }
    }
}
