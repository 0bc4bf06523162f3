/*
 * Exports a UDT instance by passing straight through to the shared structured export; all its
 * nodes are built in the base constructor.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterDataUDT : AbstractOpcXmlExporterDataStructuredBase
    {
        public OpcXmlExporterDataUDT(IStructureItem si, string name, string parentName, ExportContext exportContext) : base(si, name, parentName, exportContext)
        {
        }
        public override void Export(XmlWriter xmlWriter, ExportContext context)
        {
            base.Export(xmlWriter, context);
        }
    }
}
