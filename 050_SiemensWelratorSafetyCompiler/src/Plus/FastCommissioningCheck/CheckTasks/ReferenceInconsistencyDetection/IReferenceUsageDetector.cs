/*
 * Runs three detections over blocks, each limited to the called block names in
 * relevantCalledBlockNames: instance references the specified blocks do not make, invalid
 * instances they do reference, and instance data blocks of those types that they reference.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal interface IReferenceUsageDetector
    {
        /// <summary>
        /// Only this method receives the instance references to check, as an IList, in addition to
        /// the blocks.
        /// </summary>
        IEnumerable<InstanceReference> DetectUsagesOfGivenInstancesWhichAreNotReferencedBySpecifiedBlocks(
            HashSet<string> relevantCalledBlockNames,
            IEnumerable<IFBlock> blocksWhichShallReferenceInstance,
            IList<InstanceReference> instanceReferencesToCheck);

        IEnumerable<MissingInstanceReference> DetectUsagesOfInvalidInstancesWhichAreReferencedBySpecifiedBlocks(HashSet<string> relevantCalledBlockNames, IEnumerable<IFBlock> blockToCheckForInvalidReferences);

        /// <summary>
        /// Returns the IFInstanceDataBlock objects themselves rather than reference records.
        /// </summary>
        IEnumerable<IFInstanceDataBlock> DetectIdbsOfGivenTypesWhichAreReferencedBySpecifiedBlocks(HashSet<string> relevantCalledBlockNames, IEnumerable<IFBlock> blocksToCheckForReferences);
    }
}
