namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The frame types of a frame's data (<see cref="PnFrameData.PnFrameData.FrameType"/>), as the planning reads them.</summary>
    internal static class PnIoFrameType
    {
        /// <summary>A cyclic IO frame, sent when it is received (<see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.FrameType.Cyclic"/>).</summary>
        public const long PnIoFrameOutOnReceive = global::Siemens.Welrator.HwConfiguration.Basics.Basics.FrameType.Cyclic;

        /// <summary>The sync frame of a sync domain (<see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.FrameType.SyncFrame"/>).</summary>
        public const long SyncFrame = global::Siemens.Welrator.HwConfiguration.Basics.Basics.FrameType.SyncFrame;
    }
}
