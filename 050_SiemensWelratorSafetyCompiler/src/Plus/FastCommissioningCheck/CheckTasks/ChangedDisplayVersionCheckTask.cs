/*
 * Runs before compilation and reports an error for each library instruction whose used version
 * GUID does not match the valid version GUID configured for the F-CPU. Only F-blocks with an
 * IFPlainSourceBlock extension are scanned. For each of them an ident manager is registered and
 * its library block call wrappers are tested one by one. The instruction names are deduplicated,
 * so each one is reported once, with the CPU as the path object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal class ChangedDisplayVersionCheckTask : IFastCommissioningCheckTask
    {
        /// <summary>
        /// Supplies the configured version GUID for a given CPU and instruction name, and reports
        /// whether that configuration is valid.
        /// </summary>
        private readonly ILibraryDisplayVersionSerivce m_LibraryDisplayVersionService;

        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.PreCompile;

        public ChangedDisplayVersionCheckTask(ILibraryDisplayVersionSerivce libraryDisplayVersionService)
        {
            m_LibraryDisplayVersionService = libraryDisplayVersionService ?? throw new ArgumentNullException(nameof(libraryDisplayVersionService));
        }

        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();
            foreach (var instructionName in CheckAllLibInstructions(context.FCpu))
            {
                // The instruction name is the only message argument, and every entry uses the CPU
                // as its path object.
                feedbackEntries.Add(CreateChangedDisplayVersionFeedbackEntry(context.FeedbackEntryRoot, context.FCpu, instructionName));
            }
            
            return feedbackEntries;
        }

        private IEnumerable<string> CheckAllLibInstructions(IFCpu fCpu)
        {
            // In the worst case the same block is used multiple times and warnings are issued only once per foreach loop, therefore we need a cache
            HashSet<string> instructionNamesCache = new HashSet<string>();

            // only plain source blocks are to be checked, specifically not fb templates and user library blocks
            var plainSourceBlocks = fCpu.FailsafeProgram.GetAllFBlocks().Select(t => t.FBlockExtension).OfType<IFPlainSourceBlock>();
            foreach (var plainSourceBlock in plainSourceBlocks)
            {
                var libBlockCallWrappers = CheckAllUsedLibraryBlocksForModifiedVersion(fCpu, plainSourceBlock.FBlock);
                foreach (var libBlockCallWrapper in libBlockCallWrappers)
                {
                    // Reads the instruction name from the code block's library extension in the
                    // same way as the version check does, so the reported name is the one that was
                    // compared.
                    instructionNamesCache.Add(libBlockCallWrapper.CodeBlock.GetFBlockExtension<IFLibraryBlock>()?.InstructionName);
                }
            }

            return instructionNamesCache;
        }

        /// <summary>
        /// This is an iterator, so the ident manager is registered only once enumeration starts and
        /// is disposed when the caller's foreach ends or leaves early.
        /// </summary>
        private IEnumerable<ILibBlockCallWrapper> CheckAllUsedLibraryBlocksForModifiedVersion(IFCpu fCpu, IFBlock blockToCheck)
        {
            using (var identManager = blockToCheck.RegisterIdentManager(false))
            {
                // Only idents that are ILibBlockCallWrapper are kept; other instruction idents are
                // dropped.
                var usedLibBlocks = identManager.GetIdentsByType(typeof(IInstruction), true, IdentSearchMode.Default).OfType<ILibBlockCallWrapper>();

                foreach (var libBlock in usedLibBlocks)
                {
                    // Wrappers without a code block are skipped, because the instruction name can
                    // only be read from the code block.
                    if (libBlock.HasCodeBlock)
                    {
                        var instructionName = libBlock.CodeBlock.GetFBlockExtension<IFLibraryBlock>()?.InstructionName;
                        if (HasLibBlockChangedDisplayVersion(fCpu, instructionName, libBlock.VersionGuid))
                        {
                            yield return libBlock;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the service reports a valid configured GUID equal to the one in
        /// use. For example, configured G1 and used G1 give false, used G2 gives true, and no valid
        /// configuration gives true.
        /// </summary>
        private bool HasLibBlockChangedDisplayVersion(IFCpu fCpu, string instructionName, Guid usedVersionGuid)
        {
            if (m_LibraryDisplayVersionService.TryGetConfiguredVersionGuidIfValid(fCpu, instructionName, out var configuredDisplayVersionGuid) && configuredDisplayVersionGuid == usedVersionGuid)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The params arguments are passed through unchanged as the message arguments.
        /// </summary>
        private IFeedbackEntry CreateChangedDisplayVersionFeedbackEntry(IFeedbackEntry parentFeedbackEntry, IFObject pathFObject, params object[] arguments)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(parentFeedbackEntry, MessageClass.Error, FeedbackMessage.FastCommissioningCheckChangedDisplayVersion, pathFObject, arguments);
        }
    }
}
