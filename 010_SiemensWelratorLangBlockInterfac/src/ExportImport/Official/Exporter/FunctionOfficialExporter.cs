/*
 * Exports a function's block interface through the shared base exporter. It changes one thing:
 * remanence writing is switched off for every member.
 */
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Exception;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Visitor;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using SL = Siemens.Welrator.Lang;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
    internal class FunctionOfficialExporter : OfficialExporterBase
    {
        internal FunctionOfficialExporter(IDeclaration blockInterface, Services.XmlExportImport.XmlExportInfo exportInfo, OfficialXmlDialect dialect)
            : base(blockInterface, exportInfo, dialect)
        {
        }
        


        /// <summary>
        /// The empty body replaces the base behaviour, so function members never get any remanence
        /// output.
        /// </summary>
        protected override void WriteRemanence(IMember member)
        {
            //If member is a function, remanence is always "NonRetain"
            // Do nothing here
        }

    }
}
