namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>Names of the PROFINET attributes the IO interface reads for its data blocks (each name is its value).</summary>
    internal static class DbAttributes
    {
        public const string NodeNameUI = "NodeNameUI";
        public const string PnInterfaceNumber = "PnInterfaceNumber";
        public const string PnIoSendClockFactor = "PnIoSendClockFactor";
        public const string PnIrtSendClockSynchronizationMode = "PnIrtSendClockSynchronizationMode";
        public const string PositionNumber = "PositionNumber";
    }
}
