namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// The protection unit source analyzer for the single protection unit compile signature.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.CodedSourceAnalyzerBase" />
    /// <seealso cref="Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IUsedBlockWithoutCompileSignatureCalculationNeededProvider" />
    internal class CodedSourceAnalyzerCompileSignature : CodedSourceAnalyzerBase,
        IUsedBlockWithoutCompileSignatureCalculationNeededProvider
    {
        /// <summary>
        /// The plain compile signature storage.
        /// </summary>
        private readonly IFunctionalSignatureCompilerStorage m_PlainFSStorage;

        /// <summary>
        /// The used coded blocks without compile signature.
        /// </summary>
        private IEnumerable<IFCodeBlock> m_UsedBlockWithoutCompileSignatureCalculationNeeded;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodedSourceAnalyzerCompileSignature"/> class.
        /// </summary>
        /// <param name="functionalSignatureBlFactory">The functional signature business logic factory.</param>
        /// <param name="fsStorage">The functional signature storage.</param>
        /// <param name="treeCreator">The functional element tree creator.</param>
        /// <param name="instructionListBuilder">The instruction list builder.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="codedPropagationCalculator">The coded propagation calculator.</param>
        /// <param name="codedFunctionalSignatureSystemConcept">The coded functional signature system concept.</param>
        /// <param name="systemCodeStructureTreeCreator">The system block structure tree creator.</param>
        /// <param name="extensionPlugins">The functional signature extension plugins.</param>
        /// <exception cref="ArgumentNullException">
        /// functionalSignatureBlFactory
        /// or
        /// fsStorage
        /// or
        /// treeCreator
        /// or
        /// instructionListBuilder
        /// or
        /// codedTree
        /// or
        /// codedPropagationCalculator
        /// or
        /// codedFunctionalSignatureSystemConcept
        /// or
        /// systemCodeStructureTreeCreator
        /// or
        /// extensionPlugins
        /// </exception>
        public CodedSourceAnalyzerCompileSignature(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFunctionalSignatureCompilerStorage fsStorage,
            IFETreeCreator treeCreator,
            ICodedInstructionsListBuilder instructionListBuilder,
            ICodedTree codedTree,
            ICodedPropagationCalculator codedPropagationCalculator,
            IFunctionalSignatureSystemConcept codedFunctionalSignatureSystemConcept,
            ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
            IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
            : base(functionalSignatureBlFactory,
                treeCreator,
                instructionListBuilder,
                codedTree,
                codedPropagationCalculator,
                codedFunctionalSignatureSystemConcept,
                systemCodeStructureTreeCreator,
                extensionPlugins)
        {
            m_PlainFSStorage = fsStorage ?? throw new ArgumentNullException(nameof(fsStorage));
        }
        #region ICodedSourceAnalyzer

        /// <inheritdoc cref="ElementCreation.CodedSourceAnalyzerBase.AnalyzeAndTransformSource" />
        public override Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFProgramFETree AnalyzeAndTransformSource()
        {
            TreeCreator.InitializeFProgram(m_FCpu.FailsafeProgram);

            var usedBlocksWithoutCalculation = new List<IFCodeBlock>();

            foreach (var runtimegroup in m_CodedTree.RuntimeGroups)
            {
                var instructionBlocks = GetAllUsedInstructionBlocksOfRuntimeGroup(runtimegroup);

                var conventionalSystemCodeds = instructionBlocks.Where(t => !t.IsPlainCodeBlockUserKnowHowProtectedAndLocked);

                usedBlocksWithoutCalculation.AddRange(instructionBlocks
                        .Where(t => t.IsPlainCodeBlockUserKnowHowProtectedAndLocked).Select(t => (IFCodeBlock)t.Block)
                        .Where(b => !usedBlocksWithoutCalculation.Contains(b)));
                m_UsedBlockWithoutCompileSignatureCalculationNeeded = usedBlocksWithoutCalculation;

                AddRuntimeGroup(runtimegroup);

                HandleConventionalSystemCodeds(conventionalSystemCodeds);

                HandleFrameCodeds(GetAllFrameBlocks(runtimegroup, conventionalSystemCodeds), runtimegroup);
            }

            TreeCreator.Resolve();

            if (!TreeCreator.GetFProgramFETree(out global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFProgramFETree result))
            {
                throw new FunctionalSignatureCalculationException(ProgramTreeIsInconsistent);
            }

            return result;
        }
        #endregion

        #region IUsedBlockWithoutCompileSignatureEvaluationNecessityProvider
        /// <inheritdoc />
        public bool UsedBlockWithoutCompileSignatureCalculationNeededDetermined =>
            m_UsedBlockWithoutCompileSignatureCalculationNeeded != null;

        /// <inheritdoc />
        public IEnumerable<IFCodeBlock> UsedBlockWithoutCompileSignatureCalculationNeeded
        {
            get
            {
                if (!UsedBlockWithoutCompileSignatureCalculationNeededDetermined)
                {
                    throw new InvalidDataException(
                        $"The classification of the blocks has not been conducted. Please call {nameof(AnalyzeAndTransformSource)}() before and use property {nameof(UsedBlockWithoutCompileSignatureCalculationNeededDetermined)} to " +
                        $"request the current state.");
                }

                return m_UsedBlockWithoutCompileSignatureCalculationNeeded;
            }
        }
        #endregion
        #region source tree processing
        /// <inheritdoc />
        protected override void AddCodeBlock(IFBlockExtension sourceBlock,
            IInstructionBlock instructionBlock,
            IFRuntimegroup fRuntimegroup,
            out Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ICodeBlockFunctionalElement addedFunctionalElement)
        {
            addedFunctionalElement =
                TreeCreator.AddCodeBlock(sourceBlock, m_InstructionListBuilder.BuildInstructions(instructionBlock));
        }

        /// <summary>
        /// Handles the frame codeds.
        /// </summary>
        /// <param name="blocks">The blocks.</param>
        /// <param name="fRuntimegroup">The f runtimegroup.</param>
        private void HandleFrameCodeds(IEnumerable<IInstructionBlock> blocks, IFRuntimegroup fRuntimegroup)
        {
            foreach (IInstructionBlock instructionBlock in blocks)
            {
                IFCodeBlock block = instructionBlock.Block as IFCodeBlock;

                if (block == null)
                {
                    throw new InvalidOperationException($"Detected block {instructionBlock.Name} in Instructionblocks that is not a codeblock");
                }

                AddCodeBlock(block.FBlockExtension, instructionBlock, fRuntimegroup, out var blockFunctionalElement);

                StorePlainFSReference(block, blockFunctionalElement); // used in the compiler service

                AddCodeBlockWithoutInnerStructure(block);
            }
        }
        #endregion
        #region handle blocks
        /// <summary>
        /// Handles the conventional system codeds.
        /// </summary>
        /// <param name="blocks">The blocks.</param>
        private void HandleConventionalSystemCodeds(IEnumerable<IInstructionBlock> blocks)
        {// ignores IFSystemBlocks
            IEnumerable<IFBlock> systemBlocks = blocks.Select(t => t.Block).OfType<IFBlock>();

            foreach (var conventionalSystemCode in systemBlocks.Where(IsConventionalSystemCoded))
            {
                AddCodeBlockWithoutInnerStructure(conventionalSystemCode as IFCodeBlock);
            }
        }

        /// <summary>
        /// Determines whether the specified block is an conventional system coded.
        /// </summary>
        /// <param name="fBlock">The block.</param>
        /// <returns>
        ///   <c>true</c> if the specified block is an conventional system coded; otherwise, <c>false</c>.
        /// </returns>
        private bool IsConventionalSystemCoded(IFBlock fBlock)
        {
            return fBlock.FBlockExtension is IFCodedSystemBlock;
        }
        /// <summary>
        /// Gets the frame code blocks.
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup.</param>
        /// <param name="blocksOfRtg"></param>
        /// <returns>The frame code blocks.</returns>
        protected virtual IEnumerable<IInstructionBlock> GetAllFrameBlocks(IFRuntimegroup runtimegroup, IEnumerable<IInstructionBlock> blocksOfRtg)
        {
            var framecodedBlocks = new HashSet<IInstructionBlock> {m_CodedTree.GetFob(runtimegroup)};

            foreach (IInstructionBlock instructionBlock in blocksOfRtg)
            {
                if (instructionBlock.IsSystemCoverCodeBlock)
                {
                    framecodedBlocks.Add(instructionBlock);
                }
            }

            return framecodedBlocks;
        }
        #endregion
        #region Store reusable plain data
        /// <summary>
        /// Stores the plain fs reference for the specified block that can be reused in the compiler service.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="blockFunctionalElement">The block functional element.</param>
        /// <exception cref="InvalidOperationException">block type must be IFCodeBlock</exception>
        private void StorePlainFSReference(IFCodeBlock block, Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ICodeBlockFunctionalElement blockFunctionalElement)
        {
            if (block == null)
            {
                throw new InvalidOperationException("block type must be IFCodeBlock");
            }

            m_PlainFSStorage.SetValueFor(block, blockFunctionalElement);
        }
        #endregion

#region use available data
        /// <summary>
        /// Adds all necessary structure elements of the specified code block to the tree.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        private void AddCodeBlockWithoutInnerStructure(IFCodeBlock sourceBlock)
        {
           ((ICompileSignatureTreeCreator)TreeCreator).AddCodeBlock(sourceBlock);
        }
#endregion
    }
}
