// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IStructureRelativeItem: a structure item addressed relative to its structure (a service its items hand out).
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureRelativeItem
    {
    }
}
