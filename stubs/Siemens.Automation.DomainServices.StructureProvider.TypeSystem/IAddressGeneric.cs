// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IAddressGeneric: the generic (not type-safe) address of a structure item.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IAddressGeneric
    {
        /// <summary>The parts of the address by category (OperandRange, OperandType, DBNumber, Address, BitAddress).</summary>
        System.Collections.Generic.IReadOnlyDictionary<string, object> CategoriesAndValues { get; }

        string Target { get; }
    }
}
