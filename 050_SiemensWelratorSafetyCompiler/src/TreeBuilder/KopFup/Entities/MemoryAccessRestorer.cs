/*
 * Restores stored memory accesses into the global access data. It rebuilds the stored start and
 * end addresses and lets the address know-how turn them into one address range. It then adds a
 * standard memory access for that range once per stored block usage, tagged with the content's
 * runtime group and the ident from the base GetIdent.
 */
using System;

using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class MemoryAccessRestorer : AccessRestorerBase<IMemoryAccessStorage>
    {
        private readonly IAddressModuleKnowHow m_AddressModuleKnowHow;

        public MemoryAccessRestorer(IAddressModuleKnowHow addressModuleKnowHow)
        {
            m_AddressModuleKnowHow = addressModuleKnowHow;
        }

        protected override void OnRestore(IPlainSourceBlockContent plainSourceBlockContent, IMemoryAccessStorage access, IPlainGlobalAccessesVisitorData restoredData, IDataMemberStorageResolver resolver)
        {
            if (plainSourceBlockContent == null)
                throw new ArgumentNullException(nameof(plainSourceBlockContent));

            if (access == null)
                throw new ArgumentNullException(nameof(access));

            if (restoredData == null)
                throw new ArgumentNullException(nameof(restoredData));

            if (resolver == null)
                throw new ArgumentNullException(nameof(resolver));

            // The stored byte and bit addresses are cast to int for the failsafe address. The
            // range is built once and shared by all usages.
            IFailsafeAddress firstAddress = new FailsafeAddress(access.AddressRange.StartAdress.Range, (int)access.AddressRange.StartAdress.ByteAddress, (int)access.AddressRange.StartAdress.BitAddress, null);
            IFailsafeAddress secondAddress = new FailsafeAddress(access.AddressRange.EndAddress.Range, (int)access.AddressRange.EndAddress.ByteAddress, (int)access.AddressRange.EndAddress.BitAddress, null);
            IFailsafeAddressRange addressRange = m_AddressModuleKnowHow.GetAddressRange(firstAddress, secondAddress);

            // An access with no block usages adds nothing, although its range is still computed.
            foreach (IBlockUsagesStorage blockUsagesStorage in access.BlockUsages)
            {
                restoredData.AddStandardMemoryAccess(addressRange, access.AccessType, blockUsagesStorage.Usage, blockUsagesStorage.IsLibraryParameterWithAllowedStandardReadWrite, blockUsagesStorage.IsAckOpParameter, blockUsagesStorage.NetworkDisplayNumber, plainSourceBlockContent.FRuntimegroup, GetIdent(blockUsagesStorage, plainSourceBlockContent));
            }
        }
    }
}
