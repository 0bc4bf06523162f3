// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IStructureRoot, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureRoot
    {
    }
}
