/*
 * Converts a memory access record into plain storage. Block usages are converted one by one
 * through BlockUsagesStorageConverter, and the failsafe address range is rebuilt from its start
 * and end addresses. The access type passes through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class MemoryAccessStorageConverter
    {
        public PlainMemoryAccessStorage ConvertFrom(IMemoryAccessStorage source)
        {
           
            // A new converter is created per call; it has no fields, so sharing one instance would
            // give the same results.
            BlockUsagesStorageConverter busconverter = new BlockUsagesStorageConverter();
            List<PlainBlockUsageInformationStorage> parsedBlockUsages = new List<PlainBlockUsageInformationStorage>();
            parsedBlockUsages.AddRange(source.BlockUsages.Select(t=> busconverter.ConvertFrom(t)));
            
            
            return new PlainMemoryAccessStorage(source.AccessType, parsedBlockUsages, GetAddressRangeStorageData(source.AddressRange));
        }
        /// <summary>
        /// Start and end are converted independently by the same helper, so both ends carry their
        /// own bit, byte and range values.
        /// </summary>
        private PlainFailsafeAddressStorage GetAddressRangeStorageData(IFailsafeAddressRangeStorage addressRange)
        {
            return new PlainFailsafeAddressStorage(GetAddressStorageData(addressRange.StartAdress),
                                                                          GetAddressStorageData(addressRange.EndAddress));
        }

        private PlainFailsafeAddressStorageBase GetAddressStorageData(IFailsafeAddressStorage adressStorageData)
        {
            return new PlainFailsafeAddressInformationStorage(adressStorageData.BitAddress, adressStorageData.ByteAddress, adressStorageData.Range);
        } 

    }
}
