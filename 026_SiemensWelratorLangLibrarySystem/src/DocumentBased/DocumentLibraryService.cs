namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// The document library service of a working context, made by <see cref="DocumentLibraryServiceFactory"/>:
    /// the named value types of the library documents loaded into it are parsed through the parser
    /// services of the factory it was given.
    /// </summary>
    internal class DocumentLibraryService : IDocumentLibraryService
    {
        private readonly INamedValueTypesParserServiceFactory m_NamedValueTypesParserServiceFactory;

        internal DocumentLibraryService(INamedValueTypesParserServiceFactory namedValueTypesParserServiceFactory)
        {
            m_NamedValueTypesParserServiceFactory = namedValueTypesParserServiceFactory;
        }
    }
}
