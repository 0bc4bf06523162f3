// Stands in for the host framework's object frame: an attribute of an attribute set as a walk over the set gives it
// (its name, its index in the set and its value).
namespace Siemens.Automation.ObjectFrame
{
    public sealed class AttributeSetEntry
    {
        public AttributeSetEntry(string name, int index, object value)
        {
            Name = name;
            Index = index;
            Value = value;
        }

        public string Name { get; }

        public int Index { get; }

        public object Value { get; }
    }
}
