namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Names of the PROFINET attributes the device exchange compares between source and target (each name is its value).</summary>
    internal static class PnIoAttributes
    {
        public const string PnIoMaxNumberOfInputCRPerDevice = "PnIoMaxNumberOfInputCRPerDevice";
        public const string PnIoMaxNumberOfOutputCRPerDevice = "PnIoMaxNumberOfOutputCRPerDevice";
        public const string PnIoSupportsMultipleIOCRs = "PnIoSupportsMultipleIOCRs";
    }
}
