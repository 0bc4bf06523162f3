namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The download service of the classic PLCs (implemented by MddServiceClassicDownload).
    /// </summary>
    public interface IMDDClassicServiceDownload : IMDDServiceDownload
    {
    }
}
