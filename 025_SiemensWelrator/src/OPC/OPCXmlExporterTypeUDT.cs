using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Uses the struct name of the UDT's data type as the node name.
    /// </summary>
    internal class OpcXmlExporterTypeUDT : AbstractOpcXmlExporterStructuredTypeBase
    {
        public OpcXmlExporterTypeUDT(IStructureItem si, ExportContext context)
            : base(si, context)
        {
            // These DataTypes get initialized so the correct name lookup for their variables works.
            // Technically these values overwrite themselves when Getting the Children, but this works for now.
            InitializeDataTypeAndVariableTypeNode(StructureItem.GetDataType().Struct.RealName());
        }
    }
}
