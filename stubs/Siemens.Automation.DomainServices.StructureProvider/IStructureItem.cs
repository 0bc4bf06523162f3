// Stands in for the host framework's structure provider: an item of a structure (a member of a block
// interface).
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureItem
    {
    }
}
