using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration.Factory;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Rebuilds the offline hardware-side data of an uploaded F-CPU in a fixed order: hardware
    /// signatures, software signature check, module model, cover model, tag and constant caches,
    /// then KHP storage patching. Any failing step stops the run and returns false.
    /// </summary>
    internal class HardwareBasedUploadRegenerator : IHardwareBasedUploadRegenerator
    {
        /// <summary>
        /// The cover regenerator factory
        /// </summary>
        private readonly ICoverRegeneratorFactory m_CoverRegeneratorFactory;
        /// <summary>
        /// The hardware part fcpu signing
        /// </summary>
        private readonly IFCpuSigning m_FCpuSigning;
        /// <summary>
        /// contains all UDT technology objects (FTags)
        /// as an identifier is used the name of the tag not the name of the variable
        /// </summary>
        private readonly IDictionary<string, ITag> m_UdtFTags;
        /// <summary>
        /// contains all used global Constants
        /// as an identifier is used the name of the global constant
        /// </summary>
        private IRestoringUsedObjectsCollector m_RestoringUsedObjectsCollector;

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareBasedUploadRegenerator" /> class.
        /// </summary>
        /// <param name="coverRegeneratorFactory">The cover regenerator factory.</param>
        /// <param name="fCpuSigning">The hardware part fcpu signing.</param>
        internal HardwareBasedUploadRegenerator(ICoverRegeneratorFactory coverRegeneratorFactory, IFCpuSigning fCpuSigning)
        {
            m_CoverRegeneratorFactory = coverRegeneratorFactory;
            m_FCpuSigning = fCpuSigning;
            // Ordinal comparison, so tag names that differ only in case are separate keys and
            // lookups must match the name exactly.
            m_UdtFTags = new Dictionary<string, ITag>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Regenerates the specified fcpu.
        /// </summary>
        /// <param name="fCpu">The fcpu.</param>
        /// <param name="allFBlocksWithInterfaceSignature">All fblocks with interface signature.</param>
        /// <param name="moduleModelLifecycle">The module Model lifecycle.</param>
        /// <param name="storageTransferStorage">The storage transfer storage.</param>
        /// <param name="programInfo">The program information signatures.</param>
        /// <param name="restoringUsedObjectsCollector">The restoring used objects collector, which may updated global tag signatures an executability etc.</param>
        /// <param name="signatureSupport">The signature support.</param>
        /// <returns>True if successfully regenerated.</returns>
        public bool Regenerate(IFCpu fCpu, IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature, IModuleModelLifecycle moduleModelLifecycle,IStorageTransferStorage storageTransferStorage, IFailsafeProgramInfo programInfo, IRestoringUsedObjectsCollector restoringUsedObjectsCollector, IUploadSignatureSupport signatureSupport)
        {
            // Caches from an earlier run are dropped first, so a run that returns false early
            // leaves them empty rather than holding data from another CPU.
            ClearGlobalDependantTags();
            if (!signatureSupport.TryUpdateHardwareSignatures(fCpu,m_FCpuSigning))
            {
                return false;
            }

            // A software signature reset on discrepancy counts as failure, so the module and cover
            // models are never rebuilt for a program whose signatures do not match.
            if (signatureSupport.HasSoftwareSignatureResetOnDiscrepancy(fCpu, programInfo, m_FCpuSigning))
            {
                return false;
            }
            if (!moduleModelLifecycle.TryUpdate(fCpu, out IEnumerable<IFModule> fModules))
            {
                return false;
            }
            // The fModules from the module model update are passed on here and to PatchKhpStorage,
            // so the cover model and the byte map use the same module set.
            if (!RegenerateCoverModel(allFBlocksWithInterfaceSignature.Keys, fCpu, fModules))
            {
                return false;
            }
            // The tag and constant caches are filled only after every earlier step has succeeded;
            // GetUdtTagFromIdent and GetBlTag depend on them.
            UpdateFTags(fCpu);
            // This throws if a collector is still held, so ClearGlobalDependantTags must have run
            // before it; Regenerate does that on its first line.
            UpdateGlobalConstants(restoringUsedObjectsCollector);
            // The blocks come from the program itself, not from the upload dictionary's keys, so
            // every block in the program is checked for patching.
            if (!PatchKhpStorage(fCpu.FailsafeProgram.GetAllFBlocks(), fModules, storageTransferStorage))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Gets the udt tag from the ident.
        /// </summary>
        /// <param name="iecplIdent">The dataobject.</param>
        /// <returns>The matching tag or null.</returns>
        public ICoreObject GetUdtTagFromIdent(ISimpleAccess iecplIdent)
        {
            if (iecplIdent == null)
            {
                throw new ArgumentNullException(nameof(iecplIdent));
            }

            // When nothing is cached (before Regenerate or after a clear), the lookup returns null
            // without reading the ident's name.
            if (m_UdtFTags.Count == 0)
            {
                return null;
            }

            string nameForSearch;
            // For a structured access, only the first access object's name, the tag name, is used,
            // so every member access of one UDT tag maps to the same cached tag.
            if (iecplIdent is IStructuredTagAccess tagIdent)
            {
                nameForSearch = tagIdent.AccessObjects[0].Name;
            }
            else
            {
                nameForSearch = iecplIdent.Name;
            }
            if (!m_UdtFTags.TryGetValue(nameForSearch, out ITag fTag))
            {
                return null;
            }
            return fTag.ExtractEncapsulatedCoreObject();
        }

        public IBLTag GetBlTag(IGlobalConstant globalConstant)
        {
            // Only valid after Regenerate has stored a collector; before that, or after
            // ClearGlobalDependantTags, the field is null and this line throws
            // NullReferenceException.
            if (m_RestoringUsedObjectsCollector.AllGlobalConstantsByName.TryGetValue(globalConstant.Name, out ICoreObject constantCoreObject))
            {
                return constantCoreObject.GetService<IBLTag>();
            }
            return null;
        }

        /// <summary>
        /// Clears the global dependant tags, i.e., tags which can depend on other global values.
        /// </summary>
        public void ClearGlobalDependantTags()
        {
            m_UdtFTags.Clear();
            // Setting the collector to null is what lets the next UpdateGlobalConstants accept a
            // new one without throwing.
            m_RestoringUsedObjectsCollector = null;
        }

        /// <summary>
        /// Updates the ftags caches.
        /// </summary>
        /// <param name="fCpu">The fcpu.</param>
        private void UpdateFTags(IFCpu fCpu)
        {
            // Turned into a set so a tag linked to more than one module is revalidated and cached
            // only once.
            var allAssociatedTags = fCpu.FModules.SelectMany(module => module.GetAssociatedTags()).ToHashSet();

            foreach (var tag in allAssociatedTags)
            {
                // Tags are revalidated before the UDT type check, so IsTagOfTypeUdt sees the
                // current state.
                tag.RevalidateState(true);
            }
            allAssociatedTags.Where(tag => tag.IsTagOfTypeUdt(true))
                .ForEach(t =>
                {
                    // Add throws on a duplicate name, so two different UDT tags with the same name
                    // abort the regeneration.
                    m_UdtFTags.Add(t.Name, t);
                });
        }

        /// <summary>
        /// Updates the global constants caches.
        /// </summary>
        /// <param name="restoringUsedObjectsCollector">The restoring used objects collector.</param>
        /// <exception cref="InvalidOperationException">m_RestoringUsedObjectsCollector has pending actions for</exception>
        private void UpdateGlobalConstants(IRestoringUsedObjectsCollector restoringUsedObjectsCollector)
        {
            if (m_RestoringUsedObjectsCollector != null)
            {
                throw new InvalidOperationException($"{nameof(m_RestoringUsedObjectsCollector)} has pending actions for");
            }
            m_RestoringUsedObjectsCollector = restoringUsedObjectsCollector;
        }

        /// <summary>
        /// Regenerates the cover model.
        /// </summary>
        /// <param name="allFBlocks">All fblocks.</param>
        /// <param name="fCpu">The fcpu.</param>
        /// <param name="fModules">The fmodules.</param>
        /// <returns>True if the cover model could be regenerated</returns>
        private bool RegenerateCoverModel(IEnumerable<IFBlock> allFBlocks, IFCpu fCpu, IEnumerable<IFModule> fModules)
        {
            return m_CoverRegeneratorFactory.CreateCoverRegenerator(fCpu, allFBlocks, fModules).Regenerate();
        }

        /// <summary>
        /// Patches transfer in the khp memory in module lds.
        /// </summary>
        /// <param name="allFBlocks">All fblocks.</param>
        /// <param name="fModules">The fmodules.</param>
        /// <param name="storageTransferStorage">The storage transfer storage.</param>
        /// <returns>True on success.</returns>
        private bool PatchKhpStorage(IEnumerable<IFBlock> allFBlocks, IEnumerable<IFModule> fModules, IStorageTransferStorage storageTransferStorage)
        {
            if (!TryGetFModulesByBytes(fModules, out IDictionary<uint, IFModule> fModuleBytes))
            {
                return false;
            }

            // All stops at the first block whose patch fails, so blocks after it are left
            // unpatched and false is returned.
            return allFBlocks.All(t => storageTransferStorage.PatchStorageIfNeccessaryFor(t, fModuleBytes));
        }

        /// <summary>
        /// Tries the get fmodules by bytes.
        /// </summary>
        /// <param name="fModules">The fmodules.</param>
        /// <param name="fModuleBytes">The fmodule bytes.</param>
        /// <returns>True on successful completion.</returns>
        private bool TryGetFModulesByBytes(IEnumerable<IFModule> fModules, out IDictionary<uint, IFModule> fModuleBytes)
        {
            // Maps each byte address a module takes up to that module; each byte may belong to
            // only one module.
            fModuleBytes = new Dictionary<uint, IFModule>();

            foreach (IFModule fModule in fModules)
            {
                IFModuleAddressLogic addressLogic = fModule.AddressLogic;
                IFailsafeAddress pStartAddrInput = addressLogic.GetStartAddress(OperandRange.E);
                uint startPosByte = Convert.ToUInt32(pStartAddrInput.ByteAdr);

                IFailsafeAddress pStartAddrOutput = addressLogic.GetStartAddress(OperandRange.A);
                // The map assumes input and output areas start at the same byte; a module where
                // they differ stops the whole mapping.
                if (!pStartAddrInput.Equals(pStartAddrOutput))
                {
                    Debug.Assert(false, "pStartAddrInput should equal pStartAddrOutput.");
                    return false;
                }

                //Find the isb where the module finishes and the ost is filled first and add the address to the dictionary which contains all addresses relevant for the knowhow protection organization block khp(1)
                IFailsafeAddress pEndAddrInput = addressLogic.GetEndAddress(OperandRange.E, pStartAddrInput);
                IFailsafeAddress pEndAddrOutput = addressLogic.GetEndAddress(OperandRange.A, pStartAddrOutput);
                // The range runs to the later of the two end addresses. Example: start 10, input
                // end 13, output end 15 gives bytes 10 to 15, six entries, all pointing to this
                // module.
                IFailsafeAddress pTotalEndAddr = pEndAddrInput.IsGte(pEndAddrOutput) ? pEndAddrInput : pEndAddrOutput;
                uint totalEndPos = Convert.ToUInt32(pTotalEndAddr.ByteAdr);

                // Both bounds are inclusive, so a module whose start and end byte are the same
                // still gets one entry.
                for (uint byteCount = startPosByte; byteCount <= totalEndPos; byteCount++)
                {
                    // Overlapping address ranges are not expected here; if one shows up in a
                    // release build, where the assert does nothing, the method still returns
                    // false.
                    if (fModuleBytes.ContainsKey(byteCount))
                    {
                        Debug.Assert(false, "ByteNumber must not appear twice."); //Address space is checked beforehand
                        return false;
                    }
                    else
                    {
                        fModuleBytes.Add(byteCount, fModule);
                    }
                }
            }
            return true;
        }
    }
}
