// Stands in for the host framework's object frame: walks the attributes of an attribute set, giving each
// one's name, its index in the set and its value.
namespace Siemens.Automation.ObjectFrame
{
    public interface IGenericAttributeSetEnumerator
    {
        bool MoveNext();

        /// <summary>Goes back to before the first attribute.</summary>
        void Reset();

        string Name { get; }

        int Index { get; }

        object Value { get; }

        /// <summary>The attribute the enumerator stands on (as a foreach over the set gives it).</summary>
        AttributeSetEntry Current { get; }
    }
}
