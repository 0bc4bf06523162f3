namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>The lengths of the blocks of an I-device's SDB.</summary>
    internal enum DataBlockLength
    {
        /// <summary>The IO frame resource block (24 bytes).</summary>
        IOFR_BLOCK = 24
    }
}
