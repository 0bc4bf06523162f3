/*
 * Parses PROFIBUS and PROFINET system data blocks and records which module occupies each input and
 * output byte, and which module ident number each slot holds. The three dictionaries come from the
 * constructor and are filled in place, so several blocks can go into the same maps. The PROFIBUS
 * method reads fixed 14-byte entries. The PROFINET method first collects submodule lengths by API,
 * slot, subslot and direction, then resolves each address entry against them. Both register bytes
 * and slots through shared helpers and throw ConfigException on a conflict.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.SystemData;

    /// <summary>
    /// Implementation of the SdbProcessService.
    /// </summary>
    internal class SdbProcessService : ISdbProcessService
    {
        #region member variables

        private readonly Dictionary<uint, ModuleId> m_InAddressList;
        private readonly Dictionary<uint, ModuleId> m_OutAddressList;
        private readonly Dictionary<SlotId, uint> m_UsedSlots;

        #endregion

        #region constructor

        /// <summary>
        /// The caller's dictionaries are stored as given, not copied, so entries added here are
        /// visible to the caller and stay between calls.
        /// </summary>
        public SdbProcessService(Dictionary<uint, ModuleId> inAddressList, Dictionary<uint, ModuleId> outAddressList, Dictionary<SlotId, uint> usedSlots)
        {
            m_InAddressList = inAddressList ?? throw new ArgumentNullException(nameof(inAddressList));
            m_OutAddressList = outAddressList ?? throw new ArgumentNullException(nameof(outAddressList));
            m_UsedSlots = usedSlots ?? throw new ArgumentNullException(nameof(usedSlots));
        }

        #endregion

        #region methods

        /// <summary>
        /// Processes the address info.
        /// </summary>
        public void ProcessAddressInfoFromProfibusSdb(ISystemDataBlock sdb, int controllerRackNumber)
        {
            if (sdb == null)
            {
                throw new ArgumentNullException(nameof(sdb));
            }

            var data = sdb.Binary;
            // Blocks shorter than 88 bytes are ignored without error; only this length is checked,
            // so the entries counted below must fit in the data or the reads throw
            // IndexOutOfRangeException.
            if (data.Length < 88)
            {
                return;
            }

            // Check whether DP controller is on specified rack
            if (data[80] != controllerRackNumber)
            {
                return;
            }

            // The slot address in the sdb(system data block) includes the slot number and the marshalling method of PROFIBUS DP (only the last 15 bits)
            int slotid = (int)(data[78]);
            // The entry count takes byte 87 as the low part and the low 5 bits of byte 86 as the
            // high part, e.g. 0x21 and 0x03 give 256 * 1 + 3 = 259.
            int noSlotAddressStructure = (data[87] + (256 * (data[86] & 0x1F)));

            // Entries start at byte 88 and are 14 bytes each; j is advanced before any skip, so a
            // continue stays aligned on the next entry.
            int j = 88;
            for (int i = 0; i < noSlotAddressStructure; i++)
            {
                // Bit 7 of the first byte gives the direction (clear means input), and its other 7
                // bits with the next byte form the start address, e.g. 0x81 0x02 is output address
                // 258.
                var isInputAddress = (data[j] & 0x80) == 0x00;
                uint startAddress = ((uint)data[j + 1] + (256u * (data[j] & 0x7Fu)));
                int moduleSlot = data[j + 3];
                // This byte is the number of bytes registered for the entry below; 0 still
                // registers one byte.
                ushort ioOffset = data[j + 6];
                uint moduleIdentNumber = GetUShort(data, j + 8);
                uint subModuleIdentNumber = data[j + 12];
                j += 14;

                // With this start address, ident 0xA640 ends processing of the whole block and
                // keeps the entries already registered, while 0xB640 skips only this entry.
                if (startAddress == 0x7FFF)
                {
                    // Do not process Sdb Structures 42560 and 46656
                    switch (moduleIdentNumber)
                    {
                        case 0xA640: return;
                        case 0xB640: continue;
                    }
                }
                var moduleId = new ModuleId(false, slotid, moduleSlot, subModuleIdentNumber, 0, moduleIdentNumber, 0);

                // The clash is reported only after every byte of the range has been processed, and
                // the message names the start address even when a later byte clashed.
                if (!AddAddressToAddressList(startAddress, moduleId, isInputAddress, ioOffset))
                {
                    throw new ConfigException(string.Format(
                                                  CultureInfo.InvariantCulture,
                                                  "The address {0} was already in the {1} dictionary!",
                                                  startAddress,
                                                  isInputAddress ? "input" : "output"));
                }

                // Slot registration runs only after the addresses were accepted, so a slot
                // conflict leaves this entry's addresses in the maps.
                if (!AddSlotToDictionary(moduleId))
                {
                    throw new ConfigException(string.Format(CultureInfo.InvariantCulture, "Slot {0} in station {1} has concurrent moduleidentnumbers!", moduleId.Slot, moduleId.StationNumber));
                }
            }
        }

        /// <summary>
        /// Processes the address info.
        /// </summary>
        public void ProcessAddressInfoFromProfinetSdb(ISystemDataBlock sdb)
        {
            if (sdb == null)
            {
                throw new ArgumentNullException(nameof(sdb));
            }

            var data = sdb.Binary;
            // Short blocks are ignored as in the PROFIBUS variant; fields further on are read
            // without bounds checks, so the block must contain every offset it points to.
            if (data.Length < 88)
            {
                return;
            }

            // Get the IoSystemNumber.
            ushort ioSystemNumber = GetUShort(data, 114);
            ushort nameLength = data[116];

            // Get the Offset of the PnDeviceStructure in the SDB.
            int pnDeviceOffset = GetUShort(data, 122) + 110;

            /* The offset of the PnApiStructure inclusive the ItemId. */
            int pnApiOffset = pnDeviceOffset + 8;

            /* Get the offset of the PnAddressStructure inclusive the itemId*/
            ushort pnAddressOffset = GetUShort(data, pnApiOffset + 6);
            // Offsets read from the block are relative to the device structure, which starts 110
            // bytes after the big-endian value stored at 122.
            int addressBlockOffset = pnDeviceOffset + pnAddressOffset;

            // Collection for all possible slots/submodules of the device
            var subSlotInfoDict = new Dictionary<SubSlotIOId, SubSlotIOInfo>();

            // Actual offset for use.
            int currentPosition;

            /* Get the number of the PnApiStructure. */
            ushort noApi = GetUShort(data, addressBlockOffset + 6);
            // The API structures follow their count word, and each call advances currentPosition,
            // so the structures are read back to back.
            currentPosition = addressBlockOffset + 6 + 2;

            for (int i = 0; i < noApi; i++)
            {
                // All submodule lengths must be collected before the address pass below, because
                // each address entry is resolved against this dictionary.
                ProcessPnApiBlockFromSdb(data, ref currentPosition, subSlotInfoDict);
            }

            /* Get the offset of the PnIoAddresses in the PnApiStructure. */
            ushort ioAddressOffset = GetUShort(data, pnApiOffset + 16);
            int pnIoAddressOffset = pnDeviceOffset + ioAddressOffset;

            /* Get the number of the PnIoAddresses. */
            var noAddress = GetUShort(data, pnIoAddressOffset + 6);
            currentPosition = pnIoAddressOffset + 6 + 2;
            for (int i = 0; i < noAddress; i++)
            {
                ProcessPnAddressBlock(data, ref currentPosition, subSlotInfoDict, nameLength, ioSystemNumber);
            }
        }

        /// <summary>
        /// Reads the API id and slot count, moves past the 8-byte API header and parses each slot
        /// in turn, leaving currentPosition after the last slot.
        /// </summary>
        private static void ProcessPnApiBlockFromSdb(byte[] sdb, ref int currentPosition, IDictionary<SubSlotIOId, SubSlotIOInfo> subSlotInfoDict)
        {
            // get slice from sdb data from module
            uint apiId = GetUInt(sdb, currentPosition);
            ushort slotNumberStructCount = GetUShort(sdb, currentPosition + 6);

            currentPosition = currentPosition + 8;
            for (int j = 0; j < slotNumberStructCount; j++)
            {
                ProcessPnSlotBlockFromSdb(sdb, ref currentPosition, subSlotInfoDict, apiId);
            }
        }

        /// <summary>
        /// Parses the submodules with a separate cursor, then advances currentPosition by the
        /// slot's declared length. Bytes after the submodule records are skipped this way, and the
        /// following slots stay aligned only if that length is right.
        /// </summary>
        private static void ProcessPnSlotBlockFromSdb(byte[] sdb, ref int currentPosition, IDictionary<SubSlotIOId, SubSlotIOInfo> subSlotInfoDict, uint apiId)
        {
            // get slice from sdb data from module
            ushort sdbStructLength = GetUShort(sdb, currentPosition);
            ushort slotNumber = GetUShort(sdb, currentPosition + 4);
            uint modulIdentnumber = GetUInt(sdb, currentPosition + 8);
            ushort subModuleCount = GetUShort(sdb, currentPosition + 18);

            int currentSubSlotPosition = currentPosition + 20;
            for (int j = 0; j < subModuleCount; j++)
            {
                ProcessPnSubModulesFromSdb(sdb, ref currentSubSlotPosition, subSlotInfoDict, apiId, slotNumber, modulIdentnumber);
            }

            // force evaluation of all slot information because all submodules inserted, now skip redundant info
            currentPosition = currentPosition + sdbStructLength;
        }

        /// <summary>
        /// Adds one entry per submodule, keyed by API, slot, submodule and data description bit; a
        /// bit of 1 becomes true, which matches input address entries later. The record is 24
        /// bytes. With flag value 3, a second description at +25/+26 adds another entry and the
        /// record grows to 36 bytes. Dictionary.Add throws ArgumentException on a repeated key, for
        /// example when both descriptions carry the same bit.
        /// </summary>
        private static void ProcessPnSubModulesFromSdb(byte[] sdb, ref int currentSubSlotPosition, IDictionary<SubSlotIOId, SubSlotIOInfo> subSlotInfoDict, uint apiId, ushort slotNumber,
            uint modulIdentnumber)
        {
            // get slice from sdb data from module
            ushort subModuleNumber = GetUShort(sdb, currentSubSlotPosition);
            uint subModulIdentnumber = GetUInt(sdb, currentSubSlotPosition + 4);
            const byte iaMask = 0x03;
            byte ioAddressFlag = (byte)(sdb[currentSubSlotPosition + 9] & iaMask);
            const byte dataDescriptionMask = 0x01;
            byte dataDescription = (byte)(sdb[currentSubSlotPosition + 13] & dataDescriptionMask);
            ushort length = GetUShort(sdb, currentSubSlotPosition + 14);

            var key = new SubSlotIOId(apiId, slotNumber, subModuleNumber, dataDescription == 1);
            var value = new SubSlotIOInfo(length, modulIdentnumber, subModulIdentnumber);
            subSlotInfoDict.Add(key, value);

            // if this is an I&M module where the module have module internal io
            // create the I/O Dictionary one more times with submodule ident number 0 same as GSD file
            const byte iaInsideNominalWithoutCommitted = 3;
            int nextSubSlotPositionIncrement = 24;

            if (ioAddressFlag == iaInsideNominalWithoutCommitted)
            {
                dataDescription = (byte)(sdb[currentSubSlotPosition + 25] & dataDescriptionMask);
                ushort moduleInternalLength = GetUShort(sdb, currentSubSlotPosition + 26);

                key = new SubSlotIOId(apiId, slotNumber, subModuleNumber, dataDescription == 1);
                value = new SubSlotIOInfo(moduleInternalLength, modulIdentnumber, subModulIdentnumber);
                subSlotInfoDict.Add(key, value);

                nextSubSlotPositionIncrement += 12;
            }

            // force evaluation of slot information, skip redundant info
            currentSubSlotPosition = currentSubSlotPosition + nextSubSlotPositionIncrement;
        }

        /// <summary>
        /// Registers the entry's bytes only if a submodule with the same API id (read at +40),
        /// slot, subslot and direction was collected; entries without a match are skipped silently.
        /// The range length comes from the submodule, not from the address entry.
        /// </summary>
        private void ProcessPnAddressBlock(
            byte[] sdb,
            ref int currentPosition,
            IDictionary<SubSlotIOId, SubSlotIOInfo> subSlotInfoDict,
            ushort ioSystemNumber,
            ushort stationNumber)
        {
            /* Get the Length of the PnAddressStructure. */
            var pnAddressStructLength = GetUShort(sdb, currentPosition);

            /* Get the type of the address. */
            var isInputAddress = (sdb[currentPosition + 2] & 0x80) == 0x00;

            /* Get the start address of the PnAddressStructure. */
            var startAddress = (uint)(sdb[currentPosition + 2 + 1] + (256 * (sdb[currentPosition + 2] & 0x7F)));

            // try find matching info
            /* Get the Slot Nummer. */
            var slot = GetUShort(sdb, currentPosition + 4);

            /* Get the SubSlot Nummer. */
            var subslot = GetUShort(sdb, currentPosition + 6);

            var key = new SubSlotIOId(GetUInt(sdb, currentPosition + 40), slot, subslot, isInputAddress);

            if (subSlotInfoDict.TryGetValue(key, out var subSlotInfo))
            {
                // Module with addresses found, create moduleId
                var moduleId = new ModuleId(true, ioSystemNumber, stationNumber, slot, subslot, subSlotInfo.ModuleIdentNumber, subSlotInfo.SubModuleIdentNumber);

                if (!AddAddressToAddressList(startAddress, moduleId, isInputAddress, subSlotInfo.Length))
                {
                    throw new ConfigException(string.Format(
                                                  CultureInfo.InvariantCulture,
                                                  "The address {0} was already in the {1} dictionary!",
                                                  startAddress,
                                                  isInputAddress ? "input" : "output"));
                }

                if (!AddSlotToDictionary(moduleId))
                {
                    throw new ConfigException(string.Format(CultureInfo.InvariantCulture, "Slot {0} in station {1} has concurrent moduleidentnumbers!", moduleId.Slot, moduleId.StationNumber));
                }
            }

            // force evaluation of slot information, skip redundant info
            currentPosition = currentPosition + pnAddressStructLength;
        }

        /// <summary>
        /// Input and output have separate maps keyed by byte address, so the same number can be
        /// used once in each direction without a clash.
        /// </summary>
        private bool AddAddressToAddressList(uint address, ModuleId moduleId, bool isInputAddress, int length)
        {
            return isInputAddress
                       ? AddAddressToDictionary(m_InAddressList, address, moduleId, length)
                       : AddAddressToDictionary(m_OutAddressList, address, moduleId, length);
        }

        /// <summary>
        /// The first module ident number registered for a slot is kept. A repeat with the same
        /// number succeeds, while a different number returns false and leaves the stored number
        /// unchanged.
        /// </summary>
        private bool AddSlotToDictionary(ModuleId moduleId)
        {
            SlotId slotId = SlotId.GetSlotIdFromModuleId(moduleId);

            if (m_UsedSlots.TryGetValue(slotId, out var id))
            {
                if (id != moduleId.ModuleIdentNumber)
                {
                    return false;
                }
            }
            else
            {
                m_UsedSlots.Add(slotId, moduleId.ModuleIdentNumber);
            }

            return true;
        }

        private static bool AddAddressToDictionary(IDictionary<uint, ModuleId> dictionary, uint address, ModuleId moduleId, int length)
        {
            // A zero length still occupies the start byte: length 0 at 20 registers byte 20, and
            // length 3 registers bytes 20 to 22.
            if (length == 0)
            {
                ++length;
            }

            bool ok = true;
            for (uint i = 0; i < length; i++)
            {
                // &= does not stop at a clash, so every byte of the range is still written even
                // after an earlier one failed.
                ok &= AddAddressToDictionary(dictionary, address + i, moduleId);
            }

            return ok;
        }

        private static bool AddAddressToDictionary(IDictionary<uint, ModuleId> dictionary, uint address, ModuleId moduleId)
        {
            if (dictionary.ContainsKey(address))
            {
                // When the owner differs by ==, the new module replaces it and false is returned,
                // so the map ends up holding the later module.
                if (dictionary[address] == moduleId)
                {
                    return true;
                }

                dictionary[address] = moduleId;
                return false;
            }

            dictionary.Add(address, moduleId);
            return true;
        }

        private static ushort GetUShort(byte[] array, int idx)
        {
            /* The Getter prevents that the endianness is changed because the method is only used to get ushorts. */
            var arraySlice = new[] { array[idx], array[idx + 1] };
            // Example: bytes 0x01 0x02 give 258 on any host, because the slice is reversed before
            // BitConverter reads it on little-endian machines.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(arraySlice);
            }

            var ret = BitConverter.ToUInt16(arraySlice, 0);
            return ret;
        }

        private static uint GetUInt(byte[] array, int idx)
        {
            var arraySlice = new[] { array[idx], array[idx + 1], array[idx + 2], array[idx + 3] };
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(arraySlice);
            }

            var ret = BitConverter.ToUInt32(arraySlice, 0);
            return ret;
        }

        #endregion
    }
}
