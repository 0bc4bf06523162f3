using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
    /// <summary>
    /// Restores software and interface signatures after an upload and records the objects the
    /// program uses. Per-CPU state is saved in UpdateSignatues and must be finished with
    /// FinalizeFor.
    /// </summary>
    internal class OfflineBasedUploadSignatureRegenerator : IOfflineBasedUploadSignatureRegenerator
    {
        /// <summary>
        /// Temporal internal class used to save things like id from used object until all recalculation are done
        /// </summary>
        private class SavedUsedObjects
        {
            /// <summary>
            /// Sets are kept as they are, not copied; FinalizeFor adds to them and then stores
            /// them.
            /// </summary>
            internal HashSet<ObjectId> SavedUsedObjectIds { get;}
            internal HashSet<ObjectId> SavedUsedObjectIdsBlockNumberRelated { get; }
            internal HashSet<TypeId> SavedUsedTypeIds { get; }
            internal Dictionary<Guid, HashSet<Guid>> SavedUsedLibraryGuids { get;  }

            internal IEnumerable<IFBlock> BlocksToRecheck { get; }
            /// <summary>
            /// Saves the used nvt ids used in unlinked blocks.
            /// </summary>
            /// <value>
            /// The saved used NVT IDS.
            /// </value>
            internal HashSet<string> SavedUsedNvtIds { get; }

            internal SavedUsedObjects(
                HashSet<ObjectId> savedUsedObjectIds,
                HashSet<ObjectId> savedUsedObjectIdsBlockNumberRelated,
                HashSet<TypeId> savedUsedTypeIds,
                Dictionary<Guid,
                HashSet<Guid>> savedUsedLibraryGuids,
                IEnumerable<IFBlock> blocksToRecheck,
                HashSet<string> savedUsedNvtIds)
            {
                SavedUsedObjectIds = savedUsedObjectIds;
                SavedUsedObjectIdsBlockNumberRelated = savedUsedObjectIdsBlockNumberRelated;
                SavedUsedTypeIds = savedUsedTypeIds;
                SavedUsedLibraryGuids = savedUsedLibraryGuids;
                SavedUsedNvtIds = savedUsedNvtIds;
                BlocksToRecheck = blocksToRecheck;
            }
        }
        /// <summary>
        /// The used object memory for all objects
        /// </summary>
        private readonly IDictionary<IFCpu, SavedUsedObjects> m_UsedObjectsMemory;
        /// <summary>
        /// The consistency change listener
        /// </summary>
        private readonly IFailsafeStartupChangeListener m_ConsistencyChangeListener;
        /// <summary>
        /// The failsafe signature service
        /// </summary>
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;
        /// <summary>
        /// The change listener bl factory
        /// </summary>
        private readonly IChangeListenerBlFactory m_ChangeListenerBlFactory;
        /// <summary>
        /// The master of consistency check
        /// </summary>
        private readonly IOverallSignatureEvent m_OverallSignatureEvent;
        /// <summary>
        /// The tree builder
        /// </summary>
        private readonly ITreeBuilder m_TreeBuilder;
        /// <summary>
        /// The fcpu signing
        /// </summary>
        private readonly IFCpuSigning m_FCpuSigning;

        /// <summary>
        /// Initializes a new instance of the OfflineBasedUploadSignatureRegenerator class.
        /// </summary>
        /// <param name="consistencyChangeListener"></param>
        /// <param name="failsafeSignatureService"></param>
        /// <param name="changeListenerBlFactory"></param>
        /// <param name="overallSignatureEvent"></param>
        /// <param name="treeBuilder"></param>
        /// <param name="fCpuSigning">The fcpu signing.</param>
        internal OfflineBasedUploadSignatureRegenerator(IFailsafeStartupChangeListener consistencyChangeListener, IFailsafeSignatureService failsafeSignatureService, IChangeListenerBlFactory changeListenerBlFactory, IOverallSignatureEvent overallSignatureEvent, ITreeBuilder treeBuilder, IFCpuSigning fCpuSigning)
        {
            m_UsedObjectsMemory = new Dictionary<IFCpu, SavedUsedObjects>();
            m_ConsistencyChangeListener = consistencyChangeListener;
            m_FailsafeSignatureService = failsafeSignatureService;
            m_ChangeListenerBlFactory = changeListenerBlFactory;
            m_OverallSignatureEvent = overallSignatureEvent;
            m_TreeBuilder = treeBuilder;
            m_FCpuSigning = fCpuSigning;
        }

        /// <summary>
        /// Resets signatures before any DownloadOffline was performed.
        /// </summary>
        /// <param name="fCpu">The fcpu.</param>
        public void ResetSignatures(IFCpu fCpu)
        {
            IFProgram fsProgram = fCpu.FailsafeProgram;
            // All six values are set to zero here and checked again after the signing reset, so a
            // reset that reports success but leaves a nonzero value still throws.
            fsProgram.OverallSignature = 0;
            fsProgram.OverallSystemSignature = 0;
            fCpu.FunctionalSoftwareSignatureActual = 0;
            fCpu.CommunicationAddressSignature = 0;
            fCpu.FunctionalHardwareSignatureActual = 0;
            fCpu.SystemHardwareSignatureActual = 0;

            if (!m_FCpuSigning.ResetSignatures(fCpu.ExtractEncapsulatedCoreObject())
                || fsProgram.OverallSignature != 0
                || fsProgram.OverallSystemSignature != 0
                || fCpu.FunctionalSoftwareSignatureActual != 0
                || fCpu.CommunicationAddressSignature != 0
                || fCpu.FunctionalHardwareSignatureActual != 0
                || fCpu.SystemHardwareSignatureActual != 0)
            {
                throw new InvalidOperationException("Could not reset signatures");
            }
        }

        /// <summary>
        /// Updates the (partial) signatues which depend on the functional software and the onlineFCC.
        /// Updates all the InterfaceSignatureVisibleFromOuter of the used fblocks from the plain tree.
        /// </summary>
        /// <param name="fCpu">The fcpu, of which the signatures should be updated.</param>
        /// <param name="overallFunctionalSignature">The overall functional signature.</param>
        /// <param name="onlineFccConfig">The onlinefcc, which must fit to the calculated ones</param>
        /// <param name="allFBlocksWithInterfaceSignature">All fblocks of all grps with the interface signature from upload.</param>
        /// <param name="programInfo">The program information signatures.</param>
        /// <param name="signatureSupport">The signature support.</param>
        /// <param name="restoringUsedObjectsCollector">The restoring used objects collector.</param>
        /// <returns>True if the update succeeded.</returns>
        public bool UpdateSignatues(
            IFCpu fCpu,
            uint overallFunctionalSignature,
            uint onlineFccConfig,
            IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature,
            IFailsafeProgramInfo programInfo,
            IUploadSignatureSupport signatureSupport,
            IRestoringUsedObjectsCollector restoringUsedObjectsCollector)
        {
            IFProgram failsafeProgram = fCpu.FailsafeProgram;
            using ITreeEnumeration fMakeTrees = m_TreeBuilder.GetPlainTrees(failsafeProgram.Runtimegroups);
            return UpdateSignatues(failsafeProgram, fMakeTrees, fCpu, overallFunctionalSignature,
                onlineFccConfig, allFBlocksWithInterfaceSignature, programInfo, signatureSupport, restoringUsedObjectsCollector);
        }
        /// <summary>
        /// Updates the (partial) signatues which depend on the functional software and the onlineFCC.
        /// </summary>
        /// <param name="failsafeProgram">The failsafe program.</param>
        /// <param name="fMakeTrees">All trees.</param>
        /// <param name="fcpu">The fcpu.</param>
        /// <param name="overallFunctionalSignature">The overall functional signature.</param>
        /// <param name="onlineFccConfig">The online fccconfig.</param>
        /// <param name="allFBlocksWithInterfaceSignature">All fblocks with interface signature.</param>
        /// <param name="programInfo">The program information.</param>
        /// <param name="signatureSupport">The signature support.</param>
        /// <param name="restoringUsedObjectsCollector">The restoring used objects collector.</param>
        /// <returns>True if success</returns>
        private bool UpdateSignatues(IFProgram failsafeProgram, ITreeEnumeration fMakeTrees, IFCpu fcpu, uint overallFunctionalSignature,
            uint onlineFccConfig,
            IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature,
            IFailsafeProgramInfo programInfo,
            IUploadSignatureSupport signatureSupport,
            IRestoringUsedObjectsCollector restoringUsedObjectsCollector)
        {
            IFailsafeSignatureService failsafeSignatureService = m_FailsafeSignatureService;

            // The software signatures must compare and be set before the library block checksums
            // and the online FCC check, which use the signature service state set up here.
            if (!signatureSupport.TryCompareAndSetSoftwareSignatures(fcpu, programInfo, failsafeSignatureService, fMakeTrees, overallFunctionalSignature))
            {
                return false;
            }

            //Recalculate always signatures of library blocks
            RegenerateLibBlockChecksums(allFBlocksWithInterfaceSignature.Keys, failsafeSignatureService);

            if (!signatureSupport.OnlineFccCorrespondsToCalculatedValue(onlineFccConfig, fcpu, failsafeSignatureService))
            {
                return false;
            }

            if (!signatureSupport.TryRegenerateInterfaceSignatures(allFBlocksWithInterfaceSignature, failsafeProgram, failsafeSignatureService))
            {
                return false;
            }

            // Only reached when every check passed, so used-object memory exists only for CPUs
            // whose signatures were restored.
            ActivateChangeListener(fcpu, failsafeProgram, fMakeTrees, restoringUsedObjectsCollector);
            return true;
        }

        /// <summary>
        /// Finalizes the signature calculations.
        /// </summary>
        /// <param name="fCpu">The fCpu.</param>
        /// <returns>True if no throw occurred.</returns>
        public bool FinalizeFor(IFCpu fCpu)
        {
            // Without an earlier successful UpdateSignatues there is nothing to finalize, and
            // false is returned with nothing stored.
            if (!m_UsedObjectsMemory.TryGetValue(fCpu, out SavedUsedObjects savedUsedObject))
            {
                return false;
            }
            try
            {
                HashSet<ObjectId> savedUsedObjectIds = savedUsedObject.SavedUsedObjectIds;
                HashSet<TypeId> savedUsedTypeIds = savedUsedObject.SavedUsedTypeIds;
                HashSet<string> savedUsedNvtIds = savedUsedObject.SavedUsedNvtIds;

                IRestoringUsedObjectsCollector restoringUsedFObjectsCollector = m_ChangeListenerBlFactory.CreateRestoringUsedFObjectsCollector(fCpu);
                // Tags and constants that could not be resolved earlier are collected now, for the
                // blocks recorded as having unresolvable tag references.
                restoringUsedFObjectsCollector.CollectRemainingTagsAndConstantsForBlockToRecheck(savedUsedObject.BlocksToRecheck);

                //Add the new used objects to found original used objects
                restoringUsedFObjectsCollector.UsedObjectIds.ForEach(t =>
                {
                    // Sets ignore duplicates, so objects found in both passes are stored once.
                    savedUsedObjectIds.Add(t);
                });
                restoringUsedFObjectsCollector.UsedTypeIds.ForEach(t =>
                {
                    savedUsedTypeIds.Add(t);
                });

                // add the restored nvt ids
                restoringUsedFObjectsCollector.UsedNvtIds.ForEach(t =>
                {
                    savedUsedNvtIds.Add(t);
                });
            }
            catch (FailsafeUserException)
            {
                // A FailsafeUserException still reaches the finally block, so the memory entry is
                // removed and what was collected so far is stored.
                return false;
            }
            finally
            {
                //Remove memory because we finished/aborted
                m_UsedObjectsMemory.Remove(fCpu);
                // The consistency event is suspended while storing, so storing the used-objects
                // info does not itself raise a consistency change.
                m_OverallSignatureEvent.SuspendConsistencyChangedEvent(fCpu);
                // The stored set here includes UDT ids, unlike the set stored in
                // ActivateChangeListener, which leaves them out.
                fCpu.FailsafeProgram.StoreUsedObjectsInfo(savedUsedObject.SavedUsedObjectIds,
                                                          savedUsedObject.SavedUsedObjectIdsBlockNumberRelated,
                                                          savedUsedObject.SavedUsedTypeIds,
                                                          savedUsedObject.SavedUsedLibraryGuids,
                                                          savedUsedObject.SavedUsedNvtIds);
                m_OverallSignatureEvent.ResumeConsistencyChangedEvent(fCpu);
            }
            //Check if the signatures of previous upload and the new determined signature are genuine
            return fCpu.FailsafeProgram.OverallSignature != 0;
        }

        /// <summary>
        /// Activates the change listener again.
        /// </summary>
        /// <param name="fCpu">The fcpu.</param>
        /// <param name="failsafeProgram">The failsafe program.</param>
        /// <param name="fMakeTrees">All trees.</param>
        /// <param name="restoringUsedObjectsCollector">The used objects found restoring tags,DBs</param>
        private void ActivateChangeListener(IFCpu fCpu, IFProgram failsafeProgram, ITreeEnumeration fMakeTrees, IRestoringUsedObjectsCollector restoringUsedObjectsCollector)
        {
            IUsedObjectsCollector allUsedObjectsCollector;
            // A second activation without a FinalizeFor in between throws rather than overwriting
            // the saved state.
            if (m_UsedObjectsMemory.TryGetValue(fCpu, out _))
            {
                throw new InvalidOperationException("The used objects memory is already initialized for the fcpu " + fCpu.Name);
            }

            allUsedObjectsCollector = m_ChangeListenerBlFactory.CreateAllUsedObjectsCollector(fMakeTrees, restoringUsedObjectsCollector);
            allUsedObjectsCollector.Collect();
            HashSet<ObjectId> usedObjectIds = allUsedObjectsCollector.UsedObjectIds;
            m_UsedObjectsMemory.Add(fCpu, new SavedUsedObjects(usedObjectIds, allUsedObjectsCollector.UsedObjectIdsBlockNumberRelated,
                allUsedObjectsCollector.UsedTypeIds, allUsedObjectsCollector.UsedLibraryGuids, restoringUsedObjectsCollector.BlocksWithUnresolvableTagRefs, allUsedObjectsCollector.UsedNvtIds));

            // A copy is used, so the saved set keeps the UDT ids while the interim store leaves
            // out the UDTs used by the trees.
            HashSet<ObjectId> usedObjectIdsWithoutUdts = new HashSet<ObjectId>(usedObjectIds);
            fMakeTrees.ForEach(tree =>
            {
                usedObjectIdsWithoutUdts.ExceptWith(tree.UsedUdts.Select(t => t.Id));
            });

            failsafeProgram.StoreUsedObjectsInfo(usedObjectIdsWithoutUdts,allUsedObjectsCollector.UsedObjectIdsBlockNumberRelated, allUsedObjectsCollector.UsedTypeIds, allUsedObjectsCollector.UsedLibraryGuids, allUsedObjectsCollector.UsedNvtIds);
            // Change events are registered only after the used-objects info is stored, so storing
            // it does not reach this listener.
            m_ConsistencyChangeListener.RegisterProgramChangedEvents(fCpu);
        }

        /// <summary>
        /// Recalculates the checksums of all library blocks because they may have changed.
        /// </summary>
        /// <param name="allFBlocks">All fblocks.</param>
        /// <param name="signatureService"></param>
        private void RegenerateLibBlockChecksums(IEnumerable<IFBlock> allFBlocks, IFailsafeSignatureService signatureService)
        {
            // Only blocks with a library extension are recalculated; other blocks keep the
            // signatures from the upload.
            allFBlocks.Where(t => t.HasBlockExtension && t.FBlockExtension is IFLibraryBlock).ForEach(signatureService.CalculateBlockSignature);
        }

    }
}
