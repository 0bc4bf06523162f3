using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>
    /// The sync frame a sync master (its IO controller or device, by its adjusted IRT sync role) sends in its sync
    /// domain; it goes into the frame list of its controller after the IO frames.
    /// </summary>
    internal static class SyncFrame
    {
        /// <summary>The data length of a sync frame message.</summary>
        private const long c_SyncFrameDataLength = 74;

        /// <summary>The sync frame of the object when it is a sync master (primary or secondary); else null.</summary>
        internal static PNFrameData.PnFrameData GenerateSyncFrame(IConfigBase syncObject)
        {
            if (syncObject?.CoreObject == null)
            {
                return null;
            }
            PnIrtSyncRole syncRole = syncObject.GetAdjustedSyncRole();
            if (syncRole != PnIrtSyncRole.SyncMaster && syncRole != PnIrtSyncRole.PrimarySyncMaster && syncRole != PnIrtSyncRole.SecondarySyncMaster)
            {
                return null;
            }
            return new PNFrameData.PnFrameData(syncObject.CoreObject.Id.GetHashCode())
            {
                FrameType = PnIoFrameType.SyncFrame,
                FrameClass = (long)PnIoFrameClass.Class3Frame,
                DataLength = c_SyncFrameDataLength,
                IoSyncRole = (byte)syncRole,
                DeviceLocalReductionRatio = 1,
                SendClockFactor = syncObject.GetTransientPnSendClockFactor()
            };
        }
    }
}
