/*
 * Converts a periphery access record into plain storage, following the same steps as the memory
 * access conversion and adding the periphery type and the used module. Block usages go through
 * BlockUsagesStorageConverter, the address range is rebuilt from start and end addresses, and the
 * module is reduced to its object ID.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class PeripheryAccessStorageConverter
    {
        public PlainPeripheryAccessStorage ConvertFrom(IPeripheryAccessStorage source)
        {
            BlockUsagesStorageConverter busconverter = new BlockUsagesStorageConverter();
            List<PlainBlockUsageInformationStorage> parsedBlockUsages = new List<PlainBlockUsageInformationStorage>();
            parsedBlockUsages.AddRange(source.BlockUsages.Select(t => busconverter.ConvertFrom(t)));

            return new PlainPeripheryAccessStorage(source.AccessType, parsedBlockUsages, GetAddressRangeStorageData(source.AddressRange), source.PeripheryType, GetUsedModuleStorageData(source.UsedModule));
        }
        private PlainFailsafeAddressStorage GetAddressRangeStorageData(IFailsafeAddressRangeStorage addressRange)
        {
            return new PlainFailsafeAddressStorage(GetAddressStorageData(addressRange.StartAdress),
                                                                          GetAddressStorageData(addressRange.EndAddress));
        }

        /// <summary>
        /// The return type is the base class, but this helper only builds
        /// PlainFailsafeAddressInformationStorage from bit, byte and range.
        /// </summary>
        private PlainFailsafeAddressStorageBase GetAddressStorageData(IFailsafeAddressStorage adressStorageData)
        {
            return new PlainFailsafeAddressInformationStorage(adressStorageData.BitAddress, adressStorageData.ByteAddress, adressStorageData.Range);
        }

        /// <summary>
        /// Only ObjectId is carried into the plain module reference; no other module data is kept.
        /// </summary>
        private PlainFModuleReferenceInformationStorage GetUsedModuleStorageData(IFModuleReferenceStorage usedModule)
        {
            return new PlainFModuleReferenceInformationStorage(usedModule.ObjectId);
        }
    }
}
