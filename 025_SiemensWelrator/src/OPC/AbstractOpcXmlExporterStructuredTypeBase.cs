/*
 * Writes a structured OPC UA type to XML, using a variable type node or a structured data type
 * node found in the known-node registry under prefixed names.
 * InitializeDataTypeAndVariableTypeNode must run before Export. It keeps the variable type only
 * while that type is not completely defined, and it flags a data-type-only export when no variable
 * type was kept but a data type exists. Export skips nodes that are already exported and fills in
 * data type definitions once. It then writes either the data type node alone or the variable type
 * through the base export.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal abstract class AbstractOpcXmlExporterStructuredTypeBase : AbstractOpcXmlExporterTypeBase
    {
        protected OpcUAStructuredDataTypeNode StructuredDataTypeNode;
        protected bool OnlyExportDataType;

        public AbstractOpcXmlExporterStructuredTypeBase(IStructureItem si, ExportContext exportContext)
            : base(si, exportContext)
        {
        }

        protected void InitializeDataTypeAndVariableTypeNode(string dataTypeName)
        {
            OpcUAVariableTypeNode variableTypeNode = GetVariableTypeNode(dataTypeName);

            // A variable type that is already completely defined leaves OpcUaNode unchanged.
            if (variableTypeNode != null && variableTypeNode.IsCompletelyDefined == false)
            {
                OpcUaNode = variableTypeNode;
            }

            StructuredDataTypeNode = GetDataTypeNode(dataTypeName);

            OnlyExportDataType = OpcUaNode == null && StructuredDataTypeNode != null;
        }

        /// <summary>
        /// In context of OPC, all Definition of DataTypes and VariableTypes are exported
        /// independed from the fact if they are really to be used or not.
        /// The reason is that the Container element must be exported only her.
        /// </summary>
        public override void Export(XmlWriter xmlWriter, ExportContext context)
        {
            // There is neither a pending variable type nor a data type to write, so the method
            // writes nothing.
            if (OpcUaNode == null && OnlyExportDataType == false)
            {
                return;
            }

            if (OnlyExportDataType && StructuredDataTypeNode.ExportState == OpcConstants.ExportState.AlreadyExported)
            {
                return;
            }

            if (OpcUaNode != null && OpcUaNode.ExportState == OpcConstants.ExportState.AlreadyExported)
            {
                return;
            }

            // Additional information to the DataType which depends on the concrete Tag.
            if (StructuredDataTypeNode != null && StructuredDataTypeNode.IsCompletelyDefined == false)
            {
                AddDefinitions(StructuredDataTypeNode);
                // Later tags that share this data type then skip adding definitions again.
                StructuredDataTypeNode.IsCompletelyDefined = true;
            }

            if (OnlyExportDataType)
            {
                StructuredDataTypeNode.ExportState = OpcConstants.ExportState.ToBeExported;
                StructuredDataTypeNode.Export(xmlWriter);
                return;
            }

            ((OpcUAVariableTypeNode)(OpcUaNode)).IsCompletelyDefined = true;
            // A later initialization for the same name now ignores this variable type.
            base.Export(xmlWriter, context);
        }

        private OpcUAStructuredDataTypeNode GetDataTypeNode(string dataTypeName)
        {
            return OpcUAKnownNodes.GetKnownNodeIfExist(dataTypeName.WithDataTypePrefix()) as OpcUAStructuredDataTypeNode;
        }

        private OpcUAVariableTypeNode GetVariableTypeNode(string dataTypeName)
        {
            return OpcUAKnownNodes.GetKnownNodeIfExist(dataTypeName.WithVariableTypePrefix()) as OpcUAVariableTypeNode;
        }
    }
}
