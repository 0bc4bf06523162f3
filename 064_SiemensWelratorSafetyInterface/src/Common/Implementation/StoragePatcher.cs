using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    /// <summary>
    /// In order to support all three data storages, we created a IStorage interface.
    /// This is needed because we want to access to DataManager if it is needed and we
    /// don't want to drag it with us.
    /// </summary>
    internal class StoragePatcher
    {
        /// <summary>
        /// Checks first if the storage has a valid storage
        /// and save the changes, if necessary.
        /// </summary>
        /// <param name="dataContractStorage"></param>
        /// <param name="fModules"></param>
        /// <returns>True if read and store possible.</returns>
        public bool PatchStorageIfNeccessaryFor(IStorage<IPlainTreeStorage> dataContractStorage, IDictionary<uint, IFModule> fModules)
        {
            // A block with no stored plain tree has nothing to re-link, so this counts as success
            // and nothing is stored.
            if (!dataContractStorage.Has)
            {
                return true;
            }
            
            return PatchStorageFor(fModules, dataContractStorage);
        }

        /// <summary>
        /// We have to patch the plain tree storage, because they use the old module addresses
        /// maybe we swap only few entity, but we have to check this every time because
        /// we do not use a diff mechanism here.
        /// </summary>
        /// <param name="fModules">the new fmodule list</param>
        /// <returns>true when everything could be patched</returns>
        private bool PatchStorageFor(IDictionary<uint, IFModule> fModules, IStorage<IPlainTreeStorage> dataContractStorage)
        {
            // Every entry is checked each time, since there is no diff of old and new modules.
            var plainTreeStorage = dataContractStorage.Load();

            // Periphery accesses are patched first; on any failure the method returns before
            // Store, so nothing is written back.
            if (!PatchPeripheryAccesses(fModules, plainTreeStorage))
            {
                return false;
            }

            if (!PatchStoredInputOutputAccesTypes(fModules, plainTreeStorage))
            {
                return false;
            }

            // Stored only after both passes succeed.
            dataContractStorage.Store(plainTreeStorage);

            return true;
        }

        /// <summary>
        /// Patch the stored addresses
        /// </summary>
        /// <param name="fModules"></param>
        /// <param name="storage"></param>
        private bool PatchStoredInputOutputAccesTypes(IDictionary<uint, IFModule> fModules, IPlainTreeStorage storage)
        {
            foreach (var storedInputOutputAccesType in storage.StoredInputOutputAccesTypes)
            {
                var encapsulatedIo = storedInputOutputAccesType.Value;
                // Standard and no-access entries are skipped and need no module.
                if (encapsulatedIo.AccessType == TreeBuilder.AccessType.Standard || encapsulatedIo.AccessType == TreeBuilder.AccessType.NoAccess)
                {
                    continue;
                }

                // The map is keyed by byte address, so the bit start address is divided by 8; for
                // example bit address 100 looks up byte 12.
                if (!fModules.TryGetValue(encapsulatedIo.ModuleBitStartAddress / 8, out IFModule newFModule))
                {
                    return false;
                }

                // If the entry cannot take a new module id, the whole patch fails and nothing is
                // stored.
                if (!(storedInputOutputAccesType.Value is IModifiableAccessTypeStorage modifiableFModuleReferenceStorage))
                {
                    return false;
                }
                modifiableFModuleReferenceStorage.ModuleId = newFModule.ModuleInformation.ModuleId;
            }

            return true;
        }

        /// <summary>
        /// Here we make the real patching, we have to find the right module by the address
        /// so that we refer to the correct FModultId.
        /// </summary>
        /// <param name="fModules">list with alle FModules in the system</param>
        /// <param name="storage">storage with the peripherie acesses to check</param>
        /// <returns>true if all peripherie accesses could be assigned to a module</returns>
        private bool PatchPeripheryAccesses(IDictionary<uint, IFModule> fModules, IPlainTreeStorage storage)
        {
            foreach (var peripheryAccess in storage.PeripheryAccesses)
            {
                // The module is found by the start byte of the access's address range; one address
                // with no module fails the whole patch.
                if (!fModules.TryGetValue(peripheryAccess.AddressRange.StartAdress.ByteAddress, out IFModule fModule))
                {
                    return false;
                }

                // The used module reference must be modifiable to take the new module id.
                if (!(peripheryAccess.UsedModule is IModifiableFModuleReferenceStorage moduleReferenceStorage))
                {
                    return false;
                }
                moduleReferenceStorage.ObjectId = fModule.ModuleInformation.ModuleId;
            }
            return true;
        }
    }
}
