/*
 * Serves as the shared template for loop-end corrections. The public Correct(LoopEndData) copies
 * the loop-end section, the backward jump, its single linked label, the block and that block's
 * FCpu into protected members, then calls the abstract Correct that each subclass implements.
 * Subclasses read only these members, so their work relies on that call order. The state is
 * replaced on every call, which lets one instance serve several loops one after the other.
 * JumpMacro, LabelMacro and IsForwardJump feed the CorrectionElementBase base with the backward
 * jump and its label.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.InstructionsAndTypes;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Tracing;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// Common base class for loop end corrections
    /// </summary>
    internal abstract class LoopEndCorrectionBase : CorrectionElementBase<LoopEndFactories>, ILoopEndCorrectionElement
    {
        #region properties

        /// <summary>
        /// The section to add t loop end correction instructions
        /// </summary>
        protected IInstructionSection LoopEndSection
        {
            // Only Correct(LoopEndData) assigns this, so subclasses see the section of the loop
            // currently being processed.
            get;
            private set;
        }

        /// <summary>
        /// The &apos;F&apos;-block currently processed
        /// </summary>
        protected ICodedProtectionBlockExtension Block
        {
            // Assigned from LoopEndData.Block on every Correct(LoopEndData) call; before the first
            // call it is null.
            get;
            private set;
        }

        /// <summary>
        /// The f cpu where the correction is made
        /// </summary>
        protected IFCpu FCpu
        {
            // Taken from Block.Block.FCpu, so it always belongs to the block set in the same call.
            get;
            private set;
        }
        #endregion

        #region ILoopEndCorrectionElement
        public void Correct(LoopEndData data)
        {
            // A null data argument throws ArgumentNullException before any member changes, so a
            // failed call leaves the previous loop's state intact.
            if (data== null)
            {
                throw new ArgumentNullException("data");
            }
            LoopEndSection = data.LoopEndSection;
            m_JumpMacro = data.JumpBackwardMacro;
            // Single throws unless the backward jump links exactly one target. A jump with zero or
            // with two labels stops the correction before the subclass step runs.
            m_LabelMacro = m_JumpMacro.LinkedTargets.Single();
            Block = data.Block;
            FCpu = Block.Block.FCpu;
            // The subclass step runs only after every protected property and both macro fields
            // hold the current loop's data.
            Correct();
        }
        #endregion

        #region protected
    /// <summary>
    /// The correction actual code
    /// </summary>
        protected abstract void Correct();

        /// <summary>
        /// Wires Dcorr to TempD
        /// </summary>
        /// <param name="dcorrection">dcorrection to be wired</param>
        protected void WireDcorrToTempD(IMacroInstruction dcorrection)
        {
            ((IInstructionParameter) dcorrection.AllParameters.OfType<IDSignatureParameter>(DSignatureParameterDefinitions.DCorr).Single()).Value = CodedProtectionValueFactory.CreateDSignature(Block.TempDVariables[ProtectionConstants.BlockDSignatureType]);
        }
        #endregion

        #region CorrectionBase
        /// <summary>
        /// Loop-end corrections always deal with the backward jump that closes a loop, so this is
        /// fixed to false.
        /// </summary>
        protected override bool IsForwardJump
        {
            get { return false; }
        }

        /// <summary>
        /// Returns null until Correct(LoopEndData) has run at least once.
        /// </summary>
        protected override ITracerCheckMacroInstruction JumpMacro
        {
            get { return m_JumpMacro; }
        }

        protected override ITracerCheckMacroInstruction LabelMacro
        {
            get { return m_LabelMacro; }
        }


        #endregion
        #region fields
        /// <summary>
        /// Both macro fields are written only in Correct(LoopEndData) and are read through the
        /// JumpMacro and LabelMacro overrides.
        /// </summary>
        private ITracerCheckMacroInstruction m_JumpMacro;
        private ITracerCheckMacroInstruction m_LabelMacro;
        #endregion

        #region constructors

        /// <summary>
        /// Inits the factories
        /// </summary>       
        protected LoopEndCorrectionBase(LoopEndFactories factories):base(factories)
        {
            // The base constructor has already received the factories by the time this check runs.
            if (factories == null)
            {
                throw new ArgumentNullException("factories");
            }
        }
        #endregion
    }
}
