/*
 * Wraps the 24-byte payload of a device-properties data record in typed properties. The default
 * constructor sets the block header and a zeroed buffer, and the other constructor adopts an
 * existing buffer. Each property reads or writes a fixed byte offset of that buffer, through
 * Transformator for 16-bit values and through BufferManager for single bits and bit fields. Every
 * accessor touches only its own offset, so properties can be set in any order. A buffer passed in
 * must be at least 16 bytes long, because the highest offset used is 15.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Diese Struktur repräsentiert die Daten des DataRecords 0x3009 (RSI_PnIODeviceProperties) und wird für die Benutzung in der IO-Datenbeschreibung benötigt. 
    /// </summary>
    internal class IoDevicePropertiesStruct : DataRecordStruct
    {
        /// <summary>
        /// Header values go to the base class. BlockLength is 28, while the payload allocated here
        /// is 24 bytes of zeros, so every number starts as 0 and every flag starts as false.
        /// </summary>
        public IoDevicePropertiesStruct( )
        {
             BlockType = 0x3060;
            BlockLength = 28;
            BlockVersion = 0x0100;
            Reserved = 0;
            _data = new byte[24];
        }

        /// <summary>
        /// Runs the default constructor first so the header fields are set, then replaces the
        /// zeroed buffer with the caller's array. The array is held by reference, so setters write
        /// straight into it and changes the caller makes show up in the getters.
        /// </summary>
        public IoDevicePropertiesStruct(byte[] dataBlock ) : this()
        {
            _data = dataBlock;
        }

        /// <summary>
        /// VendorID
        /// </summary>
        public int VendorID
        {
            // Occupies bytes 0–1. The ushort cast in the setter keeps only the low 16 bits in an
            // unchecked context, so 70000 would be stored and read back as 4464.
            get { return Transformator.Read16(_data, 0); }
            set { Transformator.Write16(_data, 0, (ushort)value); }
        }

        /// <summary>
        /// DeviceID
        /// </summary>
        public int DeviceIdentNumber
        {
            // Occupies bytes 2–3, with the same 16-bit truncation on write as VendorID.
            get { return Transformator.Read16(_data, 2); }
            set { Transformator.Write16(_data, 2, (ushort)value); } 
        }

        /// <summary>
        /// InstanceId
        /// </summary>
        public int InstanceId
        {
            // Occupies bytes 4–5.
            get { return Transformator.Read16(_data, 4); }
            set { Transformator.Write16(_data, 4, (ushort)value); } 
        }

        /// <summary>
        /// MaxRecordSize
        /// </summary>
        public int MaxRecordSize
        {
            // Occupies bytes 6–7. No property here reads or writes bytes 8 to 10.
            get { return Transformator.Read16(_data, 6); }
            set { Transformator.Write16(_data, 6, (ushort)value); } 
        }

        #region flag0

        /// <summary>
        /// MultipleWrite
        /// </summary>
        public bool MultipleWriteSupported
        {
            // Bit 0 of byte 11. Byte 11 holds every flag0 value.
            get { return BufferManager.ReadBool(_data, 11, 0); }
            set { BufferManager.WriteBool(_data, 11, 0, value); } 
        }
        
        /// <summary>
        /// SupportSRP
        /// </summary>
        public int SupportSRP
        {
            // A multi-bit field in byte 11 starting at bit 1, placed between
            // MultipleWriteSupported at bit 0 and SupportCiR at bit 3.
            get { return BufferManager.ReadBitfieldBased8(_data, 11, 1,2); }
            set { BufferManager.WriteBitfieldBased8(_data, 11, 1,2, value); }
        }

        /// <summary>
        /// SupportCiR
        /// </summary>
        public bool SupportCiR
        {
            // Bits 3, 4 and 5 of byte 11 belong to this flag, SRAlarmBehavior and
            // AssetManagementDataSupported, in that order.
            get { return BufferManager.ReadBool(_data, 11, 3); }
            set { BufferManager.WriteBool(_data, 11, 3, value); }
        }

        /// <summary>
        /// SR Alarm Behavior
        /// </summary>
        public bool SRAlarmBehavior
        {
            get { return BufferManager.ReadBool(_data, 11, 4); }
            set { BufferManager.WriteBool(_data, 11, 4, value); }
        }

        /// <summary>
        /// AssetManagementDataSupported
        /// </summary>
        public bool AssetManagementDataSupported
        {
            get { return BufferManager.ReadBool(_data, 11, 5); }
            set { BufferManager.WriteBool(_data, 11, 5, value); }
        }
        #endregion // flag0

        #region flag1

        /// <summary>
        /// Scan Cycle for High Performance (in 10 milliseconds)
        /// </summary>
        public int HighPrioScanCycleIn10ms
        {
            // flag1 is byte 15, the last byte of the payload, and this field starts at its bit 0.
            // According to its summary the value counts in 10 ms steps, so a stored 3 means 30 ms.
            get { return BufferManager.ReadBitfieldBased8(_data, 15, 0,7); }
            set { BufferManager.WriteBitfieldBased8(_data, 15, 0, 7, value); }
        }

        #endregion // flag1

        #region flag2

        /// <summary>
        /// Individuellen Standardrouter verwenden?
        /// </summary>
        public bool UseIndividualDefaultRouter
        {
            // flag2 is byte 14, which sits before the flag1 byte. Its bits 0 to 6 hold the seven
            // flags of this region in declaration order.
            get { return BufferManager.ReadBool( _data, 14, 0); }
            set { BufferManager.WriteBool(_data, 14, 0, value); }
        }

        /// <summary>
        /// FastStartupProcedure
        /// </summary>
        public bool FastStartupProcedure
        {
            get { return BufferManager.ReadBool(_data, 14, 1); }
            set { BufferManager.WriteBool(_data, 14, 1, value); }
        }

        /// <summary>
        /// AcceleratedStartupProcedure
        /// </summary>
        public bool AcceleratedStartupProcedure
        {
            get { return BufferManager.ReadBool(_data, 14, 2); }
            set { BufferManager.WriteBool(_data, 14, 2, value); }
        }

        /// <summary>
        /// OptimizedIPCheck
        /// </summary>
        public bool OptimizedIPCheck
        {
            get { return BufferManager.ReadBool(_data, 14, 3); }
            set { BufferManager.WriteBool(_data, 14, 3, value); }
        }

        /// <summary>
        /// CheckDeviceID
        /// </summary>
        public bool CheckDeviceID
        {
            get { return BufferManager.ReadBool(_data, 14, 4); }
            set { BufferManager.WriteBool(_data, 14, 4, value); }
        }

        /// <summary>
        /// AllowNameOfStationOverwrite
        /// </summary>
        public bool AllowNameOfStationOverwrite
        {
            get { return BufferManager.ReadBool(_data, 14, 5); }
            set { BufferManager.WriteBool(_data, 14, 5, value); }
        }

        /// <summary>
        /// UseStartupProtocol
        /// </summary>
        public bool UseStartupProtocol
        {
            get { return BufferManager.ReadBool(_data, 14, 6); }
            set { BufferManager.WriteBool(_data, 14, 6, value); }
        }
        #endregion // flag2
    }
}
