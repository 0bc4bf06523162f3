namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Values of the frame data the SLC calculation gives an I-device: their types and directions.</summary>
    internal static class PnSlcFrameData
    {
        /// <summary>The type of a frame ("FrameType"): the cyclic IO frames of the ARs, or the frames of other process data.</summary>
        internal enum FrameType : uint
        {
            Cyclic = 0,
            ProcessData = 1
        }

        /// <summary>The direction of a frame, as the SLC names it (see the attribute values of the frame direction).</summary>
        internal enum PnSlcFrameDirection
        {
            ToController = 8,
            ToDevice = 9
        }

        /// <summary>The direction as the frame data store it ("FrameDirection"): 0 to the controller, 1 to the device.</summary>
        internal static byte Encode(this PnSlcFrameDirection direction)
        {
            return direction == PnSlcFrameDirection.ToController ? (byte)0 : (byte)1;
        }
    }
}
