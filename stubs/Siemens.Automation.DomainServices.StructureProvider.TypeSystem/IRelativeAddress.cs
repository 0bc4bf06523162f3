// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IRelativeAddress, as the PLC languages name it:
// the address of a structure item relative to its root, generic (an offset) or type-safe (a path of local ids).
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IRelativeAddress
    {
        bool IsValidGenericAddress { get; }
        bool IsValidTypeSafeAddress { get; }
        bool SupportsGenericAddressing { get; }
        uint GenericCumulatedOffset { get; }
        bool SupportsTypeSafeAddressing { get; }
        System.Collections.Generic.IReadOnlyList<uint> TypeSafeCumulatedLidPath { get; }
    }
}
