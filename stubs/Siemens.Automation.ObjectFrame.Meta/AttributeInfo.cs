// Stands in for the host framework's object frame: an attribute of a set as the objects in memory know
// it, by its slot and name.
namespace Siemens.Automation.ObjectFrame.Meta
{
    internal sealed class AttributeInfo : IAttributeInfo
    {
        internal AttributeInfo(IAttributeSetInfo attributeSet, int index, string name)
        {
            AttributeSet = attributeSet;
            Index = index;
            Name = name;
        }

        public IAttributeSetInfo AttributeSet { get; }

        public string AttributeSetName => AttributeSet?.Name;

        public int Index { get; }

        public string Name { get; }
    }
}
