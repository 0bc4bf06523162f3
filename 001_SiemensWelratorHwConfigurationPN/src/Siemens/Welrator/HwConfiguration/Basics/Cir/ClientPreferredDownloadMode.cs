namespace Siemens.Welrator.HwConfiguration.Basics.Cir
{
    /// <summary>The download a user prefers for a device: a download in run, or an initial download (in STOP).</summary>
    public enum ClientPreferredDownloadMode
    {
        InRun = 0,
        Initial = 1
    }
}
