/*
 * Builds the type exporter for a function block by letting the base set it up, then taking as
 * OpcUaNode the known node whose id is the item's structure-type name with the object-type prefix.
 */
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterTypeFB : AbstractOpcXmlExporterTypeBase
    {
        public OpcXmlExporterTypeFB(IStructureItem si, ExportContext context)
            : base(si, context)
        {
            var nodeIdStringForFbOrSdt = OpcUaStructureItemExtension.GetDataTypeNameForStructureType(si).WithObjectTypePrefix();
            OpcUaNode = OpcUAKnownNodes.GetKnownNodeIfExist(nodeIdStringForFbOrSdt);
        }
    }
}
