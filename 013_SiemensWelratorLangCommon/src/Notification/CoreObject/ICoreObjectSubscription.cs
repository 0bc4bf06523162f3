using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    ///     A subscription to changes of core objects.
    /// </summary>
    /// <typeparam name="T">Type of the subscription.</typeparam>
    [PublicUse]
    public interface ICoreObjectSubscription<T> : ISubscription<ICoreObjectNotifications, ICoreObjectNotification, ICoreObject, ICoreObjectDescription>
        where T : ICoreObjectSubscription<T>
    {
    }
}
