/*
 * Exports a user-defined type whose definition work happens in the constructor. Whenever the known
 * nodes exist, the variable-type node is marked completely defined, and the data-type node
 * receives its definitions and is marked as well. Other exporters that check IsCompletelyDefined
 * then skip adding definitions for this type.
 */
using System.Xml;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
   internal class OpcXmlExporterTypeUDT : AbstractOpcXmlExporterTypeBase
   {
      public OpcXmlExporterTypeUDT(IStructureItem si, ExportContext context) 
         :base(si, context)
      {
         var structName = si.GetDataType().Struct.RealName();
         OpcUaNode = OpcUAKnownNodes.GetKnownNodeIfExist(structName.WithVariableTypePrefix());
         if(OpcUaNode != null)
         {
            (OpcUaNode as OpcUAVariableTypeNode).IsCompletelyDefined = true;
         }
         m_StructuredDataTypeNode = OpcUAKnownNodes.GetKnownNodeIfExist(structName.WithDataTypePrefix()) as OpcUAStructuredDataTypeNode;
         if(m_StructuredDataTypeNode != null)
         {
            AddDefinitions(m_StructuredDataTypeNode);
            m_StructuredDataTypeNode.IsCompletelyDefined = true;
         }
      }

      public override void Export(XmlWriter xmlWriter, ExportContext context)
      {
         // Only the writing is left at this point, and the base class does it.
         base.Export(xmlWriter, context);
      }

      private OpcUAStructuredDataTypeNode m_StructuredDataTypeNode;
   }
}
