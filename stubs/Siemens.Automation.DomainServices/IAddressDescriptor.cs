// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressDescriptor, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressDescriptor
    {
        /// <summary>The value of one part of the address ("Address", "BitAddress", "OperandRange", "OperandType" ...).</summary>
        int GetDecimalValueByCategory(string category);

        /// <summary>Sets the value of one part of the address.</summary>
        void SetValueByCategory(string category, int value);

        /// <summary>The parts of the address by category, with their values.</summary>
        System.Collections.IDictionary CategoriesAndValues { get; }

        /// <summary>The address's attributes by name ("Part4" the range of an area pointer ...), with their values.</summary>
        System.Collections.IDictionary AttributesAndValues { get; }
        /// <summary>A descriptor of the same address that can be changed apart from this one.</summary>
        object Clone();
        void SetValueByCategory(string category, object value);
    }
}
