// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IStructMember, as the PLC languages name it: a member of a structure data type.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IStructMember
    {
    }
}
