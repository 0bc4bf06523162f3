// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification attribute change.
namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class AttributeChange : IAttributeChange
    {
        internal AttributeChange(string attributeSetName, string attributeName)
        {
            AttributeSetName = attributeSetName;
            AttributeName = attributeName;
        }

        public string AttributeSetName { get; }
        public string AttributeName { get; }
    }
}
