namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// The IO type flags of an address, as int values (the values of the IO type attribute).
    /// </summary>
    internal static class IOTypes
    {
        public const int ProcessImageInput = 1;

        public const int ProcessImageOutput = 2;

        public const int ProcessImagePartition = 8192;

        public const int ProcessImageTransitionCounter = 16384;
    }
}
