// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IRelativeAddress, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IRelativeAddress
    {
        bool IsValidGenericAddress { get; }
        bool IsValidTypeSafeAddress { get; }
    }
}
