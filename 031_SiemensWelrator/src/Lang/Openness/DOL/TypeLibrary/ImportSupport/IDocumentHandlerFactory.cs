namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The document handler factory, as its users call it.
    /// </summary>
    public interface IDocumentHandlerFactory
    {
        /// <summary>Null when no importer handles the document extension.</summary>
        IDocumentImporter CreateDocumentImporter(string documentExtension);
    }
}
