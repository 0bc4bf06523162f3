// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressDescriptor, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressDescriptor
    {
        /// <summary>The value of one part of the address ("Address", "BitAddress", "OperandRange", "OperandType" ...).</summary>
        int GetDecimalValueByCategory(string category);

        /// <summary>The parts of the address by category, with their values.</summary>
        System.Collections.IDictionary CategoriesAndValues { get; }
    }
}
