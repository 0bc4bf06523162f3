// Stand-in for the host framework: Siemens.Automation.ObjectFrame.Meta class AttributeValueInfo, one attribute value to
// set on a core object: the attribute set it belongs to, the attribute's name and the value.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public class AttributeValueInfo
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
