/*
 * Computes the register definition state after one classic FLD statement. The FLD instruction
 * reports which registers the part defines, and those definitions are layered over the incoming
 * state. The accumulator pairs go through AccuHandling, so an earlier Accu1 or Accu3 state can
 * move into Accu2 or Accu4. Each remaining register is passed to SetRegisterIfKnown.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal class FldClassicStatementTfc : IStatementTransferFunctionCalculator<RegisterDefinitionState>
    {
        private readonly IFLDInstruction m_FldInstruction;

        public FldClassicStatementTfc(IFLDInstruction fldInstruction)
        {
            if (fldInstruction == null)
                throw new ArgumentNullException("fldInstruction");

            m_FldInstruction = fldInstruction;
        }

        /// <summary>
        /// Throws if statement is null; currentTransferFunctionResult is not checked here and seeds
        /// the result builder.
        /// </summary>
        public RegisterDefinitionState CalculateTransferFunction(IAnalyzerStatement statement,
            RegisterDefinitionState currentTransferFunctionResult)
        {
            if (statement == null)
                throw new ArgumentNullException("statement");

            var fldPart = statement.GetLanguageSpecificRepresentation<IFLDPart>();
            var result = new RegisterDefinitionStateBuilder(currentTransferFunctionResult);

            // The Unknown argument is the state given to registers the instruction does not
            // report. Unreported registers therefore reach AccuHandling and SetRegisterIfKnown as
            // Unknown.
            var fldPartDefinitions =
                new RegisterDefinitionStateBuilder(m_FldInstruction.GetRegisterDef(fldPart), DefinitionState.Unknown).Build();

            // The Accu1/Accu2 pair is processed before Accu3/Accu4, and each pair is independent.
            // No state moves from Accu2 into Accu3.
            AccuHandling.AssignAccu1AndAccu2(fldPartDefinitions, result);
            AccuHandling.AssignAccu3AndAccu4(fldPartDefinitions, result);
            result.SetRegisterIfKnown(Register.OS, fldPartDefinitions[Register.OS]);
            result.SetRegisterIfKnown(Register.OV, fldPartDefinitions[Register.OV]);
            result.SetRegisterIfKnown(Register.A0, fldPartDefinitions[Register.A0]);
            result.SetRegisterIfKnown(Register.A1, fldPartDefinitions[Register.A1]);
            result.SetRegisterIfKnown(Register.DB, fldPartDefinitions[Register.DB]);
            result.SetRegisterIfKnown(Register.DI, fldPartDefinitions[Register.DI]);
            result.SetRegisterIfKnown(Register.RLO, fldPartDefinitions[Register.RLO]);
            result.SetRegisterIfKnown(Register.AR1, fldPartDefinitions[Register.AR1]);
            result.SetRegisterIfKnown(Register.AR2, fldPartDefinitions[Register.AR2]);

            return result.Build();
        }
    }
}
