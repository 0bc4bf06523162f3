/*
 * Exports the type of an array element to OPC UA XML. Elementary and string elements reuse the
 * known node for the given data type name and mark it for export. Structured elements pair a known
 * variable-type node with its structured data-type node. For structured elements the definitions
 * are built once, from the element's own members, and the shared IsCompletelyDefined flag keeps
 * other exporters from adding them again.
 */
using System.Linq;
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
   internal class OpcXmlExporterTypeArrayElement : AbstractOpcXmlExporterTypeBase
   {
      public OpcXmlExporterTypeArrayElement(IStructureItem si, string dataType, ExportContext context) 
         :base(si, context)
      {
         if (si.GetDataType().IsString || si.GetDataType().IsElementary)
         {
            OpcUaNode = OpcUAKnownNodes.GetKnownNode( dataType );
            OpcUaNode.ExportState = OpcConstants.ExportState.ToBeExported;
         }
         else
         {
            m_StructureDataTypeNode = OpcUAKnownNodes.GetKnownNode(dataType.WithDataTypePrefix()) as OpcUAStructuredDataTypeNode;
            OpcUaNode = OpcUAKnownNodes.GetKnownNode(dataType.WithVariableTypePrefix());
         }
      }

      public override void Export(XmlWriter xmlWriter, ExportContext context)
      {
         if (StructureItem.GetDataType().IsString || StructureItem.GetDataType().IsElementary)
         {
            OpcUaNode.Export( xmlWriter);
         }
         else
         {
            base.Export(xmlWriter, context);

            // The flag lives on the shared known node, so only the first exporter for this type
            // adds definitions, and both nodes are then marked as defined.
            if (!m_StructureDataTypeNode.IsCompletelyDefined)
            {
               AddDefinitions(m_StructureDataTypeNode);
               m_StructureDataTypeNode.IsCompletelyDefined = true;
               (OpcUaNode as OpcUAVariableTypeNode).IsCompletelyDefined = true;
            }

            OpcUaNode.Export(xmlWriter);
         }
      }

      protected override bool CanAddDefinitions()
      {
         return StructureItem.DataType.IsArray || base.CanAddDefinitions();
      }

      protected override System.Collections.Generic.IReadOnlyList<IStructureItem> GetChildrenToBeExported()
      {
         // For an array item the members are taken from its first child, the element, so the
         // definition describes the element type rather than the array.
         return StructureItem.DataType.IsArray 
            ? StructureItem.Children.First().Children 
            : base.GetChildrenToBeExported();
      }

      private OpcUAStructuredDataTypeNode m_StructureDataTypeNode;
   }
}
