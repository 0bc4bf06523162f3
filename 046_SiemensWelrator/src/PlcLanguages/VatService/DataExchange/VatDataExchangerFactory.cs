/*
 * Concrete exporters and importers for watch-table exchange are built here, and the choice of XML
 * or CSV is made by comparing the file extension without regard to case. XML export is assembled
 * from four part exporters wrapped in one table exporter. XML import gets a repairer factory for
 * the import/export context, while CSV import and export use the same three literal characters.
 * Importers for both formats share a table importer factory that carries the destination folder
 * and the silent-mode setting.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Consistency.Repairer;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using RepairContext = Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling.RepairContext;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Delimited;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml;
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange
{
	/// <summary>
	/// An implementation of an IVatDataExchanger Factory
	/// </summary>
	internal class VatDataExchangerFactory : IVatDataExchangerFactory
	{
		private VatService VatService { get; }

		private IWorkingContext WorkingContext { get; }

		/// <summary>
		/// Constructor
		/// </summary>
		public VatDataExchangerFactory(VatService vatService, IWorkingContext workingContext)
		{
			if (vatService == null)
			{
				throw new ArgumentNullException("vatService");
			}

			VatService = vatService;
			// WorkingContext is not null-checked and is only read when an XML importer is created.
			WorkingContext = workingContext;
		}

		/// <inheritdoc />
		public IVatExporter CreateExporter(String destFileExtension)
		{
			if (String.Equals(destFileExtension, VatStringDefs.DataExchange.FileTypes.Xml, StringComparison.InvariantCultureIgnoreCase))
			{
				IVatTableXmlExporter vatTableIdentXmlExporter = new VatTableIdentXmlExporter();
				IVatTableXmlExporter vatTableCoreAttributesXmlExporter = new VatTableCoreAttributesXmlExporter();
				IVatTableXmlExporter varItemsExporter = new VatTableVarItemsExporter();
				IVatTableXmlExporter vatTableLayoutXmlExporter = new VatTableLayoutXmlExporter();

				// The four part exporters are passed in a fixed order to the composite table
				// exporter.
				IVatTableXmlExporter vatTableXmlExporter = new VatTableXmlExporter(vatTableIdentXmlExporter,
					vatTableCoreAttributesXmlExporter, varItemsExporter, vatTableLayoutXmlExporter);
				return new VatXmlExporter(vatTableXmlExporter);
			}
			else if (String.Equals(destFileExtension, VatStringDefs.DataExchange.FileTypes.Csv, StringComparison.InvariantCultureIgnoreCase))
			{
				// Semicolon, double quote and backslash are passed here and again to the CSV
				// importer; keeping the two sets identical lets exported files be read back with
				// matching settings.
				return new VatDelimitedTextExporter(";",
					"\"",
					"\\");
			}
			else
			{
				throw new ArgumentException("Unsupported file extension : " + destFileExtension, "destFileExtension");
			}
		}

		/// <inheritdoc />
		public IVatImporter CreateImporter(ICoreObject destFolder, String sourceFileExtension, Boolean silentMode)
		{
			// Both objects are created before the extension is checked, so they are built even
			// when the extension turns out to be unsupported.
			VatImportConfiguration vatImportConfiguration = new VatImportConfiguration(silentMode);
			VatTableImporterFactory vatTableImporterFactory = new VatTableImporterFactory(VatService, destFolder, vatImportConfiguration);

			if (String.Equals(sourceFileExtension, VatStringDefs.DataExchange.FileTypes.Xml, StringComparison.InvariantCultureIgnoreCase))
			{
				// The repairer factory is only created for XML sources; the CSV importer receives
				// none.
				IVatRepairerFactory vatRepairerFactory = new VatRepairerFactory(WorkingContext, RepairContext.ImportExport);
				return new VatXmlImporter(vatTableImporterFactory, vatRepairerFactory, null);
			}
			else if (String.Equals(sourceFileExtension, VatStringDefs.DataExchange.FileTypes.Csv, StringComparison.InvariantCultureIgnoreCase))
			{
				return new VatDelimitedTextImporter(";",
					"\"",
					"\\",
					vatTableImporterFactory);
			}
			else
			{
				throw new ArgumentException("Unsupported file extension : " + sourceFileExtension, "sourceFileExtension");
			}
		}
	}
}
