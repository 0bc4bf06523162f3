namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// The document cache of one online target, as the online document service keeps it per target; the unmatched-document static cache is the kind that updates the online documents.
    /// </summary>
    public interface IOnlinePlusTargetDocumentCache
    {
    }
}
