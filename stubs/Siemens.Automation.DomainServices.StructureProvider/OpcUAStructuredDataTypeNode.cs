// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider class OpcUAStructuredDataTypeNode, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public class OpcUAStructuredDataTypeNode
    {
    }
}
