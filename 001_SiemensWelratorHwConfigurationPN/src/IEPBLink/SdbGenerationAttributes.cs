namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>The arguments of the SDB generation methods.</summary>
    internal static class SdbGenerationAttributes
    {
        /// <summary>The IOCR entry the "GetIOCREntry" method gives back.</summary>
        public const string IOCREntry = "IOCREntry";
    }
}
