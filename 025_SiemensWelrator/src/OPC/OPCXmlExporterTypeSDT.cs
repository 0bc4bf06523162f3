using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Uses the struct's real type name as the data type node name.
    /// </summary>
    internal class OpcXmlExporterTypeSDT : AbstractOpcXmlExporterStructuredTypeBase
    {
        public OpcXmlExporterTypeSDT(IStructureItem si, ExportContext context)
            : base(si, context)
        {
            // These DataTypes get initialized so the correct name lookup for their variables works.
            // Technically these values overwrite themselves when Getting the Children, but this works for now.
            InitializeDataTypeAndVariableTypeNode(StructureItem.DataType.Struct.RealName());
        }
    }
}
