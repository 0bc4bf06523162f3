// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IAddressTypeSafe, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IAddressTypeSafe
    {
        /// <summary>The local ids of the item and the members above it, outermost first.</summary>
        System.Collections.Generic.IReadOnlyList<uint> LidPath { get; }

        /// <summary>The runtime id of the item's type.</summary>
        uint Rid { get; }

        uint CRC { get; }
    }
}
