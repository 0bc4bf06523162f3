// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IAddressGeneric: the generic (not type-safe) address of a structure item.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IAddressGeneric
    {
        string Target { get; }
    }
}
