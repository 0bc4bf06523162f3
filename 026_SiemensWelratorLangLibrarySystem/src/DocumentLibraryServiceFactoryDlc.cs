/*
 * Creates, loads and caches a single document library service for this DLC. Create builds the
 * service through DocumentLibraryServiceFactory with a named value types parser service factory.
 * LoadInto then imports through a directory backed by a global document service and checks
 * consistency with a hash validator. The instance is kept only if neither step reports errors, and
 * later calls return it with an empty result.
 */
using System;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DlcBase = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase;
using Toolbox = Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// <para>
    /// Implementation of the DLC factory to provide a <see cref="IDocumentLibraryService"/> instance.
    /// </para>
    /// </summary>
    class DocumentLibraryServiceFactoryDlc : DlcBase, IDocumentLibraryServiceFactory
    {
        /// <summary>
        /// Null until a Create call succeeds, and set back to null whenever creation or loading
        /// reports errors, so a failed attempt is retried on the next call.
        /// </summary>
        IDocumentLibraryService m_Instance;

        public (Result Result, IDocumentLibraryService NewlyCreatedService) Create()
        {
            if (m_Instance != null)
            {
                return (Result: Result.CreateEmpty(), NewlyCreatedService: m_Instance);
            }

            INamedValueTypesParserServiceFactory namedValueTypeParserServiceFactory = WorkingContext.DlcResolver.Get<INamedValueTypesParserServiceFactory>();

            var factory = new DocumentLibraryServiceFactory(namedValueTypeParserServiceFactory);

            Result result;
            (result, m_Instance) = factory.Create();

            if (result.HasErrors)
            {
                m_Instance = null;
                return (Result: result, NewlyCreatedService: null);
            }

            // Appends the load result to the creation result, so messages from both steps reach
            // the caller in one Result.
            result.Add(LoadInto(m_Instance));

            if (result.HasErrors)
            {
                m_Instance = null;
                return (Result: result, NewlyCreatedService: null);
            }

            return (Result: result, m_Instance);
        }

        /// <summary>
        /// Public, so a service can also be loaded outside Create; each call builds a fresh global
        /// document service and directory, and a null service throws.
        /// </summary>
        public Result LoadInto(IDocumentLibraryService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            ISplDocumentServiceTiaFactory splDocSvcTiaFactory = WorkingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();

            ISplDocumentService splDocSvc = splDocSvcTiaFactory.CreateGlobalService(DocumentServiceFeatures.None);

            ILibraryDirectory directoryForImport = new DocumentServiceLibraryDirectory(splDocSvc);

            IHashValidator hashValidator = WorkingContext.DlcResolver.Get<IHashValidator>();

            Result importAndValidateResult = service.ImportAndValidateConsistency(directoryForImport, hashValidator);

            return importAndValidateResult;
        }

    }
}
