/*
 * Inserts move macros that correct the B-signatures of user variables involved between a jump and
 * its label. Correct collects the affected elementary members and reads each one's current
 * B-signature at the end of the jump's basic block and at the start of the label's basic block. It
 * then adds a move whose input side carries the jump-state signature and whose output side carries
 * the label-state signature. Forward jumps use a standard move, mark each variable on the jump's
 * block, and wire the trace-check and D-signatures. Backward jumps use a B-correction move.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ExtensionMethods;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class VariablesSignatureCorrection : JumpLabelCorrectionElementBase
    {
        public VariablesSignatureCorrection(JumpLabelCorrectionElementFactories correctionElementFactories) : base(correctionElementFactories)
        {
        }

        protected override void Correct()
        {
            var basicBlocksBetweenJumpAndLabel = GetBasicBlocksBetweenJumpAndLabel();
            var jumpBasicBlock = JumpMacro.GetBasicBlock<IBasicBlock>();

            // These are the two points the correction bridges: the jump block's end state and the
            // label block's beginning state.
            var bsigStateAtJump = jumpBasicBlock.AtEnd;
            var bsigStateAtLabel = LabelMacro.GetBasicBlock<IBasicBlock>().AtBeginning;
            foreach (var assignedVariable in GetValues2Correct(basicBlocksBetweenJumpAndLabel))
            {
                if (IsForwardJump)
                {
                    // The mark is stored in the jump block's variable state. The backward case
                    // below reads a LocallyOnlyMarkedAsUsedInFwJump set from each block's variable
                    // state.
                    jumpBasicBlock.UserVariableState.MarkAsUsedInFwJump(assignedVariable);
                }
                CorrectVariable(bsigStateAtJump, assignedVariable, bsigStateAtLabel);
            }
        }

        private IEnumerable<IInterfaceValue> GetValues2Correct(IEnumerable<IBasicBlock> basicBlocksBetweenJumpAndLabel)
        {
            // Duplicates are removed without regard to type, so a member reached from several
            // blocks gets only one move macro.
            return GetAllValuesForBasicBlock(basicBlocksBetweenJumpAndLabel).Distinct(ValueEqualityComparer.InterfaceValueWithoutType);
        }

        private IEnumerable<IInterfaceValue> GetAllValuesForBasicBlock(IEnumerable<IBasicBlock> basicBlocksBetweenJumpAndLabel)
        {
            // For a forward jump, every elementary member of every locally used variable in the
            // in-between blocks is returned.
            if (IsForwardJump)
            {
                foreach (var assignedVariable in basicBlocksBetweenJumpAndLabel.SelectMany(t =>
                    t.UserVariableState.LocallyUsedVariables.SelectMany(k => k.AllContainedElementaryMembers)))
                {
                    yield return assignedVariable;
                }

                yield break;
            }

            // For a backward jump, the blocks are walked in order. A block yields only members it
            // reads first or that are marked for a forward jump, and only if no earlier block in
            // the range already used them. For example, with blocks A then B, if A uses x and B
            // first reads x, then B does not yield x.
            var preBasicBlocks = new List<IBasicBlock>();
            foreach (var basicBlock in basicBlocksBetweenJumpAndLabel)
            {
                var preWrittenValues = new HashSet<IInterfaceValue>(preBasicBlocks
                    .SelectMany(t => t.UserVariableState.LocallyUsedVariables.SelectMany(k => k.AllContainedElementaryMembers)), ValueEqualityComparer.InterfaceValueWithoutType);
                var readValues = basicBlock.UserVariableState.LocallyFirstReadVariables.Concat(
                    basicBlock.UserVariableState.LocallyOnlyMarkedAsUsedInFwJump);
                foreach (var readValue in readValues.SelectMany(t => t.AllContainedElementaryMembers).Where(t => !preWrittenValues.Contains(t)))
                {
                    yield return readValue;
                }
                preBasicBlocks.Add(basicBlock);
            }
        }

        private void CorrectVariable(IBSignatureState stateAtJump, IInterfaceValue assignedVariable, IBSignatureState stateAtLabel)
        {
            var bsigFrom = CodedProtectionValueFactory.CreateBSignatureValue(new IBSignature[] {stateAtJump.GetCurrentBSignatureOf(assignedVariable)});
            var bsigTo = CodedProtectionValueFactory.CreateBSignatureValue(new IBSignature[] {stateAtLabel.GetCurrentBSignatureOf(assignedVariable)});
            InsertCorrection(assignedVariable, bsigFrom, bsigTo);
        }

        private void InsertCorrection(IInterfaceValue assignedVariable, IBSignatureValue bsigFrom, IBSignatureValue bsigTo)
        {
            var moveMacro = GetMoveMacro(assignedVariable);
            CorrectionSection.Add(moveMacro);
            // Input and Output both get the variable, so the move reads and writes the same
            // location.
            WireInterfacePrametersWithValue(assignedVariable, moveMacro);
            if (IsForwardJump)
            {
                WireTrCheckWithB(moveMacro);
                WireDSignaturesToTempD(moveMacro);
            }
            // This runs after the forward-jump wiring. WireBSignatures skips parameters that
            // already hold a value, so values set earlier are kept.
            WireBSignatures(bsigFrom, bsigTo, moveMacro);
            WireDOffset(moveMacro);
        }

        private void WireBSignatures(IBSignatureValue bsigFrom, IBSignatureValue bsigTo, IMacroInstruction instruction)
        {
            // Each B-signature parameter that is still empty is filled as follows: None,
            // InstanceFirst and InstanceLast types get a to-be-ignored value. A parameter
            // belonging to an INPUT interface parameter gets the jump-state signature. Any other
            // parameter gets the label-state signature.
            foreach (var bSig in instruction.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.BSignature))
            {
                if (bSig.HasValue)
                {
                    continue;
                }
                if (IgnoreBSignature(bSig))
                {
                    bSig.Value = CodedProtectionValueFactory.CreateToBeIgnoredBSignatureValue(0);
                    continue;
                }

                if (bSig.InterfaceParameter.Section == InterfaceSection.INPUT)
                {
                    bSig.Value = bsigFrom;
                    continue;
                }
                bSig.Value = bsigTo;
            }
        }

        private bool IgnoreBSignature(IBSignatureParameter parameter)
        {
            return parameter.BSignatureType == BSignatureType.None ||
                   parameter.BSignatureType == BSignatureType.InstanceFirst ||
                   parameter.BSignatureType == BSignatureType.InstanceLast;
        }

        private void WireInterfacePrametersWithValue(IInterfaceValue assignedVariable, IMacroInstruction instruction)
        {
            instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = assignedVariable;
            instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = assignedVariable;
        }

        private IMacroInstruction GetMoveMacro(IInterfaceValue assignedVariable)
        {
            // Forward jumps select StdMove with the Forward selector, and backward jumps select
            // BCorrMove with the Backward selector. The variable's operand type is passed as both
            // source and target type, so the move is chosen per data type.
            MacroLookupIds lookupId = IsForwardJump ? MacroLookupIds.StdMove : MacroLookupIds.BCorrMove;
            MacroSelectorIds sectionIndex = IsForwardJump ? MacroSelectorIds.Forward : MacroSelectorIds.Backward;

            TypeClass type = assignedVariable.CompileIntefaceMember.TypeData.OperandType;
            var moveMacroId = InstructionFactory.GetMacroById(CorrectionSection.CodedTree.MacroTargetInformation, lookupId, sectionIndex, type, type);
            return InstructionFactory.CreateMacroInstruction(CorrectionSection, moveMacroId, FGateType.FGT_None);
        }
    }
}
