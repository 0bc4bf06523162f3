using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.VatService.Consistency.Repairer;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
	/// <summary>
	/// Importer that handles an xml formated document. It understands how to find a watch table inside of that document and knows about the schema.
	/// </summary>
	class VatXmlImporter : IVatImporter
	{
		readonly IVatTableXmlImporterFactory m_tableImporterFactory;
		readonly XmlSchema m_xmlSchema;

		IVatRepairerFactory VatRepairerFactory { get; }

        public VatXmlImporter(IVatTableXmlImporterFactory tableImporterFactory, 
			IVatRepairerFactory vatRepairerFactory,
            XmlSchema xmlSchema = null)
		{
			if (tableImporterFactory == null)
			{
				throw new ArgumentNullException("tableImporterFactory");
			}
			if (vatRepairerFactory == null)
			{
				throw new ArgumentNullException("vatRepairerFactory");
			}

			m_tableImporterFactory = tableImporterFactory;
			m_xmlSchema = xmlSchema;
			VatRepairerFactory = vatRepairerFactory;
		}

		#region IVatImporter Members

		/// <summary>
		/// Every VarTable element becomes one storage; each is repaired and flushed before the next
		/// is read, so an exception leaves the earlier tables already stored.
		/// </summary>
		public IEnumerable<IVarTableStorage> Import(TextReader textReader)
		{
			if (textReader == null)
			{
				throw new ArgumentNullException("textReader");
			}

			var storages = new List<IVarTableStorage>();

            var settings = CreateXmlReaderSettings();
			using (var reader = XmlReader.Create(textReader, settings))
			{
				// ReadToFollowing matches the local name and namespace-less name "VarTable" only.
				while (!reader.EOF && reader.ReadToFollowing("VarTable"))
				{
					var storage = ImportTable(reader);
					RepairErrorsIn(storage);
					storage.Flush();
					storages.Add(storage);
				}
			}

			return storages;
		}

		#endregion

		IVarTableStorage ImportTable(XmlReader reader)
		{
			// the current reader (when this method is called) is of type "element" and is on element VarTable.
			// Get the importer that will import one table from the xml document

			string type = reader.GetAttribute("Type");
			string version = reader.GetAttribute("Version");
			// The Type and Version attributes choose the importer and are read before ReadSubtree
			// moves the reader.
			IVatTableXmlImporter importer = m_tableImporterFactory.CreateXmlImporter(type, version);

			using (var subreader = reader.ReadSubtree())
			{
				var retVal = importer.Import(subreader);
				return retVal;
			}
		}

        XmlReaderSettings CreateXmlReaderSettings()
        {
            // Starts from the shared secure settings; only whitespace, comments and optional
            // schema validation are added.
            XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            if (m_xmlSchema != null)
            {
                settings.ValidationEventHandler += OnXmlSchemaValidation;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas.Add(m_xmlSchema);
            }

            return settings;
        }

        void OnXmlSchemaValidation(object sender, ValidationEventArgs e)
        {
            // Only errors abort the import; warnings are requested but ignored by this handler.
            if (e.Severity == XmlSeverityType.Error)
            {
                throw new VatServiceImpExpException("Schema validation fails. Invalid data in xml file.", e.Exception);
            }
        }

		/// <remarks>
		/// The main call to this point is the import.
		/// The storage can be not consistent due to a corrupted or externaly manipulate xml data as source.
		/// </remarks>
		void RepairErrorsIn(IVarTableStorage storage)
		{
		    var repairer = VatRepairerFactory.CreateRepairer(storage); 
		    repairer.Repair();
		}
	}
}
