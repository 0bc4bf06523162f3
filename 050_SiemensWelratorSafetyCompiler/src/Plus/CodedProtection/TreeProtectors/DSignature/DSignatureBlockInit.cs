/*
 * Inserts one D-signature initialisation macro into a block's DCast section. InsertInit first
 * resolves per-block state: the block's coded protection extension and its DCast section. It then
 * looks up the init macro for the block's D-signature operand type, wraps it in a macro
 * instruction and appends it to that section. Finally the injected value creator fills in the
 * instruction's values.
 */
#region

using System;
using System.Linq;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.Extensions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Configuration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Configuration.CompilerOutputProtocol;
using Siemens.Welrator.Safety.Interface.Configuration.FcBlockProtocol;
using Siemens.Welrator.Safety.Interface.Core.Messages;
using Siemens.Welrator.Safety.Interface.CrossReference;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.PLCProgram;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature
{
    internal class DSignatureBlockInit : IDSignatureBlockInit
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly IValueCreator m_DStaticAndTempValueCreator;

        /// <summary>
        /// Per-call state that InitInstance overwrites on every InsertInit, so it always refers to
        /// the most recently processed block.
        /// </summary>
        private ICodedProtectionBlockExtension m_Block;
        private IInstructionSection m_DCastSection;

		public DSignatureBlockInit(
			ISupplementCachingFailsafeObjectFactory failsafeObjectFactory, 
			IProtectionInstructionFactory instructionFactory, 
			IValueCreator dStaticAndTempValueCreator)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_InstructionFactory = instructionFactory;
            m_DStaticAndTempValueCreator = dStaticAndTempValueCreator;           
        }

        #region IDSignatureBlockInit interface members

        public void InsertInit(IInstructionBlock block)
        {
            // Must run first, because GetInitMacro reads m_Block and the next lines use
            // m_DCastSection.
            InitInstance(block);
            var macro = GetInitMacro(block.CodedTree);
			var macroInstruction = m_InstructionFactory.CreateMacroInstruction(m_DCastSection, macro);
			
			m_DCastSection.Add(macroInstruction);

            // Values are created only after the instruction has been added to the section.
            m_DStaticAndTempValueCreator.CreateValues(macroInstruction);
        }

        #endregion

        private void InitInstance(IInstructionBlock block)
        {
            // Checked here rather than in InsertInit, so a null block fails before any state is
            // touched.
            if (block == null)
                throw new ArgumentNullException("block");

            m_Block = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(block.Block);
            // First throws InvalidOperationException when the block has no section whose
            // definition equals the DCast section name.
            m_DCastSection = block.OfType<IInstructionSection>().First(t => t.TreeSectionDefinition == TreeSectionNames.DCastSection);
        }

        private IFCompilerIntrinsicInstruction GetInitMacro(ICodedTree codedTree)
        {
            // The D-signature operand type is passed as both type arguments, and the coded tree's
            // macro target information selects the variant.
            return m_InstructionFactory.GetMacroById(codedTree.MacroTargetInformation, MacroLookupIds.CORR_DINIT_MACRO, m_Block.DSignatureType.OperandType, m_Block.DSignatureType.OperandType);
        }
    }
}
