// Stands in for the host framework's address service: the descriptor of a logical address, the parts of the address
// by category (e.g. "OperandRange", "Address", "BitAddress") as they are given to it.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.DomainServices
{
    public sealed class AddressDescriptor : IAddressDescriptor
    {
        readonly Dictionary<string, object> m_Categories = new Dictionary<string, object>();

        public IDictionary CategoriesAndValues => m_Categories;

        public IDictionary AttributesAndValues { get; } = new Dictionary<string, object>();

        /// <summary>The category's value as a number; -1 where the descriptor has none.</summary>
        public int GetDecimalValueByCategory(string category) => m_Categories.TryGetValue(category, out object value) ? System.Convert.ToInt32(value, CultureInfo.InvariantCulture) : -1;

        public void SetValueByCategory(string category, int value) => m_Categories[category] = value;

        public void SetValueByCategory(string category, object value) => m_Categories[category] = value;

        public object Clone()
        {
            var copy = new AddressDescriptor();
            foreach (KeyValuePair<string, object> category in m_Categories)
            {
                copy.m_Categories.Add(category.Key, category.Value);
            }
            return copy;
        }
    }
}
