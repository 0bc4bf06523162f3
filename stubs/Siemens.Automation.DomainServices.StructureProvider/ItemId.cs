// Stands in for the host framework's structure provider: the id of an item of a structure.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public struct ItemId
    {
    }
}
