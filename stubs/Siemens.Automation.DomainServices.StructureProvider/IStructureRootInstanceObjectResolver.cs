// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider interface
// IStructureRootInstanceObjectResolver, the service of a structure root that resolves the instance object it stands for.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureRootInstanceObjectResolver
    {
    }
}
