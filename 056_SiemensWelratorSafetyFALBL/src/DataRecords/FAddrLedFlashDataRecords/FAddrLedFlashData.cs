using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    /// <summary>
    /// Immutable input values for an LED-flash request. Nothing here checks ranges or serial number
    /// length.
    /// </summary>
    public class FAddrLedFlashData : IFAddrLedFlashData
    {
        /// <summary>
        /// Serial number of the station (station serial number)
        /// </summary>
        public string BackplaneBusMasterSerialNumber { get; private set; }

        /// <summary>
        /// F-source address, unique F-address over the entire network
        /// </summary>
        public UInt16 FSourceAddress { get; private set; }

        /// <summary>
        /// F-destination address, unique F-address over the entire network
        /// </summary>
        public UInt16 FDestinationAddress { get; private set; }

        /// <summary>
        /// Backplane bus address of the module (address of the ET 200 station on the network)
        /// </summary>
        public Byte BackplaneBusAddress { get; private set; }

        /// <summary>
        /// Sign of life for the LED-Flash / Acknowledgement IRT cyclical message
        /// </summary>
        public UInt16 SignOfLife { get; private set; }

        /// <summary>
        /// Session ID for the current configuration
        /// </summary>
        public UInt32 SessionId { get; private set; }

        /// <summary>
        /// F-module index
        /// </summary>
        public byte FModuleIndex { get; private set; }

        /// <summary>
        /// Number of all F-modules
        /// </summary>
        public byte NumberOfAllFModules { get; private set; }

        /// <summary>
        /// F-base ID that is valid for all F-modules
        /// </summary>
        public Int64 BaseId { get; private set; }

        /// <summary>
        /// Arguments are stored as given. The serial number may be null, and the module index is
        /// not compared with the module count.
        /// </summary>
        public FAddrLedFlashData(
            string backplaneBusMasterSerialNumber,
            ushort fSourceAddress,
            ushort fDestinationAddress,
            Byte backplaneBusAddress,
            UInt16 signOfLife,
            UInt32 sessionId,
            Byte fModuleIndex,
            Byte numberOfAllFModules,
            Int64 baseId)
        {
            BackplaneBusMasterSerialNumber = backplaneBusMasterSerialNumber;
            FSourceAddress = fSourceAddress;
            FDestinationAddress = fDestinationAddress;
            BackplaneBusAddress = backplaneBusAddress;
            SignOfLife = signOfLife;
            SessionId = sessionId;
            FModuleIndex = fModuleIndex;
            NumberOfAllFModules = numberOfAllFModules;
            BaseId = baseId;
        }
    }
}
