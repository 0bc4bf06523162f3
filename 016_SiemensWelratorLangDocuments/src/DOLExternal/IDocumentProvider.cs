namespace Siemens.Welrator.Lang.Documents.DOLExternal
{
    /// <summary>
    /// The document provider needed to generate or modify the document.
    /// ex: ASCII, L5X, etc.
    /// </summary>
    public interface IDocumentProvider
    {
        /// <summary>
        /// Gives the folder and the documents that an export writes.
        /// </summary>
        IDocumentRoot GetDocumentRoot();
    }
}
