// Stands in for the host framework's object frame: an attribute of an object that was written.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IAttributeChange
    {
        IAttributeSetInfo AttributeSetInfo { get; }

        /// <summary>The attribute of a set with generated code; null for an expando attribute.</summary>
        IAttributeInfo AttributeInfo { get; }

        string AttributeName { get; }

        /// <summary>The value the attribute had before it was written (null where it had none).</summary>
        object GetOldValue();
    }
}
