/*
 * Removes library blocks whose display version is invalid, unless a developer setting skips this
 * step, and reports what kind of change that removal means. The library service supplies the
 * invalid library blocks. Each one is expanded into its block and, for a plain block, its coded
 * counterpart. The change types from their extensions are then combined into one flag result. If
 * that result carries a functionality or interface change, the remaining safety instance blocks
 * are brought up to date first: data blocks are recompiled and function blocks are patched. Only
 * after that are the invalid blocks deleted and the library display names adapted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Common.Identifier;
using Siemens.Welrator.Safety.Compiler.ErrorReporting;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FEQ;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.OS;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal class LibraryBlocksValidation : ILibraryBlocksValidation
    {
        private readonly IFailsafeLibraryService m_FailsafeLibraryService;

        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        /// Passed to each function block in AdaptIdentsFor so that the block can patch itself.
        /// </summary>
        private readonly IBlockPatcher m_BlockPatcher;

        public LibraryBlocksValidation(
            IFailsafeLibraryService failsafeLibraryService,
            IFailsafeObjectFactory failsafeObjectFactory,
            IFailsafeDevSetting failsafeDevSetting,
            IBlockPatcher blockPatcher)
        {
            if (failsafeLibraryService == null)
            {
                throw new ArgumentNullException("failsafeLibraryService");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException("failsafeDevSetting");
            }

            m_FailsafeLibraryService = failsafeLibraryService;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FailsafeDevSetting = failsafeDevSetting;
            m_BlockPatcher = blockPatcher;
        }

        /// <summary>
        /// Returns NoChanges without touching the CPU when SkipLibraryBlockRecompile is active;
        /// otherwise returns the combined flags from the invalid blocks and the display-name
        /// adaptation.
        /// </summary>
        public LibraryBlockChangeType DeleteAndAdaptBlocksWithInvalidDisplayVersion(IFCpu fCpu)
        {
            var libraryBlocksResult = LibraryBlockChangeType.NoChanges;

            if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SkipLibraryBlockRecompile))
            {
                var invalidLibraryBlocks = m_FailsafeLibraryService.CommonServices.CollectBlocksWithInvalidDisplayVersion(fCpu);

                // Collect all invalid blocks - this contains coded and plain blocks
                var invalidBlocks = CollectPlainAndCodedBlocks(invalidLibraryBlocks).Distinct().ToHashSet();

                // Each block's extension widens the accumulated flags, so one block with an
                // interface change marks the whole result.
                foreach (var invalidBlock in invalidBlocks)
                {
                    libraryBlocksResult = libraryBlocksResult.DetermineBlockChangeType(invalidBlock.FBlockExtension);
                }

                // Dependent blocks are updated only when behaviour or interface changed, not for
                // other change kinds.
                if (libraryBlocksResult.HasFlag(LibraryBlockChangeType.FunctionalityChange)
                    || libraryBlocksResult.HasFlag(LibraryBlockChangeType.InterfaceChange))
                {
                    // This runs before the deletion below, so the invalid blocks are still present
                    // in the set and have not yet been deleted while dependents are filtered
                    // against them.
                    AdaptIdentsFor(fCpu, invalidBlocks);
                }

                // Blocks that are no longer valid or are already being deleted are skipped, so
                // they are not passed to Delete a second time.
                m_FailsafeObjectFactory.Delete(invalidBlocks.Where(t => t.IsValid && !t.IsDeleting));

                // OR merges the display-name result into the flags from the invalid blocks rather
                // than replacing them.
                libraryBlocksResult |= m_FailsafeLibraryService.CommonServices.AdaptLibraryDisplayNames(fCpu);
            }

            return libraryBlocksResult;
        }

        private void AdaptIdentsFor(IFCpu fCpu, HashSet<IFBlock> invalidBlocks)
        {
            // Library blocks (role Flib) and the WrapError block are left out; only the user's
            // safety instance blocks are adapted.
            var allSafetyInstanceBlocks =
                fCpu.FailsafeProgram.GetAllFExtensionBlocks()
                    .Where(t => t.Role != BlockMainRole.Flib && t.BlockName != BlockName.WrapError)
                    .Select(t => t.FBlock).ToList();

            // Instance data blocks of a function block that is about to be deleted are not
            // recompiled, because they are removed along with it.
            foreach (var fDataBlock in allSafetyInstanceBlocks.OfType<IFDataBlock>().Where(t => !IdbOfInvalidBlock(t, invalidBlocks)))
            {
                fDataBlock.Compile();
            }

            foreach (var fCodeBlock in allSafetyInstanceBlocks.OfType<IFFunctionBlock>().Where(t => t.IsValid && !t.IsDeleting))
            {
                fCodeBlock.PatchBlock(m_BlockPatcher);
            }
        }

        /// <summary>
        /// True only for an instance data block whose function block is in the invalid set; global
        /// data blocks and instance blocks without a function block return false and are
        /// recompiled.
        /// </summary>
        private bool IdbOfInvalidBlock(IFDataBlock fDataBlock, HashSet<IFBlock> invalidBlocks)
        {
            return fDataBlock is IFInstanceDataBlock fIFInstanceDataBlock &&
                   fIFInstanceDataBlock.HasFunctionBlock &&
                   invalidBlocks.Contains(fIFInstanceDataBlock.FunctionBlock);
        }

        /// <summary>
        /// The result is lazy and may contain duplicates, because a coded block can be reached both
        /// directly and through its plain block; the caller removes them with Distinct.
        /// </summary>
        private IEnumerable<IFBlock> CollectPlainAndCodedBlocks(IEnumerable<IFLibraryBlock> invalidLibraryBlocks)
        {
            foreach (var block in invalidLibraryBlocks)
            {
                yield return block.FBlock;
                if (block is IFPlainBlock plainBlock &&
                    plainBlock.HasCodedBlock)
                {
                    yield return plainBlock.CodedBlock.FBlock;
                }
            }
        }
    }
}
