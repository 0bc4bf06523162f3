using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This class handles version 1.0 structure of IO device data structure.
    /// This structure might be used in two different ways:
    /// - Non-redundant configuration. No selection, configuration could be changed and device could be accessed.
    /// - Redundant configuration on Config CPU. Configuration could be changed, but can't be accessed.
    /// </summary>
    internal class IODeviceDataStructForR1Config : IODeviceDataStruct
    {
        #region private fields
        /// <summary>
        /// Offset of the slot count field, which follows the address entries, so it depends on how
        /// many entries the block holds (346 with one entry, 608 with two).
        /// </summary>
        private int slotCountPointer;
        #endregion

        #region constructors
        /// <summary>
        /// In redundancy mode, used for normal station configuration (not S2).
        /// </summary>
        /// <param name="redLevel"> Level used. </param>
        public IODeviceDataStructForR1Config(RedundancyLevel redLevel)
        {
            // The block size depends on the redundancy level: one address entry below
            // ExtendedGreater1Level and two from that level up. Each further entry adds 262 bytes
            // (622 - 360).
            if (redLevel < RedundancyLevel.ExtendedGreater1Level)
            {
                data = new byte[360];
                // The first word holds the total block length and must match the array size.
                data.Write16(0, 360);
                // Length of the address information area from offset 76 up to the slot fields: 346
                // - 76 = 270.
                data.Write16(76, 270);
                // NumberOfEntries must be set before any Second property is used, because those
                // properties read it to decide whether the second entry exists.
                NumberOfEntries = 1;
                slotCountPointer = 346;
            }
            else
            {
                data = new byte[622];
                data.Write16(0, 622);
                // 608 - 76 = 532, covering both address entries.
                data.Write16(76, 532);
                NumberOfEntries = 2;
                slotCountPointer = 608;
            }
            data.Write16(78, (int)EPNAlarmMode.WarningProcessAlarmSp);
            data.Write16(2, (int)EPNDataLayout.VersionR1Config);
        }
        /// <summary>
        /// Constructor that gets data from configuration.
        /// </summary>
        /// <param name="dataBlock">Previously configurated data.</param>
        public IODeviceDataStructForR1Config(byte[] dataBlock)
        {
            // The given array is used as is and not copied, so later writes change the caller's
            // buffer. slotCountPointer stays 0 here, so the slot and MFD properties read from
            // offset 0 on a block loaded this way.
            data = dataBlock;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Device activity. In multiple ip addresses, it describes if the selected address is active.
        /// </summary>
        public override bool IsActive
        {
            // Bit 0 of the 32-bit word at offset 4.
            get { return data.ReadBitfieldBased32(4, 0, 1) == 1; }
            set { data.WriteBitfieldBased32(4, 0, 1, value ? 1 : 0); }
        }

        /// <summary>
        /// The ip address used (now and in meantime in redundancy mode).
        /// </summary>
        public override byte[] IpAddress
        {
            get { return IpAddressFirst; }
            set { IpAddressFirst = value; }
        }

        /// <summary>
        /// The station name used (new and in meantime in redundancy mode).
        /// </summary>
        public override string NameOfStation
        {
            get { return NameOfStationFirst; }
            set { NameOfStationFirst = value; }
        }

        /// <summary>
        /// The station name length used (new and in meantime in redundancy mode).
        /// </summary>
        public override int StationNameLength
        {
            get { return StationNameLengthFirst; }
            set { StationNameLengthFirst = value; }
        }
        #endregion
        #region Device related fields
        /// <summary>
        /// Field used in deactivated state because it is not relevant.
        /// Designates SP based on the IP address and the length of PNIO devices.
        /// </summary>
        public byte[] AddressInformation
        {
            // Returns everything from offset 76 up to the slot fields, so the length follows the
            // entry count.
            get { return data.ReadBuffer(76, slotCountPointer - 76); }
            // The setter has no length check; a longer buffer runs into the slot fields or past
            // the end of the block.
            set { data.WriteBuffer(76, value); }
        }

        /// <summary>
        /// Designates the number of Multiple IP addresses entries (1 if inactive, 2 if active).
        /// </summary>
        public int NumberOfEntries
        {
            get { return data.Read16(82); }
            private set { data.Write16(82, value); }
        }

        /// <summary>
        /// Designates the IP address of primary interface configured over address selection.
        /// </summary>
        public byte[] IpAddressFirst
        {
            get { return data.ReadBuffer(84, 4); }
            set { data.WriteBuffer(84, value); }
        }

        /// <summary>
        /// Designates the Station name of primary interface configured over address selection.
        /// It must be 0 terminated (Null as a final char).
        /// </summary>
        public string NameOfStationFirst
        {
            // Reads the fixed 256-byte name area and removes trailing zero padding.
            get { return Encoding.ASCII.GetString(data.ReadBuffer(90, 256)).TrimEnd('\0'); }
            // Only the bytes of the name are written and nothing is terminated or cleared. A
            // shorter new name leaves the tail of the old one in place, so the caller must write a
            // trailing null and keep StationNameLengthFirst in step.
            set { data.WriteBuffer(90, Encoding.ASCII.GetBytes((string)value)); }
        }

        /// <summary>
        /// Designates the length of the station name of primary interface configured over address selection.
        /// </summary>
        public int StationNameLengthFirst
        {
            get { return data.Read16(88); }
            set { data.Write16(88, value); }
        }

        /// <summary>
        /// Designates the IP address of secondary interface.
        /// Available only if number of Entries are 2.
        /// </summary>
        public byte[] IpAddressSecond
        {
            // Offset 346 is only inside the second entry when the block holds two entries; with
            // one entry the same offset is the slot count.
            get { return NumberOfEntries == 1 ? null : data.ReadBuffer(346, 4); }
            // Writes are ignored unless the block holds two entries, so they cannot overwrite the
            // slot fields.
            set { if (NumberOfEntries == 2) data.WriteBuffer(346, value); }
        }

        /// <summary>
        /// Designates the station name of secondary interface configured over address selection.
        /// It must be 0 termiated (Null as a final char).
        /// Available only if the number of entries are 2.
        /// </summary>
        public string NameOfStationSecond
        {
            // Returns an empty string rather than null when there is only one entry.
            get { return NumberOfEntries == 1 ? string.Empty : Encoding.ASCII.GetString(data.ReadBuffer(352, 256)).TrimEnd('\0'); }
            set { if (NumberOfEntries == 2) data.WriteBuffer(352, Encoding.ASCII.GetBytes((string)value)); }
        }

        /// <summary>
        /// Designates the length of the station name of secondary interface configured over address selection.
        /// </summary>
        public int StationNameLengthSecond
        {
            get { return NumberOfEntries == 1 ? 0 : data.Read16(350); }
            set { if (NumberOfEntries == 2) data.Write16(350, value); }
        }
        #endregion
        #region MFD related properties
        /// <summary>
        /// Designates the number of slots at the IO device.
        /// </summary>
        public override int SlotCount
        {
            // The following slot and MFD fields are all addressed relative to slotCountPointer, so
            // they move together when the entry count changes.
            get { return data.Read16(slotCountPointer); }
            set { data.Write16(slotCountPointer, value); }
        }

        /// <summary>
        /// Designates the maximum occurring slot number.
        /// </summary>
        public override int MaxSlotNumber
        {
            get { return data.Read16(slotCountPointer + 2); }
            set { data.Write16(slotCountPointer + 2, value); }
        }

        /// <summary>
        /// Designates the max record size of the device.
        /// </summary>
        public override int MaxRecordSize
        {
            get { return data.Read16(slotCountPointer + 4); }
            set { data.Write16(slotCountPointer + 4, value); }
        }

        /// <summary>
        /// Designates that multiple write is supported.
        /// </summary>
        public override bool MultipleWriteSupported
        {
            // Byte slotCountPointer + 9 packs several flags: bit 0 multiple write, bits 1-2 SRP,
            // bit 3 CiR, bit 4 alarm behaviour.
            get { return data.ReadBool(slotCountPointer + 9, 0); }
            set { data.WriteBool(slotCountPointer + 9, 0, value); }
        }

        /// <summary>
        /// Designates the SRP cooperation of the device.
        /// </summary>
        public override int SupportSRP
        {
            get { return data.ReadBitfieldBased8(slotCountPointer + 9, 1, 2); }
            set { data.WriteBitfieldBased8(slotCountPointer + 9, 1, 2, value); }
        }

        /// <summary>
        /// Designates that CiR is supported by the device.
        /// </summary>
        public override bool SupportCiR
        {
            get { return data.ReadBool(slotCountPointer + 9, 3); }
            set { data.WriteBool(slotCountPointer + 9, 3, value); }
        }

        /// <summary>
        /// Designates the alarm behavior of the device.
        /// </summary>
        public override bool SRAlarmBehavior
        {
            get { return data.ReadBool(slotCountPointer + 9, 4); }
            set { data.WriteBool(slotCountPointer + 9, 4, value); }
        }

        /// <summary>
        /// Designates the fast startup procedure is supported by the device.
        /// </summary>
        public override bool FastStartupProcedure
        {
            // Byte slotCountPointer + 12 holds the startup and name flags in bits 1-5.
            get { return data.ReadBool(slotCountPointer + 12, 1); }
            set { data.WriteBool(slotCountPointer + 12, 1, value); }
        }

        /// <summary>
        /// Designates the accelerated startup procedure is supported by the device.
        /// </summary>
        public override bool AcceleratedStartupProcedure
        {
            get { return data.ReadBool(slotCountPointer + 12, 2); }
            set { data.WriteBool(slotCountPointer + 12, 2, value); }
        }

        /// <summary>
        /// Designates the optimized IP address check is supported by the device.
        /// </summary>
        public override bool OptimizedIPCheck
        {
            get { return data.ReadBool(slotCountPointer + 12, 3); }
            set { data.WriteBool(slotCountPointer + 12, 3, value); }
        }

        /// <summary>
        /// Designates the check device id is supported by the device.
        /// </summary>
        public override bool CheckDeviceID
        {
            get { return data.ReadBool(slotCountPointer + 12, 4); }
            set { data.WriteBool(slotCountPointer + 12, 4, value); }
        }

        /// <summary>
        /// Designates the NoS of the device can be overwritten.
        /// </summary>
        public override bool AllowNameOfStationOverwrite
        {
            get { return data.ReadBool(slotCountPointer + 12, 5); }
            set { data.WriteBool(slotCountPointer + 12, 5, value); }
        }

        /// <summary>
        /// Designates the high priority class scan cycle in 10 ms of the device (only FACP).
        /// </summary>
        public override int HighPrioScanCycleIn10ms
        {
            // Bits 0-6 give a value range of 0-127, counted in 10 ms steps.
            get { return data.ReadBitfieldBased8(slotCountPointer + 13, 0, 7); }
            set { data.WriteBitfieldBased8(slotCountPointer + 13, 0, 7, value); }
        }
        #endregion
    }
}
