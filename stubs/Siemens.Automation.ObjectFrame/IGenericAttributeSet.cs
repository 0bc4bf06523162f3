// Stands in for the host framework's object frame: an attribute set whose attributes are found by name
// (expando attributes).
namespace Siemens.Automation.ObjectFrame
{
    public interface IGenericAttributeSet : IAttributeSet
    {
        /// <summary>The attribute's value, or null when the set holds no attribute of that name.</summary>
        object GetAttribute(string name);

        /// <summary>Sets the attribute; null removes it.</summary>
        void SetAttribute(string name, object value);

        /// <summary>How many attributes the set holds.</summary>
        int AttributeCount { get; }

        /// <summary>The names of the set's attributes.</summary>
        System.Collections.Generic.ICollection<string> Names { get; }

        /// <summary>The values of the set's attributes, in the order of <see cref="Names"/>.</summary>
        System.Collections.Generic.ICollection<object> Values { get; }

        /// <summary>Walks the attributes the set holds (name, slot and value).</summary>
        IGenericAttributeSetEnumerator GetEnumerator();

        /// <summary>Sets the attribute in the slot (as the enumerator gives it).</summary>
        void SetAttribute(int index, object value);
    }
}
