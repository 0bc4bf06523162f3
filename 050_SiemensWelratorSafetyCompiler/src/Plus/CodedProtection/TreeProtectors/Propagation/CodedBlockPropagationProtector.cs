/*
 * Adds propagation code to one instruction block of a coded tree, in a fixed order.
 * ProtectInitialBlock first runs the scan protector, which records bypass propagations. It then
 * builds a new propagation section holding an init macro, lets the block inserters work at the
 * start and visits the whole block. During that visit the Accept overrides hand each macro's
 * propagations and each section to the injected inserters, and all of them share the one m_Data
 * object. Afterwards an expectation macro closes the section, the block inserters work at the end,
 * and the section is placed into the tree and visited itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.CodedProtection.TreeProtectors;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.Propagation;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class CodedBlockPropagationProtector : TreeProtectorRecursiveVisitorBase<IPropagationCreatorData>
    {
        private readonly IPropagationExpectationFactory m_PropagationExpectationFactory;
        /// <summary>
        /// Shared with the inserters. ProtectInitialBlock fills Block and InitSection, and the
        /// generic-instruction Accept sets CurrentCall, so every Accept call in one pass sees the
        /// same state.
        /// </summary>
        private readonly IPropagationCreatorData m_Data;
        private readonly IBasicBlockAdministration m_BasicBlockAdministration;
        /// <summary>
        /// Runs before the main visit and records the bypass propagations that the macro Accept
        /// below does not add to PropagationState.
        /// </summary>
        private readonly ITreeProtector m_CodedBlockSimplePropagationScanProtector;

        private readonly IEnumerable<IBlockPropagationInserter> m_PropagationBlockInserters;
        private readonly IEnumerable<IInstructionSectionPopagationInserter> m_PropagationSectionInserters;
        private readonly IList<IPropagationMacroInserter> m_PropagationInserter;

        private IProtectionInstructionFactory InstructionFactory { get; }
        private IFailsafeLibraryService LibraryService { get; }
        private ICodedProtectionValueFactory ValueCreatorFactory { get; }
        private IPropagationMacros PropagationMacros { get; }

        public CodedBlockPropagationProtector(IProtectionInstructionFactory instructionFactory,
            IFailsafeLibraryService libraryService,
            ICodedProtectionValueFactory valueCreatorFactory,
            IPropagationExpectationFactory propagationExpectationFactory,
            IPropagationCreatorData data,
            IPropagationMacros propagationMacros,
            IBasicBlockAdministration basicBlockAdministration,
            ITreeProtector codedBlockSimplePropagationScanProtector,
            IEnumerable<IPropagationMacroInserter> propagationInserter,
            IEnumerable<IBlockPropagationInserter> propagationBlockInserters,
            IEnumerable<IInstructionSectionPopagationInserter> propagationSectionInserters)
        {
            if (instructionFactory == null)
            {
                throw new ArgumentNullException(nameof(instructionFactory));
            }
            if (libraryService == null)
            {
                throw new ArgumentNullException(nameof(libraryService));
            }
            if (valueCreatorFactory == null)
            {
                throw new ArgumentNullException(nameof(valueCreatorFactory));
            }
            if (propagationExpectationFactory == null)
            {
                throw new ArgumentNullException(nameof(propagationExpectationFactory));
            }
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (propagationMacros == null)
            {
                throw new ArgumentNullException(nameof(propagationMacros));
            }
            if (propagationInserter == null)
            {
                throw new ArgumentNullException(nameof(propagationInserter));
            }

            InstructionFactory = instructionFactory;
            LibraryService = libraryService;
            ValueCreatorFactory = valueCreatorFactory;
            PropagationMacros = propagationMacros;

            m_PropagationExpectationFactory = propagationExpectationFactory;
            m_Data = data;
            m_BasicBlockAdministration = basicBlockAdministration;
            m_CodedBlockSimplePropagationScanProtector = codedBlockSimplePropagationScanProtector;
            // ToList takes a snapshot of each injected sequence, so a lazy sequence is not
            // re-evaluated and later changes to the caller's collections do not alter which
            // inserters run.
            m_PropagationBlockInserters = propagationBlockInserters.ToList().AsReadOnly();
            m_PropagationSectionInserters = propagationSectionInserters.ToList().AsReadOnly();
            m_PropagationInserter = propagationInserter.ToList().AsReadOnly();
        }

        protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            // Runs first, so every BSignatureBypass propagation is already recorded as a simple
            // propagation in its basic block before this visit adds the other kinds.
            this.m_CodedBlockSimplePropagationScanProtector.Protect(instructionBlock);

            // The explicit cast throws InvalidCastException if the block is not an IFBlock.
            this.m_Data.Block = (IFBlock)instructionBlock.Block;

            // The section is created with the init basic block but is not yet part of the tree; it
            // is attached only in InjectPropagationSection.
            this.m_Data.InitSection = this.CreatePropagationSection(instructionBlock);

            // The init macro is appended first, so macros added to InitSection later follow it,
            // such as correction macros placed during the visit.
            var initInstruction = this.AddPropagationMacro(this.m_Data,
                Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds.InitPropagationMacroId,
                this.m_Data.InitSection.GetBasicBlock<IBasicBlock>());

            this.WireInit(initInstruction);

            this.PlaceBlockPropagationsAtBegin();

            // Main pass: calls the Accept overrides below for the block's nodes, with m_Data as
            // the shared data.
            instructionBlock.Visit(this, this.m_Data);

            // Added after the visit, so the section ends up as the init macro, then any correction
            // macros, then this expectation macro.
            this.AddPropagationMacro(this.m_Data,
                Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds.ExpectationPropagationMacroId,
                this.m_Data.InitSection.GetBasicBlock<IBasicBlock>());

            this.PlaceBlockPropagationsAtEnd(instructionBlock);

            // Runs last, once the section holds all its macros.
            this.InjectPropagationSection(instructionBlock, this.m_Data);
        }

        private void WireInit(Siemens.Welrator.Safety.Interface.Trees.Coded.IMacroInstruction initInstruction)
        {
            // Looks up the expectation for m_Data.Block, so it works only after
            // ProtectInitialBlock has set the block.
            var propagationExpectation  = this.m_PropagationExpectationFactory.GetPropagationExpectation(this.m_Data.Block);
            // Single throws unless exactly one parameter of the init macro matches
            // ExpectationGlobal; that parameter receives the expectation value wrapped as a
            // to-be-ignored B signature value.
            initInstruction.AllParameters
                           .Single(PropagationParameterDefinitions.ExpectationGlobal)
                           .Value = 
                this.ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(propagationExpectation.ExpectationValue);
            
        }

        protected override bool Accept(IPropagationCreatorData data, Siemens.Welrator.Safety.Interface.Trees.Coded.IMacroInstruction macro)
        {
            if (macro == null)
            {
                throw new ArgumentNullException(nameof(macro));
            }

            // If the macro has no propagations, the loop does nothing and the method still returns
            // true.
            foreach (var propagation in PropagationMacros.GetPropagationMacrosFor(macro))
            {
                // BSignatureBypass propagations are skipped here because the scan pass has already
                // recorded them with AddSimplePropagation.
                if(propagation.PropagationType != PropagationType.BSignatureBypass) 
                        macro.GetBasicBlock<IBasicBlock>().PropagationState.AddPropagation(macro, propagation);
                
                // Every inserter that wants the propagation places it, so one propagation can
                // cause several insertions. If both are injected, an External propagation is taken
                // by CorrectionPropagationInserter and also by
                // ExternalAndSimplePropagationInserter.
                this
                    .m_PropagationInserter
                    .Where(x => x.WantToPlaceMacro(propagation))
                    .ToList()
                    .ForEach(x => x.PlaceMacro(macro, propagation, data));
            }

            return true;
        }

        protected override bool Accept(IPropagationCreatorData data, IGenericInstruction generic)
        {
            try
            {
                // CurrentCall holds this instruction only while base.Accept runs for it. The
                // finally resets it to null even if that visit throws, so later nodes never see a
                // stale call.
                this.m_Data.CurrentCall = generic;
                return base.Accept(data, generic);
            }
            finally
            {
                this.m_Data.CurrentCall = null;
            }
        }

        protected override bool Accept(IPropagationCreatorData data, IInstructionSection section)
        {
            // Section inserters act on the section before the base visit goes into its contents.
            foreach (var inserter in this.m_PropagationSectionInserters.Where(t => t.WantsToPlaceInSection(section)))
            {
                inserter.Insert(section);
            }

            return base.Accept(data, section);
        }

        private IFCompilerIntrinsicInstruction GetPropagationMacroBlock(
            ICodedTree codedTree, MacroLookupIds lookupId)
        {
            // Both type classes are ANY, so only the target information and the id select the
            // macro.
            return this.InstructionFactory.GetMacroById(
                codedTree.MacroTargetInformation, lookupId, TypeClass.ANY, TypeClass.ANY);
        }

        private IInstructionSection CreatePropagationSection(IInstructionBlock instructionBlock)
        {
            
            return InstructionFactory.CreateInstructionSection(instructionBlock,
                TreeSectionNames.Propagation,
                m_BasicBlockAdministration.GetInitBasicBlock(instructionBlock));
        }

        private void InjectPropagationSection(
            IInstructionBlock instructionBlock, IPropagationCreatorData data)
        {
            // First throws InvalidOperationException if the block has no DCast section.
            var dcast = instructionBlock.OfType<IInstructionSection>().First(t => t.TreeSectionDefinition == TreeSectionNames.DCastSection);
            dcast.Parent.Insert(InsertionPosition.After, dcast, data.InitSection);
            // The section was not in the tree during the main visit, so it is visited here to let
            // the section inserters and the base visitor handle it.
            this.Accept(data, data.InitSection);
        }

        private IMacroInstruction AddPropagationMacro(IPropagationCreatorData data, MacroLookupIds lookupId,IBasicBlock basicBlock)
        {
            
            // The macro is looked up through the coded tree of InitSection, so InitSection must be
            // set before any call.
            var propagationMacroBlock = GetPropagationMacroBlock( data.InitSection.CodedTree, lookupId);
            var initMacroInstruction = this.InstructionFactory.CreateMacroInstruction(data.InitSection,
                propagationMacroBlock, basicBlock);
            // Appended at the end of the section, so the order of calls fixes the order of the
            // macros.
            data.InitSection.Add(initMacroInstruction);
            return initMacroInstruction;
        }

        /// <summary>
        /// Each block inserter is called in injection order, after the expectation macro has been
        /// added.
        /// </summary>
        private void PlaceBlockPropagationsAtEnd(IInstructionBlock instructionBlock)
        {
            foreach (var i in this.m_PropagationBlockInserters)
            {
                i.InsertBlockPropagationAtEnd(this.m_Data, instructionBlock);
            }
        }

        /// <summary>
        /// Each block inserter is called in injection order, after the init macro is wired and
        /// before the main visit.
        /// </summary>
        private void PlaceBlockPropagationsAtBegin()
        {
            foreach (var i in this.m_PropagationBlockInserters)
            {
                i.InsertBlockPropagationAtBegin(this.m_Data);
            }
        }
    }
}
