// Stands in for the host framework's structure provider: how an item of a structure changed.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public enum ItemChanges
    {
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        NoChanges = 0,
    }
}
