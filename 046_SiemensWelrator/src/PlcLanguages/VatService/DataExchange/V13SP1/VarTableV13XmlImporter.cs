/*
 * Runs the older import path behind the IVatTableXmlImporter interface: each call builds a new
 * VarTableImportXml, which imports the table from the reader into the destination folder and hands
 * back the table's core object through an out parameter, and wraps that core object in a new
 * VarTableStorage. The constructor stores its arguments as given, without null checks.
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.V13SP1
{
    internal sealed class VarTableV13XmlImporter : IVatTableXmlImporter
    {
        private VatService m_VatService;
        private ICoreObject m_DestFolder;
        private string m_TableType;
        private IVatImportConfiguration m_ImportConfiguration;

        public VarTableV13XmlImporter(VatService service, ICoreObject destFolder, string tableType, IVatImportConfiguration importConfiguration)
        {
            m_VatService = service;
            m_DestFolder = destFolder;
            m_TableType = tableType;
            m_ImportConfiguration = importConfiguration;
        }

        public IVarTableStorage Import(XmlReader tableXmlReader)
        {
            var varTableImportXml = new VarTableImportXml(m_VatService);
            // The table type and import configuration are passed through unchanged, so any force
            // table choice is made inside this call.
            varTableImportXml.StartImportXml(m_DestFolder, tableXmlReader, m_TableType, m_ImportConfiguration, out ICoreObject varTableData);

            // The storage is built directly on the core object returned by the import, with null
            // as its second argument.
            var varTableStorage = new VarTableStorage(varTableData, null);

            return varTableStorage;
        }
    }
}
