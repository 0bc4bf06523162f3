namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The kind of a frame (<see cref="IPnFrameData.FrameType"/>): a cyclic IO frame, or the sync frame of a sync domain.</summary>
    public static class FrameType
    {
        public const long Cyclic = 0;
        public const long SyncFrame = 4;
    }
}
