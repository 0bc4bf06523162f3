using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    /// <summary>
    /// Creates the document library service, which parses the named value types of the library
    /// documents through the parser services of the given factory. The service starts empty; the
    /// documents are loaded into it afterwards (<see cref="IDocumentLibraryServiceFactory.LoadInto"/>).
    /// </summary>
    internal class DocumentLibraryServiceFactory
    {
        private readonly INamedValueTypesParserServiceFactory m_NamedValueTypesParserServiceFactory;

        internal DocumentLibraryServiceFactory(INamedValueTypesParserServiceFactory namedValueTypesParserServiceFactory)
        {
            m_NamedValueTypesParserServiceFactory = namedValueTypesParserServiceFactory ?? throw new ArgumentNullException(nameof(namedValueTypesParserServiceFactory));
        }

        /// <summary>The service is null when the result has errors.</summary>
        public (Result Result, IDocumentLibraryService NewlyCreatedService) Create()
        {
            return (Result: Result.CreateEmpty(), NewlyCreatedService: new DocumentLibraryService(m_NamedValueTypesParserServiceFactory));
        }
    }
}
