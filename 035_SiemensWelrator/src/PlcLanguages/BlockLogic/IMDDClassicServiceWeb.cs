namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The web service of the classic PLCs (implemented by MddServiceClassicWeb).
    /// </summary>
    public interface IMDDClassicServiceWeb : IMDDServiceWeb
    {
    }
}
