namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The names of the methods the PROFINET functions call on the basics' objects (IO systems, IO devices).</summary>
    internal static class PnBasicsMethods
    {
        public const string DisconnectFromMastersystem = BusinessLogic.Constants.CoreString.DisconnectFromMastersystem;

        /// <summary>Called on an IO system when its controller no longer uses the RSI protocol.</summary>
        public const string DeactivateCommunicationWithoutAssignedIpInIoSystem = "DeactivateCommunicationWithoutAssignedIpInIoSystem";
    }
}
