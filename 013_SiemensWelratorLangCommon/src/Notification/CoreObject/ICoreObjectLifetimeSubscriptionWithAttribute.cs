using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     A subscription to the creation and deletion of core objects and to changes of their attributes.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectLifetimeSubscriptionWithAttribute :
        ICoreObjectLifetimeSubscription<ICoreObjectLifetimeSubscriptionWithAttribute, ICoreObjectLifetimeSubscriptionWithAttribute>,
        ICoreObjectAttributeSubscription<ICoreObjectLifetimeSubscriptionWithAttribute, ICoreObjectLifetimeSubscriptionWithAttribute>
    {
    }
}
