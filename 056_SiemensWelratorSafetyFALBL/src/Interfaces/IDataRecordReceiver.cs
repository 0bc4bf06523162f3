/*
 * Contract for reading from a device: bus master information, a slot's module information, and
 * comparisons of online values against offline F-parameter or F-base-ID values passed in by the
 * caller.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IDataRecordReceiver
    {
        IBackplaneBusMasterInformation LoadBackplaneBusMasterInformation();

        IModuleInformation LoadModuleInformation(byte slot);
        /// <summary>
        /// Overload that also takes a session ID.
        /// </summary>
        IModuleInformation LoadModuleInformation(byte slot, uint sessionId);

        IOnlineOfflineComparisonResult CompareOnlineOfflineParameters(byte slot, uint fParameterDataRecordIndex,
            ushort fSourceAddress, ushort fDestinationAddress, uint fParCrc);

        IOnlineOfflineFBaseIdComparisonResult CompareOnlineOfflineFBaseIdParameters(byte slot,
            uint fBaseIdParameterDataRecordIndex, long fBaseId, uint fBaseIdCrc);
    }
}
