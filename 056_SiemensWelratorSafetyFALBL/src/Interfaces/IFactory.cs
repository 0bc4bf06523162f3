/*
 * Central factory for the objects of this layer: the bus master, modules, information objects, the
 * data record sender and receiver, and comparison results. The module overloads mirror those on
 * IBackplaneBusMaster but first take a bus master instance.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IFactory
    {
        IBackplaneBusMaster CreateBackplaneBusMaster();

        IModule CreateModule(IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset,
            ushort fSourceAddress, ushort fDestinationAddress);

        IModule CreateModule(IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress,
            ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules);

        IModule CreateModule(IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress,
            ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules, long baseId);

        IBackplaneBusMasterInformation CreateBackplaneBusMasterInformation(string serialNumber);

        IModuleInformation CreateModuleInformation(uint sessionId, ModuleStatus moduleStatus, ushort commandVersion);

        IDataRecordReceiver CreateDataRecordReceiver();

        IDataRecordSender CreateDataRecordSender();

        /// <summary>
        /// Builds a comparison result from the online and offline address pairs only, without CRC
        /// values.
        /// </summary>
        IOnlineOfflineComparisonResult CreateOnlineOfflineComparisonResult(ushort onlineFSourceAddress,
            ushort offlineFSourceAddress, ushort onlineFDestinationAddress, ushort offlineFDestinationAddress);


        /// <summary>
        /// Adds the online and offline F-parameter CRCs, which the result reports with their own
        /// equality flag apart from the addresses.
        /// </summary>
        IOnlineOfflineComparisonResult CreateOnlineOfflineComparisonResult(ushort onlineFSourceAddress,
            ushort offlineFSourceAddress, ushort onlineFDestinationAddress, ushort offlineFDestinationAddress,
            uint onlineFParCrc, uint offlineFParCrc);
    }
}
