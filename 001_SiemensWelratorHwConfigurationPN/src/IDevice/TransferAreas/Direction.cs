namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>
    /// The direction of a transfer area's data ("Direction"): 0 to 3 for the areas of the remote partner, 4 to 7 for
    /// the local ones.
    /// </summary>
    internal enum Direction : uint
    {
        FirstLocal = 4,
        LastLocal = 7
    }
}
