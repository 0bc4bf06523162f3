using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    /// DEPRECATED NOT SUPPORTED -- Do not use this class; ICoreObjectLifetimeSubscriptionWithAttribute is deprecated and not supported anymore.
    /// Subscription to core object lifetime and attribute changes; restricted to one core object type and specified attribute collections
    /// </summary>
    internal class CoreObjectLifetimeSubscriptionWithAttribute : ICoreObjectLifetimeSubscriptionWithAttribute
    {
        public ICoreObjectLifetimeSubscriptionWithAttribute AddAttribute(AttributeDescriptor descriptor)
        {
            return this;
        }

        public void Subscribe(Action<ICoreObjectNotifications> callback)
        {
            throw new NotImplementedException();
        }

        public void Unsubscribe()
        {
            throw new NotImplementedException();
        }

        public ICoreObjectLifetimeSubscriptionWithAttribute NotifyCreation()
        {
            return this;
        }

        public ICoreObjectLifetimeSubscriptionWithAttribute NotifyDeletion()
        {
            return this;
        }
    }
}
