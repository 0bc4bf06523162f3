/*
 * Builds F-address command records and writes them to a module slot through the online-access
 * interface. Each public method packs its arguments into a data object and asks its
 * DataRecordManager for the bytes for the given command version. It then takes that command's
 * record index from the version manager and returns the result of WriteDataRecord. An unsupported
 * command version, or an LED-flash sign of life above the limit, throws FAL_Exception before
 * anything is written.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class DataRecordSender : IDataRecordSender
    {
        private IDeviceOnlineAccess _deviceOnlineAccess;

        private IDataRecordManager _dataRecordManager;

        private IDataRecordVersionManager _dataRecordVersionManager = new DataRecordVersionManager();

        /// <summary>
        /// The termination request reaches the manager, which calls it when an LED-flash sign of
        /// life is above the limit.
        /// </summary>
        internal DataRecordSender(IDeviceOnlineAccess deviceOnlineAccess, ITerminationRequest terminationRequest)
        {
            _deviceOnlineAccess = deviceOnlineAccess;

            _dataRecordManager = new DataRecordManager(terminationRequest);
        }

        /// <summary>
        /// The caller supplies the sign of life on every call. A value above the limit of the
        /// chosen version stops the write and triggers termination instead of returning false.
        /// </summary>
        public bool LedFlash(byte slot, string backplaneBusMasterSerialNumber, ushort fSourceAddress, ushort fDestinationAddress, byte backplaneBusAddress, ushort signOfLife, uint sessionId, ushort commandVersion, byte fModuleIndex, byte numberOfAllFModules, long baseId)
        {
            IFAddrLedFlashData fAddrLedFlashData = new FAddrLedFlashData(backplaneBusMasterSerialNumber, fSourceAddress, fDestinationAddress, backplaneBusAddress, signOfLife, sessionId, fModuleIndex, numberOfAllFModules, baseId);

            var dataBuffer = _dataRecordManager.GetFAddrLedFlashDataRecord(fAddrLedFlashData, commandVersion);

            int dataRecordIndex = _dataRecordVersionManager.GetFAddrLedFlashDataRecordIndex();

            return _deviceOnlineAccess.WriteDataRecord(slot, dataRecordIndex, dataBuffer);
        }

        /// <summary>
        /// Needs only the slot and command version, because the cancel record has nothing beyond
        /// its header.
        /// </summary>
        public bool CancelAddressAssignment(byte slot, ushort commandVersion)
        {
            var dataBuffer = _dataRecordManager.GetFAddrCancelDataRecord(commandVersion);

            int dataRecordIndex = _dataRecordVersionManager.GetFAddrCancelDataRecordIndex();

            return _deviceOnlineAccess.WriteDataRecord(slot, dataRecordIndex, dataBuffer);
        }

        /// <summary>
        /// The argument order differs from the data constructor: the serial number follows
        /// sessionId in this signature but comes third in FAddrStartTimerData, right after the
        /// addresses.
        /// </summary>
        public bool StartTimerAddressAssignment(byte slot, ushort fSourceAddress, ushort fDestinationAddress, uint sessionId, string backplaneBusMasterSerialNumber, ushort commandVersion, long baseId)
        {
            IFAddrStartTimerData fAddrStaftTimerData = new FAddrStartTimerData(fSourceAddress, fDestinationAddress, backplaneBusMasterSerialNumber, sessionId, baseId);

            var dataBuffer = _dataRecordManager.GetFAddrStartTimerDataRecord(fAddrStaftTimerData, commandVersion);

            int dataRecordIndex = _dataRecordVersionManager.GetFAddrStartTimerDataRecordIndex();

            return _deviceOnlineAccess.WriteDataRecord(slot, dataRecordIndex, dataBuffer);
        }

        /// <summary>
        /// Returns WriteDataRecord's result unchanged, so false means the device write failed. No
        /// retry is made here.
        /// </summary>
        public bool ValidateFAddress(byte slot, string deviceSerialNumber, ushort fSourceAddress, ushort fDestinationAddress, byte backplaneBusAddress, uint sessionId, ushort commandVersion, byte fModuleIndex, byte numberOfAllFModules, long baseId)
        {
            IFAddrSetValidData dataRecord = new FAddrSetValidData(deviceSerialNumber, fSourceAddress, fDestinationAddress, backplaneBusAddress, sessionId, fModuleIndex, numberOfAllFModules, baseId);

            var dataBuffer = _dataRecordManager.GetFAddrSetValidDataRecord(dataRecord, commandVersion);

            int dataRecordIndex = _dataRecordVersionManager.GetFAddrSetValidDataRecordIndex();

            return _deviceOnlineAccess.WriteDataRecord(slot, dataRecordIndex, dataBuffer);
        }
    }
}
