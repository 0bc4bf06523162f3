namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
    /// <summary>
    /// The document error logger, as its users call it.
    /// </summary>
    public interface IDocumentErrorLogger
    {
    }
}
