// Stands in for the host framework's structure provider: how an item of a structure changed.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public enum ItemChanges
    {
    }
}
