// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.XmlHelper enum DocumentationAttributeAccess.
namespace Siemens.Automation.CommonServices.Printing.XmlHelper
{
    public enum DocumentationAttributeAccess
    {
        Readonly,
        Writable
    }
}
