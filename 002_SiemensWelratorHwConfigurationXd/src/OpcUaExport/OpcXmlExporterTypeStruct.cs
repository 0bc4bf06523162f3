/*
 * Exports a struct type either as a variable type together with its data type, or as the
 * structured data type alone when no variable-type node is known for the name. In the
 * array-element context, an OpcXmlExporterTypeArrayElement for the same item runs first. Export
 * returns early when no node is known or when the node to be written was already exported, and the
 * shared IsCompletelyDefined flag limits the definitions to the first exporter.
 */
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
   internal class OpcXmlExporterTypeStruct : AbstractOpcXmlExporterTypeBase
   {
      public OpcUAVariableTypeNode VariableTypeNode
      {
         get { return OpcUaNode as OpcUAVariableTypeNode; }
      }

      public OpcXmlExporterTypeStruct(IStructureItem si, string name, ExportContext context)
         : base(si, context)
      {
         OpcUaNode = OpcUAKnownNodes.GetKnownNodeIfExist(name.WithVariableTypePrefix());
         m_StructuredDataTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(name.WithDataTypePrefix()) as OpcUAStructuredDataTypeNode;

         // The nested exporter exists only for array elements, and Export runs it before writing
         // this type.
         if (context == ExportContext.TypeExportArrayElement)
         {
            m_TypeExporter = new OpcXmlExporterTypeArrayElement(si, name, ExportContext.TypeExportArrayElement);
         }
         // With no variable-type node, Export writes only the data-type node.
         m_OnlyExportDataType = (OpcUaNode == null);
      }

      public override void Export(XmlWriter xmlWriter, ExportContext context)
      {
         if(VariableTypeNode == null && m_StructuredDataTypeNode == null)
         {
            return;
         }

         // The export-state check looks at the node that this mode will actually write.
         if (m_OnlyExportDataType && m_StructuredDataTypeNode.ExportState == OpcConstants.ExportState.AlreadyExported)
         {
            return;
         }

         if (!m_OnlyExportDataType && VariableTypeNode.ExportState == OpcConstants.ExportState.AlreadyExported)
         {
            return;
         }

         if (m_TypeExporter != null)
         {
            m_TypeExporter.Export( xmlWriter,context);
         }

         // Definitions are added only while the shared data type node is not yet completely
         // defined.
         if (!m_StructuredDataTypeNode.IsCompletelyDefined)
         {
            AddDefinitions( m_StructuredDataTypeNode );
         }
         // The flag is set even when definitions were added earlier, so later exporters of this
         // type skip that step.
         m_StructuredDataTypeNode.IsCompletelyDefined = true;

         if (m_OnlyExportDataType)
         {
            m_StructuredDataTypeNode.Export(xmlWriter);
         }
         else
         {
            (OpcUaNode as OpcUAVariableTypeNode).IsCompletelyDefined = true;
            base.Export(xmlWriter, context);
         }
      }

      private OpcUAStructuredDataTypeNode m_StructuredDataTypeNode;
      private AbstractOpcXmlExporterBase m_TypeExporter;
      private bool m_OnlyExportDataType;
   }
}
