/*
 * Central creation point for the business-layer objects. It keeps the device access and
 * termination request given at construction and hands them to every data record receiver and
 * sender it creates. Backplane bus masters and modules receive the factory itself, so they can
 * create their own receivers and senders later. Every Create call builds a new instance, and
 * nothing is cached.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class Factory : IFactory
    {
        private IDeviceOnlineAccess _deviceOnlineAccess;

        private ITerminationRequest _terminationRequest;

        /// <summary>
        /// Both dependencies are stored as given and shared by all receivers and senders this
        /// factory creates.
        /// </summary>
        public Factory(IDeviceOnlineAccess deviceOnlineAccess, ITerminationRequest terminationRequest)
        {
            this._deviceOnlineAccess = deviceOnlineAccess;
            this._terminationRequest = terminationRequest;
        }

        public IBackplaneBusMaster CreateBackplaneBusMaster()
        {
            return new BackplaneBusMaster(this);
        }

        /// <summary>
        /// The three overloads map onto the three Module constructors; the shorter ones leave the
        /// module index, module count and base id at zero.
        /// </summary>
        public IModule CreateModule(IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress)
        {
            return new Module(this, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress);
        }

        public IModule CreateModule(IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules)
        {
            return new Module(this, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules);
        }

        public IModule CreateModule(IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules, long baseId)
        {
            return new Module(this, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules, baseId);
        }

        /// <summary>
        /// Returns a new receiver on each call, so Module gets a fresh one for every operation.
        /// </summary>
        public IDataRecordReceiver CreateDataRecordReceiver()
        {
            return new DataRecordReceiver(this._deviceOnlineAccess, this._terminationRequest);
        }

        public IDataRecordSender CreateDataRecordSender()
        {
            return new DataRecordSender(this._deviceOnlineAccess, this._terminationRequest);
        }

        public IBackplaneBusMasterInformation CreateBackplaneBusMasterInformation(string serialNumber)
        {
            return new BackplaneBusMasterInformation(serialNumber);
        }

        public IModuleInformation CreateModuleInformation(uint sessionId, ModuleStatus moduleStatus, ushort commandVersion)
        {
            return new ModuleInformation(sessionId, moduleStatus, commandVersion);
        }

        public IOnlineOfflineComparisonResult CreateOnlineOfflineComparisonResult(ushort onlineFSourceAddress, ushort offlineFSourceAddress, ushort onlineFDestinationAddress, ushort offlineFDestinationAddress)
        {
            return new OnlineOfflineComparisonResult(onlineFSourceAddress, offlineFSourceAddress, onlineFDestinationAddress, offlineFDestinationAddress);
        }

        /// <summary>
        /// Extends the address comparison with the online and offline F-parameter CRC values.
        /// </summary>
        public IOnlineOfflineComparisonResult CreateOnlineOfflineComparisonResult(ushort onlineFSourceAddress, ushort offlineFSourceAddress, ushort onlineFDestinationAddress, ushort offlineFDestinationAddress, uint onlineFParCrc, uint offlineFParCrc)
        {
            return new OnlineOfflineComparisonResult(onlineFSourceAddress, offlineFSourceAddress, onlineFDestinationAddress, offlineFDestinationAddress, onlineFParCrc, offlineFParCrc);
        }
    }
}
