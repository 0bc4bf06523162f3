/*
 * Restores stored periphery accesses. Like the memory restorer, it rebuilds the address range; it
 * also finds the module that covers the stored addresses through the cover cache and checks it
 * against the stored module reference. Each stored block usage then adds one periphery access
 * bound to that single module. A failed match throws a PersistenceException, which
 * GlobalDataRestorer catches to mark the content as inconsistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using F_COVER = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class PeripheryAccessRestorer : AccessRestorerBase<IPeripheryAccessStorage>
    {
        private readonly IAddressModuleKnowHow m_AddressModuleKnowHow;
        private readonly ICoverCache m_CoverCache;

        public PeripheryAccessRestorer(IAddressModuleKnowHow addressModuleKnowHow, ICoverCache coverCache)
        {
            m_AddressModuleKnowHow = addressModuleKnowHow;
            m_CoverCache = coverCache;
        }

        protected override void OnRestore(IPlainSourceBlockContent plainSourceBlockContent, IPeripheryAccessStorage access, IPlainGlobalAccessesVisitorData restoredData, IDataMemberStorageResolver resolver)
        {
            if (plainSourceBlockContent == null)
                throw new ArgumentNullException(nameof(plainSourceBlockContent));

            if (access == null)
                throw new ArgumentNullException(nameof(access));

            if (restoredData == null)
                throw new ArgumentNullException(nameof(restoredData));

            if (resolver == null)
                throw new ArgumentNullException(nameof(resolver));

            IFailsafeAddress startAddress = new FailsafeAddress(access.AddressRange.StartAdress.Range, (int)access.AddressRange.StartAdress.ByteAddress, (int)access.AddressRange.StartAdress.BitAddress, null);
            IFailsafeAddress endAddress = new FailsafeAddress(access.AddressRange.EndAddress.Range, (int)access.AddressRange.EndAddress.ByteAddress, (int)access.AddressRange.EndAddress.BitAddress, null);
            IFailsafeAddressRange addressRange = m_AddressModuleKnowHow.GetAddressRange(startAddress, endAddress);
            // Resolved before the loop, so a mismatch throws even when the access has no block
            // usages.
            IFModule usedFModule = ResolveUsedFModule(access);

            foreach (IBlockUsagesStorage blockUsagesStorage in access.BlockUsages)
            {
                restoredData.AddPeripheryAccess(new[] { usedFModule }, addressRange, access.PeripheryType, blockUsagesStorage.Usage, blockUsagesStorage.NetworkDisplayNumber, plainSourceBlockContent.FRuntimegroup, GetIdent(blockUsagesStorage, plainSourceBlockContent));
            }
        }

        /// <summary>
        /// Addresses become bit offsets, computed as byte times eight plus bit: byte 10 bit 3 gives
        /// 83, and byte 11 bit 7 gives 95.
        /// </summary>
        private IFModule ResolveUsedFModule(IPeripheryAccessStorage peripheryAccessStorage)
        {
            uint startAddress = peripheryAccessStorage.AddressRange.StartAdress.ByteAddress * 8U + peripheryAccessStorage.AddressRange.StartAdress.BitAddress;
            uint endAddress = peripheryAccessStorage.AddressRange.EndAddress.ByteAddress * 8U + peripheryAccessStorage.AddressRange.EndAddress.BitAddress;
            // PeripheryType.In searches input modules; every other periphery type searches output
            // modules.
            IEnumerable<IFModule> modules = m_CoverCache.GetModulesFor(startAddress, endAddress, peripheryAccessStorage.PeripheryType == PeripheryType.In ? F_COVER.Direction.In : F_COVER.Direction.Out);

            // Exactly one covering module is required, and its module id must equal the stored
            // object id. No match and several matches both throw.
            if (modules.Count() != 1 || modules.Single().ModuleInformation.ModuleId != peripheryAccessStorage.UsedModule.ObjectId)
            {
                throw new PersistenceException("A stored FModule reference could not be restored");
            }

            return modules.Single();
        }
    }
}
