/*
 * For each plain tree in a source-tree context, this code collects the instances of library blocks
 * whose names are in BlockNamesToCheck, either as multi-instances inside another block or as
 * instance data blocks. It then asks the reference usage detector which of those instances are not
 * referenced by the listed blocks in the tree's AssociatedFobSplits, and reports one error per
 * such instance. Subclasses only supply the name set. The error's path object is the containing
 * block for a multi-instance, or the instance data block found by name through a lookup that is
 * rebuilt for each Check call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal abstract class AddedLibraryBlocksCheckTaskBase : IFastCommissioningCheckTask
    {
        private readonly IReferenceUsageDetector m_ReferenceUsageDetector;
        /// <summary>
        /// Built lazily on first lookup and reset at the start of each check, so it holds the
        /// blocks of the F-CPU being checked.
        /// </summary>
        private IDictionary<string, IFObject> m_BlocksLookup;

        /// <summary>
        /// Matched with Contains against the called block's Name using the default string comparer,
        /// so names must match exactly, including case.
        /// </summary>
        protected abstract HashSet<string> BlockNamesToCheck { get; }

        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.MainCompile;

        protected AddedLibraryBlocksCheckTaskBase(IReferenceUsageDetector referenceUsageDetector)
        {
            m_ReferenceUsageDetector = referenceUsageDetector ?? throw new ArgumentNullException(nameof(referenceUsageDetector));
        }

        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            // Only this context type carries PlainTrees, so any other context fails here with an
            // ArgumentException instead of quietly yielding no entries.
            if (!(context is IFastCommissioningCheckContextWithSourceTree contextWithSourceTree))
            {
                throw new ArgumentException($"{nameof(Check)} expected the context to be of type '{nameof(IFastCommissioningCheckContextWithSourceTree)}'");
            }
            
            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();
            // Cleared so that a lookup filled from an earlier F-CPU is not reused; GetBlockByName
            // refills it only if a non-multi-instance error needs a path object.
            m_BlocksLookup = null;
            foreach (IPlainTree tree in contextWithSourceTree.PlainTrees)
            {
                var calledLibBlocksInstances = GetCalledLibraryBlocksInstances(tree);
                // The detector receives the name set, the tree's fob splits and the collected
                // instances; whatever it returns is treated as lacking the required reference and
                // turned into errors.
                var instancesWithoutFobCall = m_ReferenceUsageDetector.DetectUsagesOfGivenInstancesWhichAreNotReferencedBySpecifiedBlocks(
                    BlockNamesToCheck,
                    tree.Runtimegroup.AssociatedFobSplits, 
                    calledLibBlocksInstances);


                feedbackEntries.AddRange(CreateFeedbackEntryForMissingFobCall(context.FCpu, context.FeedbackEntryRoot, instancesWithoutFobCall));
            }

            return feedbackEntries;
        }

        private IList<InstanceReference> GetCalledLibraryBlocksInstances(IPlainTree plainTree)
        {
            IList<InstanceReference> calledLibBlocksInstances = new List<InstanceReference>();
            foreach (IHasInstance hasInstance in plainTree.GetAllInstances())
            {
                // A multi-instance lives inside another block, so its full name and that
                // containing block are both recorded so the error can point at the container.
                if (hasInstance.HasMultiInstance)
                {
                    // If the called block cannot be resolved, has no extension, is not a library
                    // block or is not in the name set, the instance is skipped without feedback.
                    if (hasInstance.MultiInstance.TryGetMultiInstanceBlock(out var calledBlock) && calledBlock.HasBlockExtension && calledBlock.BlockExtension is IFLibraryBlock && BlockNamesToCheck.Contains(calledBlock.Name))
                    {
                        calledLibBlocksInstances.Add(new InstanceReference(hasInstance.MultiInstance.FullName, hasInstance.MultiInstance.Block, calledBlock));
                    }
                }
                else if (hasInstance.DataBlock is IFInstanceDataBlock idb && idb.FunctionBlock.FBlockExtension is IFLibraryBlock && BlockNamesToCheck.Contains(idb.FunctionBlock.Name))
                {
                    calledLibBlocksInstances.Add(new InstanceReference(hasInstance.DataBlock.Name, idb.FunctionBlock));
                }
            }

            return calledLibBlocksInstances;
        }

        private IEnumerable<IFeedbackEntry> CreateFeedbackEntryForMissingFobCall(
            IFCpu fCpu,
            IFeedbackEntry parentFeedbackEntry,
            IEnumerable<InstanceReference> notFobCalledInstances)
        {
            foreach (var instance in notFobCalledInstances)
            {
                if (instance.IsMultiInstance)
                {
                    // The message text joins the container and instance names, for example
                    // container Main and instance T1 give "Main.T1".
                    yield return FeedbackEntryFactory.CreateFeedbackEntry(parentFeedbackEntry, MessageClass.Error, FeedbackMessage.FastCommissioningCheckMissingFobCall, instance.MultiInstanceBlock, instance.CalledBlock.Name, $"{instance.MultiInstanceBlock.Name}.{instance.Name}");
                }
                else
                {
                    // GetBlockByName finds the instance data block by its name, or falls back to
                    // the CPU when no block has that name.
                    yield return FeedbackEntryFactory.CreateFeedbackEntry(parentFeedbackEntry, MessageClass.Error, FeedbackMessage.FastCommissioningCheckMissingFobCall, GetBlockByName(fCpu, instance.Name), instance.CalledBlock.Name, instance.Name);
                }
            }
        }

        /// <summary>
        /// On the first call it fills the dictionary from every F-block of the program;
        /// Dictionary.Add throws on a repeated key, so block names must be unique.
        /// </summary>
        private IFObject GetBlockByName(IFCpu fCpu, string instanceName)
        {
            if (m_BlocksLookup == null)
            {
                m_BlocksLookup = new Dictionary<string, IFObject>();
                fCpu.FailsafeProgram.GetAllFBlocks().ForEach(t => m_BlocksLookup.Add(t.Name, t));
            }

            if (!m_BlocksLookup.ContainsKey(instanceName))
            {
                return fCpu;
            }

            return m_BlocksLookup[instanceName];
        }
    }
}
