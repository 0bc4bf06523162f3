/*
 * Builds the OPC UA variable node for an elementary value, which may be scalar or array. All
 * elementary values share BaseDataVariableType as their type definition. The node is linked to its
 * parent in the same way as structured nodes, with Organizes for a top-level tag and HasComponent
 * otherwise, and then registered with OpcUAKnownNodes. Array elements are exported as children
 * only in the data contexts, and only when ShouldExportArrayMembers is set.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.OV.Primitives.Account;
using Siemens.Welrator.Lang.Types;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.OPC
{
    internal class OpcXmlExporterDataElementary : AbstractOpcXmlInstanceExporter
    {
        public OpcXmlExporterDataElementary(IStructureItem si, string name, string dataType, string parentNodeIdLocal, ExportContext context) : base(si, parentNodeIdLocal, context)
        {
            OpcUAVariableNode variableNode = null;
            // Items mapped as an array of byte are exported as arrays too. Their data type is the
            // upper-cased real name of the item's type rather than the dataType argument.
            if (si.DataType.IsArray || si.DataType.IsMappedAsArrayOfByte())
            {
                var arrayDataType = si.GetDataType().CtsDataType.RealName().ToUpper(CultureInfo.InvariantCulture);
                variableNode = CreateArrayVariableNode(name, arrayDataType, ParentNodeIdLocal);
            }
            else
            {
                variableNode = CreateVariableNode(name, dataType, ParentNodeIdLocal, false);
            }

            //datatype all elementary datatypes should be handle equal
            variableNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.BaseDataVariableType, OpcConstants.UAStandard.References.HasTypeDefinition, true));

            // A section, even an empty one, skips these parent references;
            // AbstractOpcXmlInstanceExporter.Export adds the section reference instead.
            if (si.GetSection() == null)
            {
                if ((si.Parent == null) && si.IsTag())
                {
                    variableNode.References.Add(new OpcUAReferenceNode(variableNode.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.Organizes.ToString(), false));
                }
                else
                {
                    variableNode.References.Add(new OpcUAReferenceNode(variableNode.ParentNode.NodeIdLocal, OpcConstants.UAStandard.References.HasComponent.ToString(), false));
                }
            }
            variableNode.ExportState = OpcConstants.ExportState.ToBeExported;
            OpcUaNode = variableNode;
            OpcUAKnownNodes.AddUserNode(OpcUaNode);
        }
        protected override IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            // Scalars and arrays outside the data contexts use the base child selection. Past this
            // point the item is always an array in a data context.
            if (!StructureItem.DataType.IsArray || (StructureItem.DataType.IsArray && !IsDataExport()))
            {
                return base.GetChildrenToBeExported();
            }
            //Note: in data export mode the instance structure has to be exported only some values have to be exported in type export mode
            IReadOnlyList<IStructureItem> result = null;
            //export of array members is always an struct!!!
            if (StructureItem.DataType.IsArray && !OpcUAKnownNodes.ShouldExportArrayMembers)
            {
                // In data export, the elements of an elementary array are returned as children
                // only when ShouldExportArrayMembers is set; otherwise the array is a single node.
                return result;
            }

            return StructureItem.Children;           
        }

        private bool IsDataExport()
        {
            return (ExportContext == ExportContext.Data) || (ExportContext == ExportContext.DataFB) || (ExportContext == ExportContext.DataUDT) || (ExportContext == ExportContext.DataSDT);
        }
    }
}
