/*
 * Pre-compile check that raises warnings about instances of F_SENDDP and F_RCVDP. Check collects
 * the FOB splits of every runtime group and asks the injected detector for instance DBs of those
 * types that the splits reference. An instance gets a warning on its IDB if no main safety block
 * calls it, and no user block called directly by one does either. A second detector query returns
 * invalid instance usages, which are reduced to one per type and instance name pair and warned
 * about on the CPU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model.FeatureSupport;
using IFDataBlock = Siemens.Welrator.Safety.Interface.FOM.IFDataBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal class RemovedSendRcvDpBlocksCheckTask : IFastCommissioningCheckTask
    {
        private readonly IReferenceUsageDetector m_ReferenceUsageDetector;

        private readonly HashSet<string> m_BlockNamesToCheck = new HashSet<string>
        {
            "F_SENDDP",
            "F_RCVDP"
        };

        public RemovedSendRcvDpBlocksCheckTask(IReferenceUsageDetector referenceUsageDetector)
        {
            // A null detector is rejected here, so Check never has to test it.
            m_ReferenceUsageDetector = referenceUsageDetector ?? throw new ArgumentNullException(nameof(referenceUsageDetector));
        }

        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.PreCompile;

        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            List<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();

            IFCpu fcpu = context.FCpu;
            IEnumerable<IFBlock> fob = GetAssociatedFobSplits(fcpu);

            // Distinct keeps each instance once even when several splits reference it. The query
            // is lazy and is first run in CheckForCallsInUserProgram.
            IEnumerable<IFInstanceDataBlock> missingShInstances = m_ReferenceUsageDetector.DetectIdbsOfGivenTypesWhichAreReferencedBySpecifiedBlocks(m_BlockNamesToCheck, fob).Distinct();
            IEnumerable<IFInstanceDataBlock> missingCalledShInstances = CheckForCallsInUserProgram(fcpu, missingShInstances);
            feedbackEntries.AddRange(CreateFeedbackEntryForMissingRefCall(context.FeedbackEntryRoot, missingCalledShInstances));

            // Grouping on the anonymous pair and taking First drops repeats: two entries with
            // equal TypeName and InstanceName yield one warning.
            IEnumerable<MissingInstanceReference> invalidShInstances = m_ReferenceUsageDetector.DetectUsagesOfInvalidInstancesWhichAreReferencedBySpecifiedBlocks(m_BlockNamesToCheck, fob)
                .GroupBy(t => new { t.TypeName, t.InstanceName }).Select(g => g.First());
            feedbackEntries.AddRange(CreateFeedbackEntryForMissingRefCall(context.FCpu, context.FeedbackEntryRoot, invalidShInstances));

            return feedbackEntries;
        }

        /// <summary>
        /// Iterates over all runtimegroups which contain F-Main-Safety-Blocks.<br/>
        /// For each RTG the F-Main-Safety-block and its directly called user blocks are checked whether they call the given instances of<br/>
        /// F_SENDDP und F_RCVDP
        /// </summary>
        /// <returns>The instances which are not called in the user program</returns>
        private IEnumerable<IFInstanceDataBlock> CheckForCallsInUserProgram(IFCpu cpu, IEnumerable<IFInstanceDataBlock> fobCalledInstanceDataBlocks)
        {
            // One list is shared across all runtime groups. An instance found called in any group
            // is removed for good, and whatever is left is returned as uncalled.
            IList<IFInstanceDataBlock> missingCalledInstances = fobCalledInstanceDataBlocks.ToList();

            // Groups without a main safety block are skipped. The bool from CheckForCallsInBlock
            // is ignored; only the changes to the list matter.
            cpu.FailsafeProgram.Runtimegroups.Where(t => t.MainBlocks.HasMainSafetyBlock).
                ForEach(t => CheckForCallsInBlock(t.MainBlocks.MainSafetyBlock, missingCalledInstances, includeCalledBlocks: true));

            return missingCalledInstances;
        }

        /// <summary>
        /// Removes from the list every instance DB that blockToInvestigate references through a
        /// call. With includeCalledBlocks it also scans the user blocks this block calls directly,
        /// but only one level deep, because the recursive call passes false.
        /// </summary>
        private bool CheckForCallsInBlock(IFBlock blockToInvestigate, IList<IFInstanceDataBlock> fobCalledInstanceDataBlocks, bool includeCalledBlocks = false)
        {
            // Once nothing is left to find, the block and its callees are not scanned.
            if (!fobCalledInstanceDataBlocks.Any())
            {
                return false;
            }

            IEnumerable<IFBlock?> blocks = blockToInvestigate.UsedReferences(BlockReferenceType.Call).OfType<IFDataBlockReference>().Select(t => t.DataBlock);
            foreach (IFInstanceDataBlock? instanceDataBlock in blocks.OfType<IFInstanceDataBlock>())
            {
                // Matching uses the default equality on the IDB objects, and Distinct upstream
                // leaves at most one equal entry to remove.
                if (fobCalledInstanceDataBlocks.Contains(instanceDataBlock))
                {
                    fobCalledInstanceDataBlocks.Remove(instanceDataBlock);
                }
            }

            if (includeCalledBlocks)
            {
                // Any stops as soon as the list is empty. If the first called block references the
                // last remaining instance, the other called blocks are not scanned.
                return !GetAllDirectlyCalledUserBlocks(blockToInvestigate).Any(t => !fobCalledInstanceDataBlocks.Any() || !CheckForCallsInBlock(t, fobCalledInstanceDataBlocks));
            }

            return fobCalledInstanceDataBlocks.Any();
        }

        /// <summary>
        /// Maps each called user plain block to an F-block. A plain-source instance DB gives its
        /// function block when that block is of user origin, another plain-source block gives its
        /// FBlock, and any other kind is skipped.
        /// </summary>
        private IEnumerable<IFBlock> GetAllDirectlyCalledUserBlocks(IFBlock callerBlock)
        {
            foreach (IFPlainBlock calledBlock in callerBlock.UsedReferences(BlockReferenceType.Call).AllUserPlainBlocks)
            {
                if (calledBlock is IFPlainSourceInstanceDb instanceDb)
                {
                    if (TryGetUserFunctionBlock(instanceDb.DataBlock, out var userFunctionBlock))
                    {
                        yield return userFunctionBlock!;
                    }
                }
                else if (calledBlock is IFPlainSourceBlock plainSourceBlock)
                {
                    yield return plainSourceBlock.FBlock;
                }
            }
        }

        private bool TryGetUserFunctionBlock(IFDataBlock dataBlock, out IFBlock? calledBlock)
        {
            // Requires an instance DB whose function block has a block extension of user origin.
            // In every other case the method returns false and sets the out value to null.
            if (dataBlock is IFInstanceDataBlock {HasFunctionBlock: true} instanceDataBlock
                && instanceDataBlock.FunctionBlock.HasBlockExtension
                && instanceDataBlock.FunctionBlock.FBlockExtension.Origin == BlockOrigin.User)
            {
                calledBlock = instanceDataBlock.FunctionBlock;
                return true;
            }

            calledBlock = null;
            return false;
        }

        private IEnumerable<IFBlock> GetAssociatedFobSplits(IFCpu fCpu)
        {
            return fCpu.FailsafeProgram.Runtimegroups.SelectMany(t => t.AssociatedFobSplits);
        }

        private IEnumerable<IFeedbackEntry> CreateFeedbackEntryForMissingRefCall(IFeedbackEntry parentFeedbackEntry,
            IEnumerable<IFInstanceDataBlock> notUserProgramCalledInstances)
        {
            // The type argument falls back to the IDB's own name when it has no function block.
            // The warning is attached to the IDB itself.
            foreach (IFInstanceDataBlock instance in notUserProgramCalledInstances)
            {
                yield return CreateMissingUserBlockReferenceFeedbackEntry(parentFeedbackEntry,
                    instance, instance.HasFunctionBlock ? instance.FunctionBlock.Name : instance.Name, instance.Name);
            }
        }
        
        private IEnumerable<IFeedbackEntry> CreateFeedbackEntryForMissingRefCall(IFCpu fCpu, IFeedbackEntry parentFeedbackEntry, 
            IEnumerable<MissingInstanceReference> notUserProgramCalledInstances)
        {
            // Invalid usages carry only names, so these warnings are attached to the CPU instead
            // of a block.
            foreach (MissingInstanceReference invalidInstance in notUserProgramCalledInstances)
            {
                yield return CreateMissingUserBlockReferenceFeedbackEntry(parentFeedbackEntry,
                    fCpu, invalidInstance.TypeName, invalidInstance.InstanceName);
            }
        }

        /// <summary>
        /// Every warning from this task uses the same message. The arguments are passed through in
        /// order: type name first, then instance name.
        /// </summary>
        private IFeedbackEntry CreateMissingUserBlockReferenceFeedbackEntry(IFeedbackEntry parentFeedbackEntry, IFObject pathFObject, params object[] arguments)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(parentFeedbackEntry,
                Siemens.Automation.CommonServices.MessageClass.WARNING,
                FeedbackMessage.FeatureIsMissingWarningSHBlocksRemoved,
                pathFObject,
                arguments);
        }
    }
}
