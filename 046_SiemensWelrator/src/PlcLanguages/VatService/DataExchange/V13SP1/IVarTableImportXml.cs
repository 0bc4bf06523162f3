/*
 * Imports a table from XML into a folder, taking the force-table mode from the configuration; a
 * bool reports the outcome and the table comes back through an out parameter.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.V13SP1
{
    internal interface IVarTableImportXml
    {
        bool StartImportXml(
            ICoreObject folder,                
            XmlReader reader,
            string tableType, 
            IVatImportConfiguration importConfiguration,
            out ICoreObject importedTable);
    }
}
