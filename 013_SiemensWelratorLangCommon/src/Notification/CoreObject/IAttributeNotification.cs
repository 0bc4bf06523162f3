using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     A description of an attribute.
    /// </summary>
    [PublicUse]
    public interface IAttributeNotification
    {
        /// <summary>
        /// Gets the attribute set info.
        /// </summary>
        IAttributeSetInfo AttributeSetInfo { get; }

        /// <summary>
        /// Gets the attribute info.
        /// </summary>
        IAttributeInfo AttributeInfo { get; }

        /// <summary>
        /// Gets the name of the attribute field.
        /// </summary>
        string AttributeName { get; }
    }
}
