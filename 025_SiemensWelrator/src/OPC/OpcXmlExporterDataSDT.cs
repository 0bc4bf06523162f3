/*
 * Exports an SDT instance by checking that the writer is not null and then running the shared
 * structured export. All node creation happens in the base constructor.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using System;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterDataSDT : AbstractOpcXmlExporterDataStructuredBase
    {
        public OpcXmlExporterDataSDT(IStructureItem si, string name, string parentName, ExportContext exportContext) : base(si, name, parentName, exportContext)
        {
        }
        public override void Export(XmlWriter xmlWriter, ExportContext context)
        {
            if (xmlWriter == null)
            {
                // Rejects a null writer here, before the base export or any node state is touched.
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            base.Export(xmlWriter, context);
        }
    }
}
