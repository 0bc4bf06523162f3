namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>The names of the attributes of a controller's (central) PROFINET interface its ACF reads and writes.</summary>
    internal static class PnCentralInterface
    {
        public const string s_PnIoSendClockFactor = "PnIoSendClockFactor";

        /// <summary>The send clock factor a dialog edits, until it is written back to <see cref="s_PnIoSendClockFactor"/>.</summary>
        public const string s_PnSendClockFactorTransient = "PnSendClockFactorTransient";

        public const string s_PnIoRatio = "PnIoRatio";

        public const string s_PnTcpKeepAlive = "PnTcpKeepAlive";

        public const string s_PnIoOperatingMode = "PnIoOperatingMode";

        public const string s_PnIoUpdateTimeProvider = "PnIoUpdateTimeProvider";
    }
}
