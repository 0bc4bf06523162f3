/*
 * Common base for jump-label correction elements. The public Correct(data) stores the correction
 * data and then runs the subclass's Correct. All jump, label, state and section properties read
 * from that stored data. Helpers build macros from the correction section's coded tree and wire D
 * offsets, tracer checks and B signatures onto them. An instance can be reused, since each call
 * replaces the stored data.
 */
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal abstract class JumpLabelCorrectionElementBase : CorrectionElementBase<JumpLabelCorrectionElementFactories>, IJumpLabelCorrectionElement
    {
        /// <summary>
        /// Set only by Correct(data); JumpMacro, LabelMacro, Data, CorrectionSection and
        /// IsForwardJump read through it, so they are meaningful only from that call on.
        /// </summary>
        private CorrectionElementData m_Data;

        protected abstract void Correct();

        protected JumpLabelCorrectionElementBase(JumpLabelCorrectionElementFactories correctionElementFactories) : base(correctionElementFactories)
        {
            // Both value creators are made once per element and reused for every macro it wires.
            TracerCheckValueCreator = ValueCreatorFactory.CreateTracerCheckValueCreator();
            TempDVariableCreator = ValueCreatorFactory.CreateTempDValueCreator();
        }

        protected IValueCreator TracerCheckValueCreator { get; }

        protected sealed override bool IsForwardJump => JumpMacro.Direction == JumpLabelDirection.Forward;

        protected sealed override ITracerCheckMacroInstruction JumpMacro => m_Data.Jump;

        protected sealed override ITracerCheckMacroInstruction LabelMacro => m_Data.Label;

        private IValueCreator TempDVariableCreator { get; }

        protected IJumpLabelState Data => m_Data.Data;

        protected IInstructionSection CorrectionSection => m_Data.CorrectionSection;

        public void Correct(CorrectionElementData data)
        {
            // Storing the data must come first, since the subclass Correct reads every property
            // through m_Data.
            m_Data = data;
            Correct();
        }

        protected IMacroInstruction GetMacroBlock(MacroLookupIds lookupId, IInstructionCollection parent, IBasicBlock basicBlock)
        {
            // The macro definition is always resolved against CorrectionSection's coded tree, even
            // when parent is a different collection.
            var macroBlock = InstructionFactory.GetMacroById(CorrectionSection.CodedTree.MacroTargetInformation, lookupId, TypeClass.Invalid, TypeClass.Invalid);
            var macroInstruction = InstructionFactory.CreateMacroInstruction(parent, macroBlock, basicBlock, FGateType.MARKERONLY);

            parent.Add(macroInstruction);

            return macroInstruction;
        }

        protected void WireDOffset(IMacroInstruction end)
        {
            var dOffsetParameter = end.AllParameters.Single(DSignatureParameterDefinitions.DOffset);

            // Forward jumps get a D offset of 0; backward jumps get the jump's correction value,
            // created with the parameter's operand type.
            dOffsetParameter.Value = IsForwardJump ? CodedProtectionValueFactory.CreateDSignature(0) : CodedProtectionValueFactory.CreateDSignature(JumpMacro.Correction.Value, dOffsetParameter.DataType.OperandType);
        }

        protected void WireDSignaturesToTempD(IMacroInstruction macro)
        {
            TempDVariableCreator.CreateValues(macro);
        }

        protected IBSignatureValue GetTrCheckBSignatureValueForCorrectionBlock()
        {
            return CodedProtectionValueFactory.CreateBSignatureValue(JumpMacro.Correction.Value.BSignatures);
        }

        protected void WireTrCheckWithB(IMacroInstruction instruction)
        {
            TracerCheckValueCreator.CreateValues(instruction);

            TryWireBSignaturesForTrCheck(instruction);
        }

        private void TryWireBSignaturesForTrCheck(IMacroInstruction instruction)
        {
            // Single throws unless exactly one interface-tracer parameter exists, so
            // WireTrCheckWithB fits only macros that have exactly one.
            instruction.AllParameters.Single(BSignatureParameterDefinitions.InterfaceTracer).Value = GetTrCheckBSignatureValueForCorrectionBlock();
        }
    }
}
