/*
 * Reads data records from the device through the online-access interface and turns them into
 * result objects using a DataRecordManager it owns. The version manager supplies the record
 * indices for the IuM0 and module-info reads, while the parameter comparisons take the index from
 * the caller. A read counts as successful only when ReadDataRecord returns true and also yields a
 * non-null record. On failure, the backplane-bus-master and comparison reads throw FAL_Exception,
 * but the module-info reads return a ModuleUnavailable result with zeros.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class DataRecordReceiver : IDataRecordReceiver
    {
        private IDeviceOnlineAccess _deviceOnlineAccess;

        private IDataRecordManager _dataRecordManager;

        private IDataRecordVersionManager _dataRecordVersionManager = new DataRecordVersionManager();

        /// <summary>
        /// The termination request is only passed on to the manager. Nothing in this class calls it
        /// directly.
        /// </summary>
        internal DataRecordReceiver(IDeviceOnlineAccess deviceOnlineAccess, ITerminationRequest terminationRequest)
        {
            _deviceOnlineAccess = deviceOnlineAccess;
            _dataRecordManager = new DataRecordManager(terminationRequest);
        }

        public IBackplaneBusMasterInformation LoadBackplaneBusMasterInformation()
        {
            // This read always uses slot 0, whereas the module reads use the caller's slot.
            int iuM0DataRecordIndex = _dataRecordVersionManager.GetIuM0DataRecordIndex();

            List<byte> dataRecord;

            bool result = _deviceOnlineAccess.ReadDataRecord(0, iuM0DataRecordIndex, out dataRecord);

            // Both conditions are needed: a true result with a null record, or a record with a
            // false result, are both treated as no connection.
            if (dataRecord != null && result)
            {
                // Only the serial number from the parsed IuM0 data is kept.
                return new BackplaneBusMasterInformation(_dataRecordManager.GetIuM0Data(dataRecord).SerialNumber);
            }
            else
            {
                throw new FAL_Exception("no connection to BackplaneBusMaster");
            }
        }


        /// <summary>
        /// Session id, status and command version all come from the device. On failure each number
        /// is 0, so callers must check the status before using the others.
        /// </summary>
        public IModuleInformation LoadModuleInformation(byte slot)
        {
            int fAddrModuleInfoDataRecordIndex = _dataRecordVersionManager.GetFAddrModuleInfoDataRecordIndex();

            List<byte> dataRecord;

            bool result = _deviceOnlineAccess.ReadDataRecord(slot, fAddrModuleInfoDataRecordIndex, out dataRecord);

            if (dataRecord != null && result)
            {
                var fAddrModuleInfoData = _dataRecordManager.GetFAddrModuleInfoData(dataRecord);
                return new ModuleInformation(fAddrModuleInfoData.SessionId, fAddrModuleInfoData.ModuleStatus, fAddrModuleInfoData.CommandVersion);
            }
            else
            {
                return new ModuleInformation(0, ModuleStatus.ModuleUnavailable, 0);
            }
        }

        /// <summary>
        /// Performs the same read as the one-argument overload, but returns the caller's sessionId
        /// instead of the one in the record. On failure the session id is 0, not sessionId.
        /// </summary>
        public IModuleInformation LoadModuleInformation(byte slot, uint sessionId)
        {
            int fAddrModuleInfoDataRecordIndex = _dataRecordVersionManager.GetFAddrModuleInfoDataRecordIndex();

            List<byte> dataRecord;

            bool result = _deviceOnlineAccess.ReadDataRecord(slot, fAddrModuleInfoDataRecordIndex, out dataRecord);

            if (dataRecord != null && result)
            {
                var fAddrModuleInfoData = _dataRecordManager.GetFAddrModuleInfoData(dataRecord);
                return new ModuleInformation(sessionId, fAddrModuleInfoData.ModuleStatus, fAddrModuleInfoData.CommandVersion);
            }
            else
            {
                return new ModuleInformation(0, ModuleStatus.ModuleUnavailable, 0);
            }
        }

        public IOnlineOfflineComparisonResult CompareOnlineOfflineParameters(byte slot, uint fParameterDataRecordIndex, ushort fSourceAddress, ushort fDestinationAddress, uint fParCrc)
        {
            List<byte> dataRecord;

            // The caller chooses which record holds the F-parameters, and its uint index is cast
            // to int for the read.
            bool result = _deviceOnlineAccess.ReadDataRecord(slot, (int)fParameterDataRecordIndex, out dataRecord);

            if (dataRecord != null && result)
            {
                // Pairs each online value from the device with the matching offline argument. For
                // example, the record's source address is paired with fSourceAddress. Nothing is
                // compared here, and the result constructor takes the online value before the
                // offline one for each pair.
                var fParameterData = _dataRecordManager.GetFParameterData(dataRecord, fSourceAddress, fDestinationAddress, fParCrc);

                ushort onlineFSourceAddress = fParameterData.OnlineFSourceAddress;
                ushort offlineFSourceAddress = fParameterData.OfflineFSourceAddress;

                ushort onlineFDestinationAddress = fParameterData.OnlineFDestinationAddress;
                ushort offlineFDestinationAddress = fParameterData.OfflineFDestinationAddress;

                uint offlineFParCrc = fParameterData.OfflineFParCrc;
                uint onlineFParCrc = fParameterData.OnlineFParCrc;

                return new OnlineOfflineComparisonResult(onlineFSourceAddress, offlineFSourceAddress, onlineFDestinationAddress, offlineFDestinationAddress, onlineFParCrc, offlineFParCrc);
            }
            else
            {
                throw new FAL_Exception("Invalid data record for F-parameter comparison");
            }
        }

        /// <summary>
        /// Follows the same pattern for the F-Base-Id record: the online id and CRC come from the
        /// device, the offline ones from the arguments, and a failed read throws.
        /// </summary>
        public IOnlineOfflineFBaseIdComparisonResult CompareOnlineOfflineFBaseIdParameters(byte slot, uint fBaseIdParameterDataRecordIndex, long fBaseId, uint fBaseIdCrc)
        {
            List<byte> dataRecord;

            bool result = _deviceOnlineAccess.ReadDataRecord(slot, (int)fBaseIdParameterDataRecordIndex, out dataRecord);

            if (dataRecord != null && result)
            {
                var fBaseIdParameterData = _dataRecordManager.GetFBaseIdParameterData(dataRecord, fBaseId, fBaseIdCrc);

                long onlineFBaseId = fBaseIdParameterData.OnlineFBaseId;
                long offlineFBaseId = fBaseIdParameterData.OfflineFBaseId;

                uint onlineFBaseIdCrc = fBaseIdParameterData.OnlineFBaseIdCrc;
                uint offlineFBaseIdCrc = fBaseIdParameterData.OfflineFBaseIdCrc;

                return new OnlineOfflineFBaseIdComparisonResult(onlineFBaseId, offlineFBaseId, onlineFBaseIdCrc, offlineFBaseIdCrc);
            }
            else
            {
                throw new FAL_Exception("Invalid data record for F-Base-Id-parameter comparison");
            }
        }
    }
}
