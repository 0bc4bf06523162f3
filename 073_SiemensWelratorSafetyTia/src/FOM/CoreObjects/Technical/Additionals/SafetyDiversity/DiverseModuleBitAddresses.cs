/*
 * Holds the result of diversity determination in two lookup tables. One maps a single
 * process-image bit (address plus input flag) to information about that bit. The other maps a
 * module's object id to its diverse F-module. DiverseModuleDeterminer clears both tables and fills
 * them through the Add overloads. Consumers then look up bits, test a standard range for overlap
 * with F-module bits, or map plain F-modules to their diverse counterparts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.CoreTypes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    internal class DiverseModuleBitAddresses : IModifiableDiverseModuleBitAddresses
    {
        /// <summary>
        /// Spacing of the probe points used by the overlap test; GetAddressesToCheck steps through
        /// a range in units of this many bits.
        /// </summary>
        private const uint CheckWidhtInBit = 16;
        /// <summary>
        /// Keyed by bit, so every lookup depends on how DiverseModuleBitAddress defines equality
        /// and hashing.
        /// </summary>
        private readonly IDictionary<DiverseModuleBitAddress, IDiverseModuleBitAddressInfo> m_ModuleAddresses;

        private readonly IDictionary<ObjectId, IDiverseFModule> m_ModuleDiversityMap;

        public DiverseModuleBitAddresses()
        {
            m_ModuleAddresses = new Dictionary<DiverseModuleBitAddress, IDiverseModuleBitAddressInfo>();
            m_ModuleDiversityMap = new Dictionary<ObjectId, IDiverseFModule>();
        }

        /// <summary>
        /// Returns true if any probe address from GetAddressesToCheck is registered; only the
        /// probes are looked up. Example: start bit 800 with length 40 probes 800, 815 and 831.
        /// </summary>
        public bool IsOverLappingWithFModule(DiverseModuleBitAddress standardBitAddress, uint length)
        {
            if (standardBitAddress == null)
            {
                throw new ArgumentNullException("standardBitAddress");
            }

            return GetAddressesToCheck(standardBitAddress, length)
                .Any(address =>
                    {
                        return m_ModuleAddresses.ContainsKey(address);
                    });
        }

        public bool TryGetInfo(DiverseModuleBitAddress address, out IDiverseModuleBitAddressInfo info)
        {
            return m_ModuleAddresses.TryGetValue(address, out info);
        }

        /// <summary>
        /// Maps lazily, so a module whose id was never added makes the indexer throw
        /// KeyNotFoundException only when the result is enumerated.
        /// </summary>
        public IEnumerable<IDiverseFModule> Diversify(IEnumerable<IFModule> fModules)
        {
            return fModules.Select(fModule => m_ModuleDiversityMap[fModule.Id]);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for an id already present, so Clear must run
        /// before the table is filled again.
        /// </summary>
        public void Add(ObjectId id, IDiverseFModule diverseFModule)
        {
            m_ModuleDiversityMap.Add(id, diverseFModule);
        }

        /// <summary>
        /// A bit already registered throws ArgumentException, so channel, qualifier and reserved
        /// ranges must not overlap.
        /// </summary>
        public void Add(DiverseModuleBitAddress diverseModuleBitAddress, IDiverseModuleBitAddressInfo bitAddressInfo)
        {
            m_ModuleAddresses.Add(diverseModuleBitAddress, bitAddressInfo);
        }

        private IEnumerable<DiverseModuleBitAddress> GetAddressesToCheck(DiverseModuleBitAddress startBitAddress, uint length)
        {
            yield return startBitAddress;
            // Integer division, so a length below 16 yields only the start address. Each probe is
            // the last bit of a 16-bit block, start + 16·i − 1; the long arithmetic lets the sum
            // pass uint before it is clamped to uint.MaxValue.
            var checkCount = length / CheckWidhtInBit;
            for (long i = 1; i <= checkCount; ++i)
            {
                var address = startBitAddress.BitAddress + (i * CheckWidhtInBit) - 1;
                if (address > uint.MaxValue)
                {
                    address = uint.MaxValue;
                }

                yield return new DiverseModuleBitAddress((uint)address, startBitAddress.IsInput);
            }
        }

        public void Clear()
        {
            m_ModuleAddresses.Clear();
            m_ModuleDiversityMap.Clear();
        }

        /// <summary>
        /// Enumerates the modules only, not the bit table.
        /// </summary>
        public IEnumerator<IDiverseFModule> GetEnumerator()
        {
            return m_ModuleDiversityMap.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Data holder created for each registered bit; reserved bits set only the address and the
    /// flags.
    /// </summary>
    class DiverseModuleBitAddressInfoDto : IDiverseModuleBitAddressInfo
    {
        public bool IsReserved { get; set; }
        public bool IsQualifier { get; set; }
        public byte SubChannelNumber { get; set; }
        public IDiverseFModule DiverseFModule { get; set; }
        public IDiverseFChannel DiverseFChannel { get; set; }
        public uint BitAddressInProcessImage { get; set; }
    }
}
