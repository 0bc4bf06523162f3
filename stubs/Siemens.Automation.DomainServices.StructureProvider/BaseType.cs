// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider enum BaseType, the base browsable
// types of the structure provider's items: an absolute (leaf) item or a group of items.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public enum BaseType
    {
        Absolute,
        Group,
    }
}
