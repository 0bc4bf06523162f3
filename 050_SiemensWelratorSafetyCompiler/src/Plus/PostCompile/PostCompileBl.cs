using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.General;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.PostCompile
{
    /// <summary>
    /// Post-compile step of the normal compile. The main block computes signatures, fingerprints,
    /// the timestamp and the changelog entry. The finally block always runs cleanup, locking and
    /// notification resumption, and clients are notified even if that cleanup throws.
    /// </summary>
    internal class PostCompileBl : CompileBase
    {
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;
        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        private readonly IFailsafeLogService m_FailsafeLogService;
        private readonly IUserKnowHowProtectionStorageService m_UserKnowHowProtectionStorageService;
        private readonly IFailsafeClassifierCache m_FailsafeClassifierCache;
        private readonly ISystemSignatureUpdater m_SystemSignatureUpdater;
        private readonly IUnusedBlocksCleaner m_UnusedBlocksCleaner;
        private readonly IFailsafeAccessControlProviderService m_FailsafeAccessControlProviderService;
        private readonly IEnumerable<IStandardCompileNotification> m_ClientsWhichStandardCompileNotifications;

        private bool m_PostCompileFinalized;

        internal PostCompileBl(CompileType compileType, IFCompileData fCompileData,
            IFailsafeKnowHowProtection failsafeKnowHowProtection, ICommandProcessor commandProcessor,
            IFailsafeSignatureService failsafeSignatureService,
            IConsistencyCheckService consistencyCheckService, IFailsafeLogService failsafeLogService,
            IPlusCompileBlFactory compilerBlFactory, IFailsafeDevSetting failsafeDevSetting,
            IFailsafeAccessControl failsafeAccessControl,
            IUserKnowHowProtectionStorageService userKnowHowProtectionStorageService,
            IFailsafeClassifierCache failsafeClassifierCache, IUnusedBlocksCleaner unusedBlocksCleaner,
            ISystemSignatureUpdater systemSignatureUpdater,
            IFailsafeAccessControlProviderService failsafeAccessControlProviderService,
            IEnumerable<IStandardCompileNotification> clientsWhichStandardCompileNotifications)
            : base(compileType, fCompileData, compilerBlFactory, failsafeDevSetting, failsafeAccessControl, failsafeKnowHowProtection)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (failsafeSignatureService == null)
            {
                throw new ArgumentNullException(nameof(failsafeSignatureService));
            }

            if (consistencyCheckService == null)
            {
                throw new ArgumentNullException(nameof(consistencyCheckService));
            }

            if (failsafeLogService == null)
            {
                throw new ArgumentNullException(nameof(failsafeLogService));
            }

            if (userKnowHowProtectionStorageService == null)
            {
                throw new ArgumentNullException(nameof(userKnowHowProtectionStorageService));
            }

            if (failsafeClassifierCache == null)
            {
                throw new ArgumentNullException(nameof(failsafeClassifierCache));
            }

            if (unusedBlocksCleaner == null)
            {
                throw new ArgumentNullException(nameof(unusedBlocksCleaner));
            }

            if (failsafeAccessControlProviderService == null)
            {
                throw new ArgumentNullException(nameof(failsafeAccessControlProviderService));
            }

            m_CommandProcessor = commandProcessor;
            m_FailsafeSignatureService = failsafeSignatureService;
            m_ConsistencyCheckService = consistencyCheckService;
            m_FailsafeLogService = failsafeLogService;
            m_PostCompileFinalized = false;
            m_UserKnowHowProtectionStorageService = userKnowHowProtectionStorageService;
            m_FailsafeClassifierCache = failsafeClassifierCache;
            m_SystemSignatureUpdater = systemSignatureUpdater;
            m_UnusedBlocksCleaner = unusedBlocksCleaner;
            m_FailsafeAccessControlProviderService = failsafeAccessControlProviderService;
            m_ClientsWhichStandardCompileNotifications = clientsWhichStandardCompileNotifications;
        }

        /// <inheritdoc/>
        protected override bool CheckOverallCompileResult => false;

        /// <inheritdoc/>
        public override FCompileFilterBase FCompileFilter => throw new NotSupportedException("PostCompileBase does not has a compile filter.");

        /// <inheritdoc/>
        public override CompileFilterType FCompileFilterType => CompileFilterType.No;

        /// <inheritdoc/>
        protected override CompileReturnValue CompileInternal()
        {
            // Stays Cancel unless every step in the try succeeds. StoreKhpInformation reads this
            // value, so know-how data is stored only after a successful post compile.
            CompileReturnValue compileResult = CompileReturnValue.Cancel;

            try
            {
                // Block CRCs come before the timestamp and interface checksum steps, which follow
                // in the order the try block shows.
                CalculateBlockCRCs();
                // Only block extensions that carry an interface fingerprint are visited, across
                // all CPU blocks and not just used F-blocks.
                foreach (IBlockInterfaceFingerprint udtFingerprint in FCompileData.FCpu.GetAllBlocks().Select(t => t.BlockExtension).OfType<IBlockInterfaceFingerprint>())
                {
                    string newFingerPrint = udtFingerprint.CalculateNewCodeGenerationUdtFingerPrint();
                    // The property is written only when the value differs, so unchanged blocks are
                    // not modified.
                    if (newFingerPrint != udtFingerprint.CodeGenerationBlockInterfaceFingerprint)
                    {
                        udtFingerprint.CodeGenerationBlockInterfaceFingerprint = newFingerPrint;
                    }
                }

                UpdateTimestampAndFccCompensation();
                CalculateInterfaceChecksum();
                StoreOldBlockNameLookupTables();

                // The changelog entry is written last, so it is written only when every earlier
                // step has succeeded.
                WriteFChangelogEntry();

                compileResult = CompileReturnValue.Success;
            }
            finally
            {
                try
                {
                    // Order matters. Unused blocks are removed before locking, and locking comes
                    // before the unlocked-block check so that generated coded blocks are excluded
                    // from that check.
                    CleanUnusedBlocks();
                    ProtectBlocks();
                    CheckUnlockedBlocks();
                    FinishCompileInterface();
                    StoreKhpInformation(compileResult);
                    CleanupTransientCompilerTrees();
                    ResumeNotifications();
                    m_FailsafeClassifierCache.Deactivate();
                    // Because the flag is set before the outer finally notifies clients, a later
                    // dispose skips the cancel cleanup. If the cleanup throws, the flag stays
                    // false and dispose runs the cancel cleanup.
                    m_PostCompileFinalized = true;
                }
                finally
                {
                    // Runs in its own finally, so standard-compile clients are notified even when
                    // the cleanup above throws.
                    m_ClientsWhichStandardCompileNotifications.ForEach(t => t.NotifyAfterCompile(FCompileData.FCpu));
                }
            }

            return compileResult;
        }

        /// <summary>
        /// Clean up all unused blocks (except for DBs and TO DBs).
        /// </summary>
        private void CleanUnusedBlocks()
        {
            if (IsCompileResultValid)
            {
                m_UnusedBlocksCleaner.CleanUpUnusedBlocks(FProgram);
            }
        }

        /// <summary>
        /// (Re)store the original block name lookup information in all failsafe blocks.
        /// Used later to handle symbolic name changes.
        /// </summary>
        private void StoreOldBlockNameLookupTables()
        {
            foreach (IFCodeBlock fCodeBlock in FCompileData.RewrittenCodedBlocks)
            {
                fCodeBlock.StoreOldBlockNameLookupTable();
            }
        }

        /// <summary>
        /// Checks the user knowhowprotected block, which are currently unlocked.
        /// If one is unlocked feedback that this is not allowed is given.
        /// </summary>
        private void CheckUnlockedBlocks()
        {
            // Unlocked protected blocks are reported only when the compile result is not valid. A
            // block in a connected type library that is in edit mode is exempt.
            if (!IsCompileResultValid)
            {
                foreach (IFCodeBlock unlockedCodeBlock in GetUnlockedUserKnowHowProtectedBlocks().Select(t => t.FBlock).OfType<IFCodeBlock>()
                    .Where(t => !t.TypeLibraryConnection.IsConnected || !t.TypeLibraryConnection.IsInEditMode))
                {
                    CompileFeedback.Send(new IFeedbackEntry[] {FeedbackEntryFactory.CreateFeedbackEntry(
                        FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.CompileFailsafeProgram, unlockedCodeBlock),
                        MessageClass.Error, GetUnlockedFeedbackMessage(unlockedCodeBlock), unlockedCodeBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(unlockedCodeBlock), unlockedCodeBlock.Name)});
                }
            }
        }

        /// <summary>
        /// Get the suitable feedback message of the unlocked block.
        /// </summary>
        /// <returns>Feedback message which should be used.</returns>
        private FeedbackMessage GetUnlockedFeedbackMessage(IFCodeBlock unlockedCodeBlock)
        {
            // A block that is connected to a type library but is still unlocked gets the
            // "unexpectedly unlocked" message. Every other unlocked block gets the plain message.
            if (unlockedCodeBlock.TypeLibraryConnection.IsConnected)
            {
                return FeedbackMessage.BlockWithKnowHowProtectionIsUnexpectedlyUnlocked;
            }

            return FeedbackMessage.BlockWithKnowHowProtectionIsUnlocked;
        }

        /// <summary>
        /// Store the user knowhowprotection information for all unlocked user knowhowprotection blocks.
        /// </summary>
        private void StoreKhpInformation(CompileReturnValue postCompileResult)
        {
            // Protection data is stored only after a successful post compile (with or without
            // conversion) and a valid compile result. A cancelled run stores nothing.
            if (postCompileResult == CompileReturnValue.Success || postCompileResult == CompileReturnValue.SuccessWithoutConversion)
            {
                if (IsCompileResultValid)
                {
                    // The consistency cache is shared by the coded and plain store calls for every
                    // block and is disposed after the loop. Within each block the coded
                    // information is stored before the plain information is finished.
                    using (IPlainCodedConsistencyCache plainCodedConsistencyCache = m_UserKnowHowProtectionStorageService.CreatePlainCodedConsistencyCache())
                    {
                        foreach (IFPlainSourceBlock unlockedUserKnowHowProtectedBlock in GetUnlockedUserKnowHowProtectedBlocks())
                        {
                            m_UserKnowHowProtectionStorageService.StoreKnowHowProtectionInformationOfCoded(unlockedUserKnowHowProtectedBlock.CodedBlock, plainCodedConsistencyCache);
                            m_UserKnowHowProtectionStorageService.FinishStoreKnowHowProtectionInformationOfPlain(unlockedUserKnowHowProtectedBlock, plainCodedConsistencyCache);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the edit mode of all blocks with an active compile interface.
        /// </summary>
        private void FinishCompileInterface()
        {
            FCompileData.FProgram.GetAllFBlocks().Where(t => t.CompileInterface.EditMode == CompileInterfaceEditMode.Edit).ForEach(t => t.CompileInterface.EndEdit());
        }

        /// <summary>
        /// Calculate and write the interface signature for all blocks which are relevant for the interface signature calculation.
        /// </summary>
        private void CalculateInterfaceChecksum()
        {
            var setBlocks = FCompileData.FProgram.GetAllFBlocks().Where(IsNotALockedUserKnowHowProtectedBlock);
            // If no code generation happened, only blocks with a zero signature or system info DBs
            // are recomputed. Every other block keeps its existing interface signature.
            if (!FCompileData.GenerationNeeded)
            {
                setBlocks = setBlocks.Where(block => block.BlockInterface.Signature == 0 || block.FBlockExtension is IFSystemInfoDb);
            }

            foreach (IFBlock setBlock in setBlocks)
            {
                CalculateInterfaceChecksum(setBlock);
            }
        }

        /// <summary>
        /// To get recalculated, every block needs to be either unlocked or needs to be not knowhow protected.
        /// Blocks which are not used will also get recalculated because it is possible to connect them in
        /// symbol manager if they are unlocked.
        /// </summary>
        /// <param name="fBlock">The f block candidate.</param>
        /// <returns>True if the block is relevant for checksum recalculation in the post compiler otherwise false</returns>
        /// <remarks> The used blocks are determined after the compile, so we do not know during the postcompile if blocks are
        /// in use by a program or not.</remarks>
        private bool IsNotALockedUserKnowHowProtectedBlock(IFBlock fBlock)
        {
            // Unused blocks are also included, because whether a block is used is known only after
            // the compile, and an unlocked block can be connected later.
            return !fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
        }

        /// <summary>
        /// Lock known-how-protection for the failsafe block.
        /// I.e. set IsBlockInterfaceReadOnly and IsBlockLogicReadOnly block properties to true.
        /// </summary>
        private void ProtectBlock(IFBlock block)
        {
            FailsafeKnowHowProtection.LockBlock(block);
        }

        /// <summary>
        /// Calculate CRCs for all blocks.
        /// </summary>
        private void CalculateBlockCRCs()
        {
            foreach (IFBlock fBlock in FCompileData.FProgram.UsedFBlocks)
            {
                m_FailsafeSignatureService.CalculateBlockSignature(fBlock);
            }
        }

        /// <summary>
        /// Calculate and write the interface signature for one single block.
        /// </summary>
        private void CalculateInterfaceChecksum(IFBlock block)
        {
            // Blocks whose interface provides no signature are skipped silently.
            if (block.BlockInterface.ProvidesSignature)
            {
                m_FailsafeSignatureService.CalculateInterfaceSignature(block);
            }
        }

        /// <summary>
        /// Update the compile timestamp if it is needed or in a FSP7-only program the fcc compensation.
        /// </summary>
        private void UpdateTimestampAndFccCompensation()
        {
            m_SystemSignatureUpdater.UpdateCompileTimeStampIfNeccessary(FCompileData.FCpu, IsCompileResultValid,
                FCompileData.NeedsFinishOfFSignature);
        }

        /// <inheritdoc/>
        protected override void OnDispose()
        {
            HandleCanceledCompile();
        }

        private void HandleCanceledCompile()
        {
            // The cancel cleanup is executed as a command through the command processor.
            var command = m_CommandProcessor.CreateCommand("S7FP.GenericCommand", new List<Action> { CompileCanceled });
            ICommandExecutionResult result = m_CommandProcessor.Execute(command);

            if (result.CommandResult.ReturnCode != CommandReturnCodes.OK)
            {
                // A command that does not return OK is turned into an exception thrown during
                // dispose.
                throw new FCompilerException("CompileCanceled not handled.");
            }
        }

        private void CompileCanceled()
        {
            // Skipped once the normal path has finalized. Unlike the normal path, no unused-block
            // cleanup, unlocked check or protection storage takes place here.
            if (!m_PostCompileFinalized)
            {
                try
                {
                    ProtectBlocks();
                    FinishCompileInterface();
                    CleanupTransientCompilerTrees();
                    ResumeNotifications();
                    m_FailsafeClassifierCache.Deactivate();
                    m_PostCompileFinalized = true;
                }
                finally
                {
                    m_ClientsWhichStandardCompileNotifications.ForEach(t => t.NotifyAfterCompile(FCompileData.FCpu));
                }
            }
        }

        /// <summary>
        /// Cleanup the compiler trees which are created in the case of a normal compile.
        /// </summary>
        private void CleanupTransientCompilerTrees()
        {
            FCompileData.PlainTrees.Dispose();
        }

        private void ResumeNotifications()
        {
            // The consistency event is resumed only while not yet finalized. The access control
            // notifications are resumed on every call.
            if (!m_PostCompileFinalized)
            {
                ((IOverallSignatureEvent)m_ConsistencyCheckService).ResumeConsistencyChangedEvent(FCompileData.FCpu);
            }

            m_FailsafeAccessControlProviderService.ResumeNotifications(FCompileData.FCpu);
        }

        /// <summary>
        /// Protect the blocks which needs to be protected.
        /// </summary>
        private void ProtectBlocks()
        {
            foreach (IFBlock fBlock
                in FCompileData.FProgram.GetAllFBlocks().Where(BlockWhichNeedsKnowHowProtection))
            {
                ProtectBlock(fBlock);
            }
        }

        /// <summary>
        /// A block is which needs to be protected if it is a coded block (the compiler generates an fblock which is user
        /// writable). The former generation compiler provides all other black boxes protected without an extra request.
        /// </summary>
        /// <param name="fBlock">The f block candidate.</param>
        /// <returns>True if the candidate is a block which needs to be protected otherwise false.</returns>
        private bool BlockWhichNeedsKnowHowProtection(IFBlock fBlock)
        {
            return fBlock.HasBlockExtension
                   && fBlock.FBlockExtension.Origin == BlockOrigin.Coded
                   && !fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
        }

        /// <summary>
        /// Writes an entry to F-Changelog data set.
        /// </summary>
        private void WriteFChangelogEntry()
        {
            // The changelog entry is logged under the Compile category for the CPU (as NoCompileWithFLog does).
            m_FailsafeLogService.Get(FCompileData.Cpu).Log(Category.Compile);
        }
    }
}
