/*
 * Looks up the known object-type node for a function block's structure type by its prefixed name,
 * leaving it null when none is known; the base class does the export.
 */
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
   internal class OpcXmlExporterTypeFB : AbstractOpcXmlExporterTypeBase
   {
      public OpcXmlExporterTypeFB(IStructureItem si, string name, ExportContext context) 
         :base(si, context)
      {
         var typeName=si.GetDataTypeNameForStructureType().WithObjectTypePrefix();
         OpcUaNode = OpcUAKnownNodes.GetKnownNodeIfExist( typeName );
      }
   }
}
