using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Tracing;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// D correction for single Call or Jump
    /// </summary>
    internal class DCorrLoopEndCorrection : LoopEndCorrectionBase
    {

        #region fields
        /// <summary>
        /// Every wiring is applied to each D correction macro in order, so their order sets the
        /// order of the wiring steps.
        /// </summary>
        private readonly IEnumerable<IJumpCorrectionWiring> m_Wirings;
        #endregion

        #region protected
        protected override void Correct()
        {
            // One D correction macro is emitted per called instance; when nothing is called, no
            // macro is added.
            foreach (IBlockEvtalinble b in GetCalledInstances())
            {
                AddDTempToDCorrOfCalledInstance(b);
            }
        }
        #endregion
        #region constructors
        /// <summary>
        /// Inits the loop end D correction
        /// </summary>
        /// <param name="factories">Factory collection</param>
        /// <param name="wirings">wirings expected for jump correction</param>
        public DCorrLoopEndCorrection(LoopEndFactories factories, IEnumerable<IJumpCorrectionWiring> wirings) : base(factories)
        {
            // Checked here because the wirings are only enumerated later, inside Correct, where a
            // null value would fail far from its source.
            if (wirings == null)
            {
                throw new ArgumentNullException("wirings");
            }

            m_Wirings = wirings;
        }
        #endregion
        #region private
        /// <summary>
        /// Adds Dcorrection to last Loop-instruction at end of loop
        /// </summary>
        /// <param name="evtalinble">instance, function or call accessed in called code from F-application</param>
        private void AddDTempToDCorrOfCalledInstance(IBlockEvtalinble evtalinble)
        {
            // The macro is looked up from the called block's own coded tree, not from the loop end
            // section's tree.
            IMacroInstruction macro = GetDCorrMacro(evtalinble.CodeBlock.CodedTree);
            foreach (IJumpCorrectionWiring wiring in m_Wirings)
            {
                // Wiring happens before the macro is added to the section, so the section only
                // ever holds fully wired macros.
                wiring.Wire(macro, evtalinble, JumpMacro);
            }
            LoopEndSection.Add(macro);
        }

        /// <summary>
        /// Creates a DCorr macro, that consists out of instances from FLibrary
        /// </summary>
        /// <param name="codedTree">The called instruction</param>
        /// <returns>A macro for the D creation</returns>
        private IMacroInstruction GetDCorrMacro(ICodedTree codedTree)
        {
            // This lookup uses no operand types, unlike the D increment and D init lookups, which
            // pass the block's D signature type.
            IFCompilerIntrinsicInstruction instruction = InstructionFactory.GetMacroById(codedTree.MacroTargetInformation, MacroLookupIds.DCorr, TypeClass.NONE, TypeClass.NONE);

            return InstructionFactory.CreateMacroInstruction(LoopEndSection, instruction, FGateType.BitLogic);
        }
        #endregion
    }
}
