/*
 * Imports one V14 watch table from a reader on its VarTable element and hands the two main
 * sections to injected importers. The IdentManager content is captured first as raw XML.
 * VarTableData then creates the storage, and VarItems fills it if present. The saved ident data is
 * applied to the new storage only after that. Because every read moves forward, the sections have
 * to appear in the order IdentManager, VarTableData, VarItems.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Xml = Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
	/// <summary>
	/// This is the main importer for watch tables. It is responsible to imports a watch table from an xml reader source.
	/// This is the V14 version of the importer (v14 xml format).
	/// </summary>
	class VatTableV14XmlImporter : IVatTableXmlImporter
	{
		readonly IVatTableXmlImporter m_varTableDataImporter;
		readonly IVatTableXmlElementImporter m_varItemsImporter;

        public VatTableV14XmlImporter(IVatTableXmlImporter varTableDataImporter, 
			IVatTableXmlElementImporter varItemsImporter)
		{
			if (varTableDataImporter == null)
			{
				throw new ArgumentNullException("varTableDataImporter");
			}
			if (varItemsImporter == null)
			{
				throw new ArgumentNullException("varItemsImporter");
			}	

			m_varTableDataImporter = varTableDataImporter;
			m_varItemsImporter = varItemsImporter;
		}

		#region IVatTableXmlImporter Members

		public IVarTableStorage Import(XmlReader reader)
		{
			// The ident data is read first even though it is applied last, because the reader
			// cannot return to it once the later sections have been consumed.
			string identData = ReadIdentManagerData(reader);

            var varTableStorage = ImportVarTableData(reader);

			ImportLines(reader, varTableStorage);

			ImportIdents(identData, varTableStorage);

			return varTableStorage;
		}

		#endregion

		/// <returns>The new importer storage for the varTable</returns>
		IVarTableStorage ImportVarTableData(XmlReader reader)
		{
            if (!reader.ReadToFollowingElement("VarTableData"))
            {
                throw new VatServiceImpExpException("Xml file does not contain the VarTableData element!");
            }

            // Each section importer gets a subtree reader so it cannot read past its own element,
            // and disposing that reader puts the outer reader on the element's end tag for the
            // next search.
            using (XmlReader subReader = reader.ReadSubtree())
            {
				return m_varTableDataImporter.Import(subReader);
            }
		}

		void ImportLines(XmlReader reader, IVarTableStorage varTableStorage)
		{
            if (!reader.ReadToFollowingElement("VarItems"))
            {
                return;
            }

            using (XmlReader subReader = reader.ReadSubtree())
            {
				m_varItemsImporter.Import(subReader, varTableStorage);
            }
		}

		string ReadIdentManagerData(XmlReader reader)
		{
			if (!reader.ReadToFollowingElement("IdentManager"))
			{
				throw new VatServiceImpExpException("Xml file does not contain the IdentManager element!");
			}

            return reader.ReadInnerXml();
		}

		void ImportIdents(string identData, IVarTableStorage tableStorage)
		{
			// Eventing is off for this ident access, and any update info returned for the ident
			// XML fails the import with the count and the table name.
			using (IIdentAccess identAccess = tableStorage.CreateIdentAccess(withEventing:false))
			{
				var updateInfos = identAccess.GetIdentsForXmlOnline(identData);
				if (updateInfos != null && updateInfos.Count != 0)
				{
					throw new VatServiceImpExpException("VarTable import failed due operand update infos. count=" + updateInfos.Count.ToString()
						+ ", table=" + tableStorage.Name);
				}
			}
		}
	}
}
