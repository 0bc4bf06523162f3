/*
 * Wraps another IDeviceOnlineAccess and forwards each read and write to it unchanged. Any
 * exception from the inner object becomes a false result, so callers see only success or failure.
 * When a read fails by exception, the output record is set to null.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class DeviceOnlineAccess : IDeviceOnlineAccess
    {
        private IDeviceOnlineAccess _deviceOnlineAccess;

        public DeviceOnlineAccess(IDeviceOnlineAccess deviceOnlineAccess)
        {
            this._deviceOnlineAccess = deviceOnlineAccess;
        }

        /// <summary>
        /// If the inner call returns false without throwing, whatever output record it set is
        /// passed through as is.
        /// </summary>
        public bool ReadDataRecord(byte slotNumber, int index, out List<byte> out_dataRecord)
        {
            try
            {
                return this._deviceOnlineAccess.ReadDataRecord(slotNumber, index, out out_dataRecord);
            }
            catch
            {
                out_dataRecord = null;
                return false;
            }
        }

        public bool WriteDataRecord(byte slotNumber, int index, List<byte> dataRecord)
        {
            try
            {
                return this._deviceOnlineAccess.WriteDataRecord(slotNumber, index, dataRecord);
            }
            catch
            {
                return false;
            }
        }
    }
}
