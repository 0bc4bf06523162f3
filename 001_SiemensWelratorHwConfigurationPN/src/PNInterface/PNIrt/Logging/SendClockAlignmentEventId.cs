namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.Logging
{
    /// <summary>The ids of the events of the send clock alignment's event source (as its [Event] attributes give them).</summary>
    internal enum SendClockAlignmentEventId
    {
        SendClockAlignmentChanged = 1
    }
}
