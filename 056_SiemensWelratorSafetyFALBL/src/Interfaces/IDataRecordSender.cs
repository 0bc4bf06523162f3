/*
 * Contract for writing commands to the module in a given slot: LED flash, cancel, timer start for
 * address assignment, and F-address validation. Each method takes a command version and returns a
 * bool for the outcome; all except cancel also carry F-source and F-destination addresses, a
 * session ID and a base ID.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IDataRecordSender
    {
        bool LedFlash(byte slot, string backplaneBusMasterSerialNumber, ushort fSourceAddress,
            ushort fDestinationAddress, byte backplaneBusAddress, ushort signOfLife, uint sessionId,
            ushort commandVersion, byte fModuleIndex, byte numberOfAllFModules, long baseId);

        bool CancelAddressAssignment(byte slot, ushort commandVersion);

        bool StartTimerAddressAssignment(byte slot, ushort fSourceAddress, ushort fDestinationAddress,
            uint sessionId, string backplaneBusMasterSerialNumber, ushort commandVersion, long baseId);

        /// <summary>
        /// Takes the device's own serial number, where LedFlash and StartTimerAddressAssignment
        /// take the bus master's serial number.
        /// </summary>
        bool ValidateFAddress(byte slot, string deviceSerialNumber, ushort fSourceAddress, ushort fDestinationAddress,
            byte backplaneBusAddress, uint sessionId, ushort commandVersion, byte fModuleIndex,
            byte numberOfAllFModules, long baseId);
    }
}
