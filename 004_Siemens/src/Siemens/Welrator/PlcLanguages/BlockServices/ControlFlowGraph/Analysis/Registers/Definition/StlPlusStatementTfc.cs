/*
 * Computes the register definition state after one STL statement for the Plus target. It uses the
 * same builder pattern as the classic calculator: the incoming state seeds the builder, the
 * instruction set supplies the statement's own effects, and helper methods apply them one register
 * group at a time. On top of that, a call makes OV Defined and RLO Undefined, and CAC exchanges
 * Accu1 and Accu2. Only Accu1 and Accu2 go through AccuHandling.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal class StlPlusStatementTfc : IStatementTransferFunctionCalculator<RegisterDefinitionState>
    {
        private readonly ISTLInstruction m_StlInstruction;

        public StlPlusStatementTfc(ISTLInstruction stlInstruction)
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
            // Each helper reads the statement's effects from statementState and writes only to
            // resultBuilder. Swaps read the builder itself, so they exchange the incoming values
            // of their pair.
            var statementState = new RegisterDefinitionStateBuilder(m_StlInstruction.GetRegisterDef(awlStatement), DefinitionState.Unknown).Build();

            // Call handling runs first. OV and RLO are set only here, since
            // AssignNonSpecialRegisters leaves them out.
            DefineOVAfterCall(resultBuilder, statementState, awlStatement);
            UndefineRLOAfterCall(resultBuilder, statementState, awlStatement);
            ChangeRegisterDefinitionOnCDB(resultBuilder, statementState, awlStatement);
            ChangeRegisterDefinitionOnCAR(resultBuilder, statementState, awlStatement);

            AssignAccu1AndAccu2(resultBuilder, statementState, awlStatement);

            AssignNonSpecialRegisters(resultBuilder, statementState);

            return resultBuilder.Build();
        }

        private static void AssignAccu1AndAccu2(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState, IAwlStatement statement)
        {
            // CAC exchanges the current Accu1 and Accu2 states; for example, Accu1 Defined and
            // Accu2 Undefined become Accu1 Undefined and Accu2 Defined. Every other statement
            // applies its accumulator effects through AccuHandling.
            if (statement.IsCAC())
            {
                SwapDefinitionStates(Register.Accu1, Register.Accu2, resultBuilder);
            }
            else
            {
                AccuHandling.AssignAccu1AndAccu2(statementState, resultBuilder);
            }
        }

        private static void DefineOVAfterCall(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState, IAwlStatement statement)
        {
            // After a call, OV is Defined whatever the statement reports. For any other statement,
            // the reported OV value is applied.
            if (statement.IsCall())
            {
                resultBuilder.Set(Register.OV, DefinitionState.Defined);
            }
            else
            {
                resultBuilder.SetRegisterIfKnown(Register.OV, statementState[Register.OV]);
            }
        }

        private static void UndefineRLOAfterCall(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState, IAwlStatement statement)
        {
            // After a call, RLO is Undefined, overriding any reported value. For any other
            // statement, the reported RLO value is applied.
            if (statement.IsCall())
            {
                resultBuilder.Set(Register.RLO, DefinitionState.Undefined);
            }
            else
            {
                resultBuilder.SetRegisterIfKnown(Register.RLO, statementState[Register.RLO]);
            }
        }

        private static void ChangeRegisterDefinitionOnCDB(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState, IAwlStatement statement)
        {
            // CDB exchanges DB and DI and ignores their reported values; every other statement
            // applies them.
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
            // CAR exchanges AR1 and AR2 and ignores their reported values; every other statement
            // applies them.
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
        /// OV and RLO are not in this list. Adding them here could let a reported value overwrite
        /// the fixed states set after a call.
        /// </summary>
        private static void AssignNonSpecialRegisters(RegisterDefinitionStateBuilder resultBuilder, RegisterDefinitionState statementState)
        {
            resultBuilder.SetRegisterIfKnown(Register.OS, statementState[Register.OS]);
            resultBuilder.SetRegisterIfKnown(Register.A0, statementState[Register.A0]);
            resultBuilder.SetRegisterIfKnown(Register.A1, statementState[Register.A1]);
        }

        private static void SwapDefinitionStates(Register register1, Register register2, RegisterDefinitionStateBuilder resultBuilder)
        {
            // The value of register1 is saved before the first Set; otherwise both registers would
            // end up with register2's value.
            var register1FromResult = resultBuilder.Build()[register1];
            resultBuilder.Set(register1, resultBuilder.Build()[register2]);
            resultBuilder.Set(register2, register1FromResult);
        }
    }
}
