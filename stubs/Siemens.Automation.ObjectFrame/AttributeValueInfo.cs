// Stand-in for the host framework's object frame: a value to write to an attribute of an attribute set.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public sealed class AttributeValueInfo
    {
        public AttributeValueInfo(IAttributeSetInfo attributeSet, string attributeName, object value)
        {
            AttributeSet = attributeSet;
            AttributeName = attributeName;
            Value = value;
        }

        public IAttributeSetInfo AttributeSet { get; }

        public string AttributeName { get; }

        public object Value { get; }
    }
}
