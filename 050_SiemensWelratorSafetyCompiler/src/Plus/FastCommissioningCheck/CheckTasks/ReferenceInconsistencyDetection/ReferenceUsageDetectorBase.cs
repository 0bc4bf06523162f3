/*
 * Finds mismatches between instances and the blocks that should reference them, with the block
 * kinds chosen by a subclass through three hooks. The main check splits the candidate references
 * by IsMultiInstance. Single instances are matched by name against the instance data blocks
 * returned by GetFobReferencedUserBlocks and kept by IsRelevantIdb. Multi-instances are matched
 * against the FEPI data-block accesses kept by IsRelevantMultiInstance. Unmatched candidates are
 * returned as missing, while two further checks list relevant fail-safe invalid references and the
 * relevant instance data blocks that blocks do reference.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal abstract class ReferenceUsageDetectorBase : IReferenceUsageDetector
    {
        /// <summary>
        /// Decides whether an instance data block belongs to the checked block types; both the
        /// referenced-block listing and the missing-instance check rely on it.
        /// </summary>
        protected abstract bool IsRelevantIdb(IFInstanceDataBlock fInstanceDataBlock, HashSet<string> relevantBlockNames);

        protected abstract bool IsRelevantMultiInstance(IFDataMember miDataMember, HashSet<string> relevantBlockNames);

        protected abstract IEnumerable<IFBlock> GetFobReferencedUserBlocks(IEnumerable<IFBlock> blocksWhichShallReferenceInstance);
        
        /// <summary>
        /// The result lists the non-multi-instance misses first and the multi-instance misses after
        /// them; each candidate is tested in only one pass, because the two passes filter on
        /// opposite values of IsMultiInstance.
        /// </summary>
        public IEnumerable<InstanceReference> DetectUsagesOfGivenInstancesWhichAreNotReferencedBySpecifiedBlocks(HashSet<string> relevantCalledBlockNames, IEnumerable<IFBlock> blocksWhichShallReferenceInstance, IList<InstanceReference> instanceReferencesToCheck)
        {
            var foundMissingReferences = new List<InstanceReference>();

            foundMissingReferences.AddRange(DetectIdbsOfGivenTypesWhichAreNotReferencedBySpecifiedBlock(relevantCalledBlockNames, instanceReferencesToCheck, blocksWhichShallReferenceInstance));
            foundMissingReferences.AddRange(DetectMIsOfGivenTypesWhichAreNotReferencedBySpecifiedBlock(relevantCalledBlockNames, instanceReferencesToCheck, blocksWhichShallReferenceInstance));

            return foundMissingReferences;
        }

        public IEnumerable<MissingInstanceReference> DetectUsagesOfInvalidInstancesWhichAreReferencedBySpecifiedBlocks(HashSet<string> relevantCalledBlockNames, IEnumerable<IFBlock> blocksToCheckForInvalidReferences)
        {
            IList<MissingInstanceReference> foundMissingReferences = new List<MissingInstanceReference>();

            foreach (var blockToCheck in blocksToCheckForInvalidReferences)
            {
                foundMissingReferences.AddRange(DetectInvalidIdbsOfGivenTypesWhichAreReferencedBySpecifiedBlock(relevantCalledBlockNames, blockToCheck));
            }

            return foundMissingReferences;
        }
        
        /// <summary>
        /// Lazy query: nothing runs until it is enumerated, and nothing removes duplicates, so an
        /// instance data block referenced by several blocks appears once for each of them.
        /// </summary>
        public IEnumerable<IFInstanceDataBlock> DetectIdbsOfGivenTypesWhichAreReferencedBySpecifiedBlocks(HashSet<string> relevantCalledBlockNames, IEnumerable<IFBlock> blocksToCheckForReferences)
        {
            return blocksToCheckForReferences
                .SelectMany(b => b.UsedReferences(BlockReferenceType.Instance, false).AllUserFBlocks.OfType<IFInstanceDataBlock>())
                .Where(t => IsRelevantIdb(t, relevantCalledBlockNames));
        }

        private IEnumerable<MissingInstanceReference> DetectInvalidIdbsOfGivenTypesWhichAreReferencedBySpecifiedBlock(HashSet<string> blockNamesToCompare, IFBlock blockToCheck)
        {
            // Every block passed in must be an IFCodeBlock, because the cast throws for any other
            // block.
            return ((IFCodeBlock)blockToCheck).InvalidBlockReferences
                .Select(t => t.Ident)
                .Where(t => t.IsFailSafe && blockNamesToCompare.Contains(t.TypeName))
                .Select(t => new MissingInstanceReference(t.Name, t.TypeName));
        }

        private IEnumerable<InstanceReference> DetectMIsOfGivenTypesWhichAreNotReferencedBySpecifiedBlock(HashSet<string> blockNamesToCompare, IList<InstanceReference> instanceReferencesToCheck,
            IEnumerable<IFBlock> blocksWhichShallReferenceInstance)
        {

            // Materialized once, so the relevance hook runs a single time rather than once for
            // each candidate tested by the Any below.
            var allMisCalledByRefBlock = blocksWhichShallReferenceInstance
                .SelectMany(b => b.UsedReferences(BlockReferenceType.FEPI, false).OfType<IFDataBlockAccessReference>().Where(t => t.DataMember.IsMultiInstance).Where(t => IsRelevantMultiInstance(t.DataMember, blockNamesToCompare))).ToList();

            return instanceReferencesToCheck
                .Where(t => t.IsMultiInstance)
                .Where(t => !HasMatchingMIUsageInRefBlock(t, allMisCalledByRefBlock));
        }

        private IEnumerable<InstanceReference> DetectIdbsOfGivenTypesWhichAreNotReferencedBySpecifiedBlock(HashSet<string> blockNamesToCompare, IList<InstanceReference> instanceReferencesToCheck,
            IEnumerable<IFBlock> blocksWhichShallReferenceInstance)
        {
            // Not materialized: the hook query and relevance filter run again for each candidate
            // checked by HasMatchingBlockUsageInRefBlock.
            IEnumerable<IFInstanceDataBlock> allIdbsCalledByRefBlock = GetFobReferencedUserBlocks(blocksWhichShallReferenceInstance)
                .OfType<IFInstanceDataBlock>()
                .Where(t => IsRelevantIdb(t, blockNamesToCompare));

            return instanceReferencesToCheck.Where(t => !t.IsMultiInstance).Where(t => !HasMatchingBlockUsageInRefBlock(t, allIdbsCalledByRefBlock));
        }

        private bool HasMatchingMIUsageInRefBlock(InstanceReference instanceReference, IEnumerable<IFDataBlockAccessReference> refBlockCalledMiNames)
        {
            // A match needs the member's full name to equal the reference name and its owning
            // block's name to equal the reference's multi-instance block name. For example, member
            // "X.inst" in block "A" matches only a reference named "X.inst" whose
            // MultiInstanceBlock is "A". HasBlock is tested first so that Block is read only when
            // present.
            return refBlockCalledMiNames.Any(t => t.DataMember.FullName == instanceReference.Name
                && t.DataMember.HasBlock
                && t.DataMember.Block.Name == instanceReference.MultiInstanceBlock.Name);
        }

        private bool HasMatchingBlockUsageInRefBlock(InstanceReference instanceReference, IEnumerable<IFInstanceDataBlock> refBlockCalledInstanceNames)
        {
            // Matching uses the exact, case-sensitive name only.
            return refBlockCalledInstanceNames.Any(t => t.Name == instanceReference.Name);
        }

    }
}
