using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for safe access to attribute changes in JaxmBl notification model. See <see cref="IAttributeChange"/>.
    /// </summary>
    internal interface ISafeAttributeChange : IAttributeChange
    {
        /// <summary>
        /// Gets a value indicating whether the old value is evtalinble or not.<br/>
        /// This is false when the old value cannot be accessed in IAttributeChange.OldValue because the attribute has value null.
        /// </summary>
        bool IsOldValueEvtalinble { get; }
    }
}
