using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     A subscription to the creation and deletion of core objects.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectLifetimeSubscription :
        ICoreObjectLifetimeSubscription<ICoreObjectLifetimeSubscription, ICoreObjectLifetimeSubscription>
    {
    }
}
