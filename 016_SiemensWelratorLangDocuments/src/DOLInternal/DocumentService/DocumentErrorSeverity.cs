namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
    /// <summary>
    /// The severity numbers of a document's error infos (IDocumentErrorInfo.Severity), as the make's document logger
    /// reads them.
    /// </summary>
    public static class DocumentErrorSeverity
    {
        public const int Info = 1;

        public const int Warning = 2;

        public const int Error = 3;
    }
}
