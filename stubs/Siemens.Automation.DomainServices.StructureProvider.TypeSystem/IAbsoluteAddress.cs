// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IAbsoluteAddress, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IAbsoluteAddress
    {
        bool SupportsGenericAddressing { get; }

        bool SupportsTypeSafeAddressing { get; }

        IAddressTypeSafe TypeSafeAddress { get; }

        bool IsValidGenericAddress { get; }
        bool IsValidTypeSafeAddress { get; }
        IAddressGeneric GenericAddress { get; }
    }
}
