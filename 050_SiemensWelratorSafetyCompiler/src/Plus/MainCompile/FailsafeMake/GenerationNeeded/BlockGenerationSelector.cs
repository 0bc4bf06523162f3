/*
 * Decides for each instruction block whether its code must be generated again, and marks blocks
 * whose callables are not called for code deletion. SelectBlocksForCompile walks the given pairs
 * of block and new compile signature. It stores each signature on the matching instruction block
 * of the coded tree. It then keeps GenerationNeeded only if it was already set and either the
 * signature check or one of the injected selectors asks for generation. The signature check counts
 * a block as out of date on a full compile, when the CompileCompleteProject developer setting is
 * active, when the signatures differ, or when an organisation block's runtime group has invalid
 * FOB splits. FilterOutUncalledInstructionBlocks only touches blocks still marked
 * GenerationNeeded, so its result depends on whether the selection pass ran before it.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.GenerationNeeded
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Compiler.Common;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <inheritdoc />
    internal class BlockGenerationSelector : IBlockGenerationSelector
    {
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly CompileType m_CompileType;
        /// <summary>
        /// Extra checks that can each request generation even when the compile signature is
        /// current.
        /// </summary>
        private readonly IEnumerable<IGenerationNeededSelector> m_GenerationNeededSelectors;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockGenerationSelector"/> class.
        /// </summary>
        /// <param name="failsafeDevSetting">Should not be null.</param>
        /// <param name="generationNeededSelectors">Should not be null.</param>
        /// <param name="compileType">If not full, then the compile signature is being checked.</param>
        public BlockGenerationSelector(IFailsafeDevSetting failsafeDevSetting, IEnumerable<IGenerationNeededSelector> generationNeededSelectors, CompileType compileType)
        {
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            }

            if (generationNeededSelectors == null)
            {
                throw new ArgumentNullException(nameof(generationNeededSelectors));
            }

            m_FailsafeDevSetting = failsafeDevSetting;
            m_CompileType = compileType;
            m_GenerationNeededSelectors = generationNeededSelectors;
        }

        /// <inheritdoc/>
        public void SelectBlocksForCompile(ICodedTree codedTree, IEnumerable<KeyValuePair<IFCodeBlock, ulong>> compileSignatures)
        {
            foreach (KeyValuePair<IFCodeBlock, ulong> compileSignature in compileSignatures)
            {
                IInstructionBlock instructionBlock = codedTree.GetInstructionBlock(compileSignature.Key);
                // The new signature is stored whether or not the block is regenerated.
                instructionBlock.CompileSignature = compileSignature.Value;

                // The AND keeps a block that is already false at false. Because of
                // short-circuiting, the selectors are asked only when the signature check finds
                // nothing out of date. For example, with a full compile the signature check
                // returns true and no selector runs.
                instructionBlock.GenerationNeeded = instructionBlock.GenerationNeeded && (this.IsCompileSignatureOutOfDate(compileSignature.Key, compileSignature.Value) || m_GenerationNeededSelectors.Any(t => t.GenerationNeeded(compileSignature.Key, codedTree)));
            }
        }

        /// <inheritdoc/>
        public void FilterOutUncalledInstructionBlocks(ICodedTree codedTree)
        {
            foreach (IInstructionBlock block in codedTree)
            {
                // Enumerable.All returns true on an empty sequence, so a block with no callables
                // at all also counts as linked only to uncalled callables. FOBs, blocks that are
                // already not generated and the block-group global F-context are left alone.
                if (this.IsOnlyLinkedToUncalledCallables(codedTree, block) && !block.IsFob && block.GenerationNeeded && !block.IsBlockGroupGlobalFContext)
                {
                    block.GenerationNeeded = false;
                    block.NeedsCodeDeletion = true;
                }
            }
        }

        private bool IsCompileSignatureOutOfDate(IFCodeBlock codeBlock, ulong expectedCompileSignature)
        {
            // A block without a stored signature is compared as 0. So any nonzero expected
            // signature, such as 0x1234, counts as changed.
            var persistentCompileSignature = (ulong)(codeBlock.HasCompileSignature ? codeBlock.CompileSignature : 0);

            return this.IsCompileSignatureOutOfDate(expectedCompileSignature, persistentCompileSignature) || this.FobSplitsAreInvalid(codeBlock);
        }

        private bool IsCompileSignatureOutOfDate(ulong expectedCompileSignature, ulong persistentCompileSignature)
        {
            // Any one condition is enough. On a full compile, or with the developer setting
            // active, every block counts as out of date, whatever its signatures are.
            return this.IsFullCompile || this.AlwaysGenerationNeeded || expectedCompileSignature != persistentCompileSignature;
        }

        private bool IsFullCompile => m_CompileType == CompileType.Full;

        private bool AlwaysGenerationNeeded => m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CompileCompleteProject);

        private bool FobSplitsAreInvalid(IFCodeBlock codeBlock)
        {
            // Only organisation blocks that have a runtime group can fail this check. Every other
            // block type yields false.
            return codeBlock is IFOrganisationBlock organisationBlock && organisationBlock.HasFRuntimegroup && !organisationBlock.FRuntimegroup.HasValidFobSplits;
        }

        private bool IsOnlyLinkedToUncalledCallables(ICodedTree codedTree, IInstructionBlock instructionBlock)
        {
            return codedTree.GetAllCallablesFor(instructionBlock).All(t => !t.IsCalled);
        }
    }
}
