/*
 * Builds the collaborators used on the library import and export path. Three services sit in
 * static Lazy fields: each is created on first request, and that one instance is then shared by
 * all factory objects. The other Create methods return a new object on every call. Several of them
 * pass this factory on, so the objects they build can reach it in turn.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion;
using System;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
	internal class DocumentHandlerFactory : IDocumentHandlerFactory
	{
		/// <summary>
		/// Lazy with a factory delegate defaults to thread-safe creation, so concurrent first calls
		/// still build a single provider.
		/// </summary>
		private readonly static Lazy<ILibraryInformationProvider> s_LibraryInformationProvider = new Lazy<ILibraryInformationProvider>(() =>
		{
			return (new LibraryInformationProvider());
		});

		private readonly static Lazy<ILibToBlockAldeDorConverter> s_LibToBlockAldeDorConverter = new Lazy<ILibToBlockAldeDorConverter>(() =>
		{
			return (new LibToBlockAldeDorConverter());
		});

		private readonly static Lazy<IPnvBlockImporter> s_PnvBlockImporter = new Lazy<IPnvBlockImporter>(() =>
		{
			return (new PnvBlockImporter(new PnvBlockImporterDataProvider()));
		});

		public ILibraryInformationProvider CreateLibraryInformationProvider()
		{
			return s_LibraryInformationProvider.Value;
		}

		public ILibToBlockAldeDorConverter CreateLibToBlockAldeDorConverter()
		{
			return s_LibToBlockAldeDorConverter.Value;
		}

		public IPnvBlockImporter CreatePnvBlockImporter()
		{
			return s_PnvBlockImporter.Value;
		}

		public ITypeObjectCreator CreateTypeObjectCreator(LibraryTypeInfo libraryTypeInfo, ICoreObject coreObject)
		{
			return new TypeObjectCreator(libraryTypeInfo, coreObject);
		}

		public IDocumentImporter CreateDocumentImporter(string documentExtension)
		{
			// Matching is exact: "XML" gives an AldeDor importer, while "xml" or any unlisted name
			// gives null, which callers must handle.
			switch (documentExtension)
			{
				case LibraryExportImportConstants.XML:
					return new AldeDorDocumentImporter(this);

				case LibraryExportImportConstants.S7DCL:
					return new TextDocumentImporter();

				case LibraryExportImportConstants.BRIVOBEX:
				case LibraryExportImportConstants.AWL:
				case LibraryExportImportConstants.UDT:
					return new SingleDocumentImporter();

				case LibraryExportImportConstants.NVT:
					return new NVTDocumentImporter();

				default:
					return null;
			}
		}

		public IImportDocumentValidator CreateImportDocumentValidator()
		{
			return new ImportDocumentValidator(this);
		}

		/// <summary>
		/// Type and version creation get different validator providers, each over a fresh parser
		/// provider bound to this factory.
		/// </summary>
		public ICreateFromDocumentsValidatorProvider CreateTypeFromDocumentsValidatorProvider()
		{
			return new CreateTypeFromDocumentsValidatorProvider(new ImportParserProvider(this));
		}

		public ICreateFromDocumentsValidatorProvider CreateVersionFromDocumentsValidatorProvider()
		{
			return new CreateVersionFromDocumentsValidatorProvider(new ImportParserProvider(this));
		}
	}
}
