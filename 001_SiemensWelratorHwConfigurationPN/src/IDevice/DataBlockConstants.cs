namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Fixed values of the blocks of an I-device's SDB.</summary>
    internal enum DataBlockConstants
    {
        /// <summary>The frame send offset of the frame resource that ends the list (the default block without frame data).</summary>
        FRAME_RESOURCE_ENDOFLIST = 0
    }
}
