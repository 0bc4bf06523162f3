namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Sort order for data; APDU, input before output, or output before input.
    /// </summary>
    internal enum SortOrder
    {
        APDU = 0,
        IO = 1,
        OI = 2
    }
}
