namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>The link navigator methods of the IO device.</summary>
    internal static class IODeviceProperties
    {
        /// <summary>Gives the IO device connectors of an interface submodule.</summary>
        public const string GetIODeviceConnector = "GetIODeviceConnector";
    }
}
