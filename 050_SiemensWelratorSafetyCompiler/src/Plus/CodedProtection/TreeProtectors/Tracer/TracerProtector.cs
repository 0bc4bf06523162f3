/*
 * Fills in the tracer constant and tracer expectation parameters of jump, return and label macro
 * instructions in an F code block. The block is visited once, and Accept sorts each macro
 * instruction with the jump/label detector. For a jump or return, it finds the matching label and
 * the correction section named after that label in the same block. It then gathers the condition B
 * signature and five tracer values into a fresh tracer description and writes the derived values
 * into both the jump and the section's last macro. For a label, only two tracer values are
 * gathered. One tracer calculation, made in the constructor, serves every description.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Tracer
{
    /// <summary>
    /// Protects tracer checks etc. in F code blocks.
    /// </summary>
    internal class TracerProtector : TreeProtectorRecursiveVisitorBase<object>
    {
        #region fields

        /// <summary>
        /// The coded protection value factory
        /// </summary>
        private readonly ICodedProtectionValueFactory m_CodedProtectionValueFactory;

        /// <summary>
        /// The tracer calculation factory
        /// </summary>
        private readonly ITracerCalculationFactory m_TracerCalculationFactory;

        /// <summary>
        /// The identifier mapping factory
        /// </summary>
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        /// <summary>
        /// The jump label macro detector
        /// </summary>
        private readonly IJumpLabelMacroDetector m_JumpLabelMacroDetector;

        /// <summary>
        /// The tracer calculation
        /// </summary>
        private readonly ITracerCalculation m_TracerCalculation;

        #endregion fields

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TracerProtector"/> class.
        /// </summary>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="tracerCalculationFactory">The tracer calculation factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <param name="jumpLabelMacroDetector">The jump label macro detector.</param>
        /// <exception cref="System.ArgumentNullException">
        /// codedProtectionValueFactory
        /// or
        /// tracerCalculationFactory
        /// or
        /// identifierMappingFactory
        /// or
        /// jumpLabelMacroDetector
        /// </exception>
        public TracerProtector(ICodedProtectionValueFactory codedProtectionValueFactory,
                               ITracerCalculationFactory tracerCalculationFactory,
                               IIdentifierMappingFactory identifierMappingFactory,
                               IJumpLabelMacroDetector jumpLabelMacroDetector)
        {
            // All four dependencies are required, and the tracer calculation factory is used right
            // away at the end of the constructor.
            if (codedProtectionValueFactory == null)
                throw new ArgumentNullException("codedProtectionValueFactory");
            if (tracerCalculationFactory == null)
                throw new ArgumentNullException("tracerCalculationFactory");
            if (identifierMappingFactory == null)
                throw new ArgumentNullException("identifierMappingFactory");
            if (jumpLabelMacroDetector == null)
                throw new ArgumentNullException("jumpLabelMacroDetector");


            m_CodedProtectionValueFactory = codedProtectionValueFactory;
            m_TracerCalculationFactory = tracerCalculationFactory;
            m_IdentifierMappingFactory = identifierMappingFactory;
            m_JumpLabelMacroDetector = jumpLabelMacroDetector;
            // This single tracer calculation is reused for every constant this instance computes,
            // across all jumps and labels it visits.
            m_TracerCalculation = m_TracerCalculationFactory.CreateTracerCalculation();
        }

        #endregion ctor

        #region TreeProtectorRecursiveVisitorBase<object>

        /// <summary>
        /// Protects the initial block.
        /// </summary>
        /// <param name="instructionBlock">The instruction block.</param>
        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
                throw new ArgumentNullException("instructionBlock");

            // The walk starts with null as visitor data; Accept never reads its data argument, so
            // no per-block state is carried along.
            instructionBlock.Visit(this, null);
        }

        protected override bool Accept(object data, IMacroInstruction macroInstruction)
        {
            if (macroInstruction == null)
                throw new ArgumentNullException("macroInstruction");

            // Only Macro-type instructions are examined, and a macro that is neither a jump/return
            // nor a label is left untouched.
            if (macroInstruction.Type == InstructionType.Macro)
            {
                // Jump/return is tested before label, so a macro the detector reports as both is
                // handled as a jump.
                if (m_JumpLabelMacroDetector.IsJumpOrReturn(macroInstruction))
                {
                    // The detector's verdict is the only check before the cast, so any macro it
                    // reports as a jump, return or label must implement
                    // ITracerCheckMacroInstruction, or the cast throws.
                    ProtectJump((ITracerCheckMacroInstruction) macroInstruction);
                }
                else if (m_JumpLabelMacroDetector.IsLabel(macroInstruction))
                {
                    ProtectLabel((ITracerCheckMacroInstruction) macroInstruction);
                }
            }

            // True is returned for every instruction, whether or not it was handled.
            return true;
        }

        private void ProtectJump(ITracerCheckMacroInstruction jumpMacroInstruction)
        {
            // The jump's Label interface parameter must occur exactly once, or Single throws, and
            // its value must be an ILabelValue; that label drives both lookups below.
            var labelValue = (ILabelValue) jumpMacroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Label).Value;
            // Target label and correction section are both looked up in the jump's own parent
            // block, so the jump is protected only against a label and a section within that
            // block.
            var jumpTarget = ResolveTargetLabel(jumpMacroInstruction, labelValue);
            var jumpCorrectionSection = ResolveCorrectionSection(jumpMacroInstruction, labelValue);

            CalculateJumpConstants(jumpMacroInstruction, jumpCorrectionSection, jumpTarget);
        }

        /// <summary>
        /// Calculates the tracer check constants.
        /// </summary>
        /// <param name="jumpMacroInstruction">The tracer check SFB.</param>
        /// <param name="jumpCorrectionSection">The tracer correction section</param>
        /// <param name="jumpPlainTarget">The corresponding label in the ancestor.</param>
        private void CalculateJumpConstants(ITracerCheckMacroInstruction jumpMacroInstruction,
                                            IInstructionSection jumpCorrectionSection,
                                            ITracerCheckMacroInstruction jumpPlainTarget)
        {
            // A fresh description per jump keeps the expectations of different jumps apart; it is
            // filled completely before either wiring call reads it.
            var tracerDescription = m_TracerCalculationFactory.CreateTracerDescription();

            AddJumpTracerExpectations(jumpMacroInstruction, jumpCorrectionSection, jumpPlainTarget, tracerDescription);

            WireParameters(jumpMacroInstruction, tracerDescription);
            // The correction section's last macro instruction gets the same description as the
            // jump, so both receive values computed from identical inputs; a section with no macro
            // instruction makes Last throw.
            WireParameters(jumpCorrectionSection.Instructions.OfType<IMacroInstruction>().Last(), tracerDescription);
        }

        private void AddJumpTracerExpectations(ITracerCheckMacroInstruction jumpMacroInstruction,
                                               IInstructionSection jumpCorrection,
                                               ITracerCheckMacroInstruction jumpPlainTarget,
                                               ITracerDescription tracerDescription)
        {
            var jumpInstructionBasicBlock = jumpMacroInstruction.GetBasicBlock<IBasicBlock>();
            var jumpCorrectionSectionBasicBlock = jumpCorrection.GetBasicBlock<IBasicBlock>();
            var jumpPlainTargetBasicBlock = jumpPlainTarget.GetBasicBlock<IBasicBlock>();

            // The jump's owning block must be an IFBlock; each tracer ID below is mapped to a B
            // signature under that block.
            var jumpMacroInstructionBlock = (IFBlock) jumpMacroInstruction.ParentInstructionBlock.Block;

            // The condition B signature comes from the jump's B signature parameter, which must
            // hold exactly one signature, or Single throws.
            tracerDescription.AddVkeBSignature(GetConditionBSignature(jumpMacroInstruction));

            // Five expectations come from four basic blocks. With the jump in basic block J, J
            // supplies IfBCondition (its virtual tracer ID) and IfBAkt (its tracer ID), J.Follower
            // supplies IfBElse, the correction section's block supplies IfBThen, and the target
            // label's block supplies IfBFi.
            AddTracerValue(tracerDescription, jumpInstructionBasicBlock, jumpMacroInstructionBlock, TracerExpectationType.IfBCondition);
            AddTracerValue(tracerDescription, jumpInstructionBasicBlock, jumpMacroInstructionBlock, TracerExpectationType.IfBAkt);
            AddTracerValue(tracerDescription, jumpInstructionBasicBlock.Follower, jumpMacroInstructionBlock, TracerExpectationType.IfBElse);
            AddTracerValue(tracerDescription, jumpCorrectionSectionBasicBlock, jumpMacroInstructionBlock, TracerExpectationType.IfBThen);
            AddTracerValue(tracerDescription, jumpPlainTargetBasicBlock, jumpMacroInstructionBlock, TracerExpectationType.IfBFi);
        }

        private void AddTracerValue(ITracerDescription tracerDescription, IBasicBlock basicBlock, IFBlock codedBlock, TracerExpectationType tracerExpectationType)
        {
            // Only IfBCondition reads the virtual tracer ID; every other expectation type reads
            // the basic block's regular tracer ID.
            var tracerId = tracerExpectationType == TracerExpectationType.IfBCondition ? basicBlock.TracerState.VirtualTracerId : basicBlock.TracerState.TracerId;
            tracerDescription.AddTracerValue(tracerExpectationType, tracerId, GetTracerBSignature(codedBlock, tracerId));
        }

        private IBSignature GetConditionBSignature(ITracerCheckMacroInstruction jumpMacroInstruction)
        {
            return jumpMacroInstruction.BSignatureParameter.Value.BSignatures.Single();
        }

        /// <summary>
        /// Resolves the correction section for the specific jump label
        /// </summary>
        private IInstructionSection ResolveCorrectionSection(ITracerCheckMacroInstruction macroInstruction, ILabelValue targetLabel)
        {
            // Exactly one section among the parent block's instructions must carry the jump
            // section definition built from the label; none or several make Single throw.
            return macroInstruction.ParentInstructionBlock.Instructions.OfType<IInstructionSection>().Single(x => x.TreeSectionDefinition.Equals(TreeSectionNames.Jump(targetLabel.Label)));
        }

        /// <summary>
        /// Resolves the target label of the jump
        /// </summary>
        private ITracerCheckMacroInstruction ResolveTargetLabel(ITracerCheckMacroInstruction macroInstruction, ILabelValue targetLabel)
        {
            // The parent block itself is enumerated here, not its Instructions list; the label
            // must be a Macro with gate type Label whose interface parameters match the jump's
            // label, and it must be unique.
            return macroInstruction.ParentInstructionBlock.OfType<ITracerCheckMacroInstruction>()
                                   .Single(x => x.Type == InstructionType.Macro
                                                && x.AdditionalGateType == FGateType.Label
                                                && x.InterfaceParameters.Any(InterfaceParameterDefinitions.ByLabel(targetLabel)));
        }

        private void ProtectLabel(ITracerCheckMacroInstruction macroInstruction)
        {
            var tracerDescription = m_TracerCalculationFactory.CreateTracerDescription();
            var basicBlock = macroInstruction.GetBasicBlock<IBasicBlock>();
            var predecessorBasicBlock = basicBlock.Ancestor;
            // The label's ancestor basic block supplies IfBElse and the label's own block supplies
            // IfBFi; unlike a jump, no condition B signature is added.
            AddLabelTracerExpectations(macroInstruction, tracerDescription, predecessorBasicBlock, basicBlock);

            // Only the label macro itself is wired, since no correction section is involved for a
            // label.
            WireParameters(macroInstruction, tracerDescription);
        }

        /// <summary>
        /// Wires the parameters.
        /// </summary>
        /// <param name="macroInstruction">The macro instruction.</param>
        /// <param name="tracerDescription">The tracer description.</param>
        private void WireParameters(IMacroInstruction macroInstruction, ITracerDescription tracerDescription)
        {
            // Constants are computed by the shared tracer calculation from the whole description,
            // while expectations are read per expectation type straight from the description.
            WireTracerConstant(macroInstruction, tracerDescription);
            WireTracerExpectations(macroInstruction, tracerDescription);
        }

        /// <summary>
        /// Wires the tracer constant values
        /// </summary>
        private void WireTracerConstant(IMacroInstruction macroInstruction, ITracerDescription tracerDescription)
        {
            // Every tracer constant parameter among the macro's parameters is overwritten; a macro
            // without such parameters is left unchanged.
            foreach (var codeProtectionParameter in macroInstruction.AllParameters.OfType<ITracerConstantParameter>())
            {
                codeProtectionParameter.Value = m_CodedProtectionValueFactory.CreateTracerValue(m_TracerCalculation.CalculateConstant(codeProtectionParameter.ConstantType, tracerDescription));
            }
        }

        /// <summary>
        /// Wires the tracer expectations
        /// </summary>
        private void WireTracerExpectations(IMacroInstruction macroInstruction, ITracerDescription tracerDescription)
        {
            foreach (var codeProtectionParameter in macroInstruction.AllParameters.OfType<ITracerExpectationParameter>())
            {
                // Each expectation parameter receives the coded value recorded for its own
                // expectation type; for a label, only IfBElse and IfBFi were ever added to the
                // description.
                codeProtectionParameter.Value = m_CodedProtectionValueFactory.CreateTracerValue(tracerDescription.GetCodedTracerValue(codeProtectionParameter.TracerExpectationType));
            }
        }

        private void AddLabelTracerExpectations(ITracerCheckMacroInstruction macroInstruction, ITracerDescription tracerDescription, IBasicBlock basicBlockAncestor, IBasicBlock basicBlockLabel)
        {
            var macroInstructionBlock = (IFBlock) macroInstruction.ParentInstructionBlock.Block;

            AddTracerValue(tracerDescription, basicBlockAncestor, macroInstructionBlock, TracerExpectationType.IfBElse);
            AddTracerValue(tracerDescription, basicBlockLabel, macroInstructionBlock, TracerExpectationType.IfBFi);
        }

        private IBSignature GetTracerBSignature(IFBlock codedBlock, long tracerId)
        {
            // The B signature for a tracer ID is obtained through an identifier mapping built from
            // the owning F block and that ID, so the same ID maps per block.
            return m_IdentifierMappingFactory.CreateBSignatureMapping(codedBlock, tracerId).GetOrCreateBSignature();
        }

        #endregion TreeProtectorRecursiveVisitorBase<object>
    }
}
