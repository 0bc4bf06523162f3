namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Telemetry
{
    /// <summary>
    /// The download, as its users call it.
    /// </summary>
    public interface IDownload
    {
    }
}
