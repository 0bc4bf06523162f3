using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// The elements of the system libraries as a working context sees them: the libraries come
    /// from the system library factory, those of a target are picked by the predicates of the
    /// library predicate factory, and their versions follow the library version handler.
    /// </summary>
    internal class DocumentLibraryElementsInfoProvider : IDocumentLibraryElementsInfoProvider
    {
        private readonly ISystemLibraryFactory m_SystemLibraryFactory;
        private readonly LibraryPredicateFactory m_LibraryPredicateFactory;
        private readonly ILibraryVersionHandler m_LibraryVersionHandler;

        internal DocumentLibraryElementsInfoProvider(ISystemLibraryFactory systemLibraryFactory, LibraryPredicateFactory libraryPredicateFactory, ILibraryVersionHandler libraryVersionHandler)
        {
            m_SystemLibraryFactory = systemLibraryFactory;
            m_LibraryPredicateFactory = libraryPredicateFactory;
            m_LibraryVersionHandler = libraryVersionHandler;
        }
    }
}
