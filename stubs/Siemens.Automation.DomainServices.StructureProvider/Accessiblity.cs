// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider value type Accessiblity, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public struct Accessiblity
    {
    }
}
