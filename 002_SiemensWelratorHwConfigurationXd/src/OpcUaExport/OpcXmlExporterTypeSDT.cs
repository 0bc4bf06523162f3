/*
 * Exports a structured data type only once. The constructor takes the variable-type node only
 * while it is not yet completely defined, so later exporters for the same struct get no node and
 * their Export returns at once. Export marks the node as defined, adds the data-type definitions
 * if they are still missing, and writes through the base unless the node was already exported.
 */
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
   internal class OpcXmlExporterTypeSDT : AbstractOpcXmlExporterTypeBase
   {
      public OpcXmlExporterTypeSDT(IStructureItem si, ExportContext context) 
         :base(si, context)
      {
         var structName = si.DataType.Struct.RealName();
         var knownNode = OpcUAKnownNodes.GetKnownNodeIfExist(structName.WithVariableTypePrefix()) as OpcUAVariableTypeNode;
         if (knownNode != null && !knownNode.IsCompletelyDefined)
         {
            OpcUaNode = knownNode;
         }
         m_DataTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(structName.WithDataTypePrefix()) as OpcUAStructuredDataTypeNode;
         m_StructureItem = si;
      }

      public override void Export(XmlWriter xmlWriter, ExportContext context)
      {
         if (OpcUaNode == null)
         {
            return;
         }

         var node = OpcUaNode as OpcUAVariableTypeNode;
         if (!node.IsCompletelyDefined)
         {
            node.IsCompletelyDefined = true;
         }

         // Definitions go onto the shared data-type node only once; later exporters see the flag
         // and skip this step.
         if (!m_DataTypeNode.IsCompletelyDefined)
         {
            AddDefinitions(m_DataTypeNode);
            m_DataTypeNode.IsCompletelyDefined = true;
         }

         if (OpcUaNode != null && OpcUaNode.ExportState != OpcConstants.ExportState.AlreadyExported)
         {
            base.Export(xmlWriter, context);
         }
      }

      private OpcUAStructuredDataTypeNode m_DataTypeNode;
      private IStructureItem m_StructureItem;
   }
}
