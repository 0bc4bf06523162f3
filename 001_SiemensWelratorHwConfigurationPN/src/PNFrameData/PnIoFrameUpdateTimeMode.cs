namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The update time modes of a frame: the update time of the node, calculated automatically (<see cref="UpdateTimeMode.Automatic"/>).</summary>
    internal enum PnIoFrameUpdateTimeMode : byte
    {
        PnIoFrameUpdateTimeNode = UpdateTimeMode.Automatic
    }
}
