/*
 * Checks, during the main compile, whether plain trees contain instances of F-communication cover
 * blocks that the reference usage detector reports, and turns each reported instance into an
 * error. Check collects the schema names of the F-CPU's F-communications. For each plain tree,
 * GetCalledBlocksInstances gathers the matching single and multi-instances, and the detector
 * compares them with the runtime group's associated FOB splits.
 * CreateFeedbackEntryForInvalidCommunicationAccess then builds the errors. The block lookup field
 * is cleared at the start of every Check and filled by GetBlockByName on first use, so it only
 * ever holds the blocks of the F-CPU currently being checked.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using IHasInstance = global::Siemens.Welrator.Safety.Interface.Common.Idents.IHasInstance;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    /// <summary>
    /// Tests, whether communication blocks access new blocks
    /// </summary>
    internal class FCommunicationNewAccessCheckTask : IFastCommissioningCheckTask
    {
        /// <summary>
        /// Map from F-block name to block, used to attach single-instance errors to the instance's
        /// block; null until GetBlockByName first needs it in a run.
        /// </summary>
        private IDictionary<string, IFObject> m_BlocksLookup;
        private readonly IReferenceUsageDetector m_ReferenceUsageDetector;

        public FCommunicationNewAccessCheckTask(IReferenceUsageDetector referenceUsageDetector)
        {
            m_ReferenceUsageDetector = referenceUsageDetector ?? throw new ArgumentNullException(nameof(referenceUsageDetector));
        }

        /// <inheritdoc />
        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.MainCompile;

        /// <inheritdoc />
        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            // Plain trees are only available on the source-tree context, so any other context type
            // is rejected with an ArgumentException instead of being checked partially.
            if (!(context is IFastCommissioningCheckContextWithSourceTree contextWithSourceTree))
            {
                throw new ArgumentException("Check expected the context to be of type 'IFastCommissioningCheckContextWithSourceTree'");
            }

            var blockNamesToCheck = new HashSet<string>();
            // Names are gathered into a set, so two F-communications sharing a schema name yield
            // one entry, and later membership tests are by name only.
            context.FCpu.FCommunications.ForEach(t => blockNamesToCheck.Add(t.Schema.Name));
            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();
            // Cleared so that GetBlockByName rebuilds the lookup from this context's F-CPU rather
            // than reusing blocks from an earlier run.
            m_BlocksLookup = null;

            foreach (IPlainTree plainTree in contextWithSourceTree.PlainTrees)
            {
                // Only instances in this tree whose function block is one of the F-communication
                // schemas are passed to the detector.
                IList<InstanceReference> calledBlockInstances = GetCalledBlocksInstances(plainTree, blockNamesToCheck);
                var foundInconsistencies = m_ReferenceUsageDetector.DetectUsagesOfGivenInstancesWhichAreNotReferencedBySpecifiedBlocks(
                    blockNamesToCheck,
                    plainTree.Runtimegroup.AssociatedFobSplits,
                    calledBlockInstances);
                // The F-CPU is passed along so that single-instance errors can be anchored to a
                // block found by name, falling back to the CPU.
                feedbackEntries.AddRange(CreateFeedbackEntryForInvalidCommunicationAccess(context.FCpu, context.FeedbackEntryRoot, foundInconsistencies));
            }

            return feedbackEntries;
        }

        /// <summary>
        /// Walks every instance of the tree and keeps it only when its function block carries a
        /// communication cover schema extension and its name is in the given set. Multi-instances
        /// are resolved through TryGetMultiInstanceBlock, and single instances only count when
        /// their data block is an instance data block. Unresolvable multi-instances and other data
        /// blocks are skipped silently.
        /// </summary>
        private IList<InstanceReference> GetCalledBlocksInstances(IPlainTree plainTree, IEnumerable<string> blockNamesToCheck)
        {
            IList<InstanceReference> foundReferences = new List<InstanceReference>();
            foreach (IHasInstance instance in plainTree.GetAllInstances())
            {
                if (instance.HasMultiInstance)
                {
                    // If the multi-instance's function block cannot be resolved, the instance is
                    // ignored rather than reported.
                    if (instance.MultiInstance.TryGetMultiInstanceBlock(out var functionBlock))
                    {
                        if (functionBlock.HasBlockExtension && functionBlock.BlockExtension is ICommunicationCoverSchema)
                        {
                            if (blockNamesToCheck.Contains(functionBlock.Name))
                            {
                                // The multi-instance form records the instance's full name, the
                                // containing block and the called function block, which later
                                // marks the reference as a multi-instance.
                                foundReferences.Add(new InstanceReference(instance.MultiInstance.FullName, instance.MultiInstance.Block, functionBlock));
                            }
                        }
                    }
                }
                else
                {
                    // Data blocks that are not instance data blocks cannot be cover instances and
                    // are skipped.
                    if (instance.DataBlock is IFInstanceDataBlock idb)
                    {
                        if (idb.FunctionBlock.FBlockExtension is ICommunicationCoverSchema)
                        {
                            if (blockNamesToCheck.Contains(idb.FunctionBlock.Name))
                            {
                                // For single instances, the recorded name is the instance data
                                // block's own name, which GetBlockByName later uses as the lookup
                                // key.
                                foundReferences.Add(new InstanceReference(idb.Name, idb.FunctionBlock));
                            }
                        }
                    }
                }
            }

            return foundReferences;
        }

        /// <summary>
        /// Yields one error per reported reference. A multi-instance error is attached to its
        /// containing block and names the instance as container plus instance, for example
        /// "FB_Main" and "Comm1" give "FB_Main.Comm1". A single-instance error is attached to the
        /// block with the instance's name, or to the F-CPU if no such block exists.
        /// </summary>
        protected IEnumerable<IFeedbackEntry> CreateFeedbackEntryForInvalidCommunicationAccess(
            IFCpu fCpu,
            IFeedbackEntry parentFeedbackEntry,
            IEnumerable<InstanceReference> foundProblems)
        {
            foreach (var foundProblem in foundProblems)
            {
                if (foundProblem.IsMultiInstance)
                {
                    yield return FeedbackEntryFactory.CreateFeedbackEntry(parentFeedbackEntry,
                        Siemens.Automation.CommonServices.MessageClass.Error,
                        Interface.FeedbackMessage.FastCommissioningBlockMayNotAccessCommunicationBlock,
                        foundProblem.MultiInstanceBlock,
                        foundProblem.CalledBlock.Name,
                        foundProblem.MultiInstanceBlock.Name + "." + foundProblem.Name);
                }
                else
                {
                    yield return FeedbackEntryFactory.CreateFeedbackEntry(parentFeedbackEntry,
                        Siemens.Automation.CommonServices.MessageClass.Error,
                        Interface.FeedbackMessage.FastCommissioningBlockMayNotAccessCommunicationBlock,
                        GetBlockByName(fCpu, foundProblem.Name),
                        foundProblem.CalledBlock.Name,
                        foundProblem.Name);
                }
            }
        }

        private IFObject GetBlockByName(IFCpu fCpu, string instanceName)
        {
            // The lookup is built once per check run and reused within it, so it reflects
            // the blocks of the F-CPU being checked. Add throws on a duplicate block name.
            if (m_BlocksLookup == null)
            {
                m_BlocksLookup = new Dictionary<string, IFObject>();
                fCpu.FailsafeProgram.GetAllFBlocks().ForEach(t => { m_BlocksLookup.Add(t.Name, t); });
            }

            // An instance name that matches no F-block falls back to the F-CPU itself as the
            // object the error is attached to.
            return !m_BlocksLookup.ContainsKey(instanceName) ? fCpu : m_BlocksLookup[instanceName];
        }
    }
}
