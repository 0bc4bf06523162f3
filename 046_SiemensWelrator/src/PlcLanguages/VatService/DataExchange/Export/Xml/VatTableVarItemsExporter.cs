/*
 * Passes all line storages of the table and their line comments to
 * VarItemXmlProcessing.WriteXmlItems, which writes them into destWriter; no argument checks happen
 * in this class.
 */
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    class VatTableVarItemsExporter : IVatTableXmlExporter
    {
        public void Export(IVarTableStorage sourceTable, XmlWriter destWriter)
        {
            var varLines = sourceTable.GetVarLineCollectionStorage();
            VarItemXmlProcessing.WriteXmlItems(destWriter, varLines.GetAllLineStorages(), varLines.GetLineComments());
        }
    }
}
