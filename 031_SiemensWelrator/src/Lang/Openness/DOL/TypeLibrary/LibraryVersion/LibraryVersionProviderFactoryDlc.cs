/*
 * Builds the support handlers for a library type, one for creating a version from documents and
 * one for exporting as a document. The version handler takes its import support provider and
 * handler factory from the working context found on the type's core object, and the import parser
 * provider is built on that factory. The export handler is built from newly made export objects
 * and needs no working context.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Welrator.Lang.Openness.DOL.Document;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
using System;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.LibraryVersion;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    internal class LibraryVersionProviderFactoryDlc : ILibraryVersionProviderFactory
    {
        public ICreateVersionFromDocumentSupport GetCreateVersionFromDocumentSupportHandler(ITypeObject typeObject)
        {
            if (typeObject == null)
            {
                throw new ArgumentNullException(nameof(typeObject));
            }

            // When the core object offers no working context provider, or one whose context is
            // null, null is returned instead of a handler, so callers must handle null.
            typeObject.CoreObject.TryGetService(out IWorkingContextProvider complementarWorkingContextProvider);
            if (complementarWorkingContextProvider?.WorkingContext == null)
                return null;

            var documentImportSupportProvider = complementarWorkingContextProvider.WorkingContext.DlcResolver.Get<IDocumentImportSupportProvider>();
            var documentHandlerFactory = complementarWorkingContextProvider.WorkingContext.DlcResolver.Get<IDocumentHandlerFactory>();
            return new CreateVersionFromDocumentHandler(typeObject, documentImportSupportProvider, new ImportParserProvider(documentHandlerFactory));
        }

        public IExportAsDocumentSupport GetExportAsDocumentSupportHandler(ITypeObject typeObject)
        {
            if (typeObject == null)
            {
                throw new ArgumentNullException(nameof(typeObject));
            }
            // A new export manager and format validator are made on every call.
            IDocumentExportManager documentExportManager = new DocumentExportManager();
            IExportFormatValidator exportFormatValidator = new ExportFormatValidator();
            var libraryExport = new TypeLibrary.LibraryExport(documentExportManager, exportFormatValidator);
            return new ByCopyExportAsDocumentSupportHandler(typeObject, libraryExport);
        }
    }
}
