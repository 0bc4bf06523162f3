/*
 * Factory backed by a service container that wraps an IInstructionFactory and attaches a basic
 * block to every macro instruction and instruction section it creates. The constructor resolves
 * IInstructionFactory, which RegisterServices maps to InstructionFactory, so resolution depends on
 * that registration having happened before the constructor body runs. The macro lookup methods
 * forward their arguments unchanged to the resolved factory.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using InstructionType = Siemens.Welrator.Safety.Interface.Trees.Coded.InstructionType;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class ProtectionInstructionFactory : AbstractFactory, IProtectionInstructionFactory
    {
        private readonly IInstructionFactory m_InstructionFactory;

        public ProtectionInstructionFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            // Resolved once and reused by every method of this instance.
            m_InstructionFactory = Resolve<IInstructionFactory>();
        }

        #region IInstructionFactory implementation

        protected override void RegisterServices()
        {
            Register<IInstructionFactory, InstructionFactory>();
        }

        public IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock,
                                                        IBasicBlock basicBlock, FGateType fGateType)
        {
            // Rejected up front because the block is attached only after the instruction has been
            // created.
            if (basicBlock == null)
            {
                throw new ArgumentNullException(nameof(basicBlock));
            }

            // Gate type REQG, instruction type Call and the final false are fixed, so only parent,
            // code block and fGateType vary per call.
            IMacroInstruction element = m_InstructionFactory.CreateMacroInstruction(parent, codeBlock, GateType.REQG, fGateType, InstructionType.Call, false);
            element.SetBasicBlock(basicBlock);
            return element;
        }

        public IMacroInstruction CreateMacroInstruction(IInstructionSection sectionParent, IFCompilerIntrinsicInstruction codeBlock, FGateType fGateType = FGateType.Undefined)
        {
            // Uses the section both as the parent and as the source of the basic block. A null
            // sectionParent fails at GetBasicBlock before the null check of the other overload is
            // reached.
            return CreateMacroInstruction(sectionParent, codeBlock, sectionParent.GetBasicBlock<IBasicBlock>(), fGateType);
        }

        public IInstructionSection CreateInstructionSection(IInstructionCollection parent,
                                                            TreeSectionDefinition treeSectionDefinition,
                                                            IBasicBlock basicBlock)
        {
            // Both arguments are checked before anything is created, so a failed check leaves no
            // section without a basic block.
            if (treeSectionDefinition == null)
            {
                throw new ArgumentNullException(nameof(treeSectionDefinition));
            }
            if (basicBlock == null)
            {
                throw new ArgumentNullException(nameof(basicBlock));
            }

            IInstructionSection sectionElement = m_InstructionFactory.CreateInstructionSection(parent, treeSectionDefinition);
            sectionElement.SetBasicBlock(basicBlock);
            return sectionElement;
        }

        #endregion

        #region IMacroMachine implementation

        /// <summary>
        /// This overload differs from the one below only by selectorId, which is forwarded as
        /// given.
        /// </summary>
        public IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId,
                                                           MacroSelectorIds selectorId, TypeClass source,
                                                           TypeClass destination)
        {
            return m_InstructionFactory.GetMacroById(targetInformation, lookupId, selectorId, source, destination);
        }

        /// <summary>
        /// Despite the name, this forwards to GetGateMacro, selecting by gate type rather than by
        /// lookup id.
        /// </summary>
        public IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroTargetInformation targetInformation, FGateType fGateType,
                                                       TypeClass source, TypeClass destination)
        {
            return m_InstructionFactory.GetGateMacro(targetInformation, fGateType, source, destination);
        }

        public IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId,
                                                           TypeClass source, TypeClass destination)
        {
            return m_InstructionFactory.GetMacroById(targetInformation, lookupId, source, destination);
        }

        #endregion
    }
}
