using System;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// Puts together the document library elements info provider of a working context: over the
    /// system library factory, the predicates that pick the libraries of a target, and the library
    /// version handler. Each call makes a new provider; the DLC keeps the first.
    /// </summary>
    internal class DocumentLibraryElementsInfoProviderFactory : IDocumentLibraryElementsInfoProviderFactory
    {
        private readonly ISystemLibraryFactory m_SystemLibraryFactory;
        private readonly LibraryPredicateFactory m_LibraryPredicateFactory;
        private readonly ILibraryVersionHandler m_LibraryVersionHandler;

        internal DocumentLibraryElementsInfoProviderFactory(ISystemLibraryFactory systemLibraryFactory, LibraryPredicateFactory libraryPredicateFactory, ILibraryVersionHandler libraryVersionHandler)
        {
            m_SystemLibraryFactory = systemLibraryFactory ?? throw new ArgumentNullException(nameof(systemLibraryFactory));
            m_LibraryPredicateFactory = libraryPredicateFactory ?? throw new ArgumentNullException(nameof(libraryPredicateFactory));
            m_LibraryVersionHandler = libraryVersionHandler ?? throw new ArgumentNullException(nameof(libraryVersionHandler));
        }

        public IDocumentLibraryElementsInfoProvider CreateDocumentLibraryElementsInfoProvider()
        {
            return new DocumentLibraryElementsInfoProvider(m_SystemLibraryFactory, m_LibraryPredicateFactory, m_LibraryVersionHandler);
        }
    }
}
