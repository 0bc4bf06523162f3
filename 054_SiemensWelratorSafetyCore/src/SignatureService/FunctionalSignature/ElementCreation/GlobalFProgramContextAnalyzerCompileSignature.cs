/*
 * Reuses the base compile-signature analysis but strips each runtime group down to its global
 * correction block. The base loop gets no used instruction blocks from here, so no conventional
 * system blocks are handled and the list of blocks needing no calculation stays empty. Its frame
 * blocks come only from the global correction block. That block's element is added with an empty
 * instruction list, its reference is stored for the compiler service, and it is added without
 * inner structure.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    ///  <see cref="CodedSourceAnalyzerCompileSignature"/> is only executed for runtimegroups, but not directly for FProgram.
    ///  <see cref="GlobalFProgramContextAnalyzerCompileSignature"/> is not executed for runtimegroups and depends on <see cref="CodedSourceAnalyzerCompileSignature"/>  results.
    /// </summary>
    internal class GlobalFProgramContextAnalyzerCompileSignature : CodedSourceAnalyzerCompileSignature
    {
        public GlobalFProgramContextAnalyzerCompileSignature(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
                                        IFunctionalSignatureCompilerStorage fsStorage,
                                        IFETreeCreator treeCreator,
                                        ICodedInstructionsListBuilder instructionListBuilder,
                                        ICodedTree codedTree,
                                        ICodedPropagationCalculator codedPropagationCalculator, 
                                        IFunctionalSignatureSystemConcept codedFunctionalSignatureSystemConcept,
                                        ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
                                        IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        : base(functionalSignatureBlFactory, fsStorage, treeCreator, instructionListBuilder, codedTree, codedPropagationCalculator, codedFunctionalSignatureSystemConcept, systemCodeStructureTreeCreator, extensionPlugins)
        {
        }

       /// <summary>
       /// An empty sequence leaves the base's conventional system list empty and its no-calculation
       /// list empty but non-null, so the determined flag turns true after the first runtime group.
       /// </summary>
       protected override IEnumerable<IInstructionBlock> GetAllUsedInstructionBlocksOfRuntimeGroup(IFRuntimegroup runtimegroup)
        {
            return Enumerable.Empty<IInstructionBlock>();
        }

        protected override void AddCodeBlock(Interface.FOM.FBlockExtensions.IFBlockExtension sourceBlock, IInstructionBlock instructionBlock, IFRuntimegroup runtimegrou, out ICodeBlockFunctionalElement addedFunctionalElement)
        {
            // Passing no instructions skips the instruction list builder the base override uses,
            // so the tree gets the block element without its instruction content.
            addedFunctionalElement =
                TreeCreator.AddCodeBlock(sourceBlock, Enumerable.Empty<global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFInstructionInfo>());
        }

        /// <inheritdoc/>
        protected override IEnumerable<IInstructionBlock> GetAllFrameBlocks(IFRuntimegroup runtimegroup, IEnumerable<IInstructionBlock> blocksOfRtg)
        {
            // Unlike the base, the group's fob and system cover blocks are not yielded; a group
            // without a global correction block yields nothing and adds no block.
            if (runtimegroup.FrameLogicBlocks.HasGlobalCorrectionBlock)
            {
                // The block reaches HandleFrameCodeds, which throws InvalidOperationException if
                // its Block is not an IFCodeBlock.
                yield return m_CodedTree.GetInstructionBlock((IOfflineBlockBase)runtimegroup.FrameLogicBlocks.GlobalCorrectionBlock);
            }
        }
    }
}
