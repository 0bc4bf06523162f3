namespace Siemens.Welrator.Lang.Platform.Implementation
{
    /// <summary>
    /// The pre download, as its users call it.
    /// </summary>
    public interface IPreDownload
    {
    }
}
