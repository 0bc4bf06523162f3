using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Makes the system library out of a document library service (see <see cref="SystemLibraryFactoryDlc"/>).
    /// </summary>
    internal class SystemLibraryFactory
    {
        private readonly IDocumentLibraryService m_DocumentLibraryService;

        internal SystemLibraryFactory(IDocumentLibraryService documentLibraryService)
        {
            m_DocumentLibraryService = documentLibraryService ?? throw new ArgumentNullException(nameof(documentLibraryService));
        }

        /// <summary>Throws when the service reports errors.</summary>
        public ISystemLibrary Create()
        {
            (Result result, ISystemLibrary library) = m_DocumentLibraryService.GetSystemLibrary();
            if (result.HasErrors)
            {
                throw new InvalidOperationException("Failed to create the system library.\n" + result);
            }
            return library;
        }
    }
}
