// Stand-in for the host framework: the type of the root of a structure (a tag or data block) the structure provider walks.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IStructureRootTypeInfo
    {
    }
}
