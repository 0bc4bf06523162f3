// Stands in for the host framework's object frame: an attribute written on an object in memory.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class AttributeChange : IAttributeChange
    {
        internal AttributeChange(IAttributeSetInfo attributeSetInfo, IAttributeInfo attributeInfo, string attributeName)
        {
            AttributeSetInfo = attributeSetInfo;
            AttributeInfo = attributeInfo;
            AttributeName = attributeName;
        }

        public IAttributeSetInfo AttributeSetInfo { get; }

        public IAttributeInfo AttributeInfo { get; }

        public string AttributeName { get; }

        /// <summary>The value before the write, set by the object as it writes.</summary>
        internal object OldValue { get; set; }

        public object GetOldValue() => OldValue;
    }
}
