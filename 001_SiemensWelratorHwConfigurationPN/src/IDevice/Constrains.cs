namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Fixed values of the frame resources an I-device's SDB declares.</summary>
    internal static class Constrains
    {
        /// <summary>The type of an IO communication relation (PROFINET IOCRType).</summary>
        internal enum IoCrType
        {
            InputIoCr = 1,
            OutputIoCr = 2
        }

        /// <summary>The defaults of a slot configuration: send clock factor 32 (1 ms), reduction ratio 1, phase 1, sequence 0.</summary>
        internal enum SlotConfigDefaultBlock
        {
            SEQUENCE = 0,
            REDUCTION_RATIO = 1,
            PHASE = 1,
            SEND_CLOCK_FACTOR = 32
        }

        /// <summary>Whether a frame resource is in use.</summary>
        internal enum FrameResourceConstant
        {
            FRAME_FREE = 0,
            FRAME_USED = 1
        }
    }
}
