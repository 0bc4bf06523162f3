/*
 * Builds the variable node for an elementary item and marks it ToBeExported. Arrays, and types
 * mapped as an array of bytes, get an array node whose data type is the upper-cased CTS type name.
 * All other items get a scalar node with the given data type and the item's start value.
 */
using System.Globalization;

using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Xml exporter for elementary data types.
    /// </summary>
    internal class OpcXmlExporterDataElementary : AbstractOpcXmlExporterBase
    {
        /// <summary>
        /// Constructor of OpcXMLExporterDataElementary.
        /// </summary>
        /// <param name="si">IStructureItem of which the OpcXMLExporterDataElementary is created.</param>
        public OpcXmlExporterDataElementary(IStructureItem si, string name, string dataType, string parentBrowseName, ExportContext context)
                   : base(si, parentBrowseName, context)
        {
            OpcUAVariableNode variableElementaryNode = null;
            // Types mapped as an array of bytes take the array path even when the item itself is
            // not an array.
            if (si.DataType.IsArray || si.DataType.IsMappedAsArrayOfByte())
            {
                // The upper-case conversion uses the invariant culture, so the type name does not
                // depend on the machine's locale.
                string arrayDataType = si.GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture);
                variableElementaryNode = CreateArrayVariableNode(name, arrayDataType, parentBrowseName);
            }
            else
            {
                // Passing false adds the item's start value as the node value.
                variableElementaryNode = CreateVariableNode(name, dataType, parentBrowseName, false);
            }

            variableElementaryNode.References.Add(new OpcUAReferenceNode(
                OpcConstants.UAStandard.Nodes.BaseDataVariableType, OpcConstants.UAStandard.References.HasTypeDefinition, true));

            // Items in a section are linked through their section folder in Export, so
            // HasComponent to the parent is added only when there is no section.
            if (si.GetSection() == null)
            {
                variableElementaryNode.References.Add(new OpcUAReferenceNode(variableElementaryNode.ParentNode.NodeIdLocal, 
                    OpcConstants.UAStandard.References.HasComponent.ToString(), false));
            }

            variableElementaryNode.ExportState = OpcConstants.ExportState.ToBeExported;
            OpcUaNode = variableElementaryNode;
        }
    }
}
