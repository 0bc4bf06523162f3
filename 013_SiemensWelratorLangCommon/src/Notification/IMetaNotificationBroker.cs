using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A meta notification broker.
    /// </summary>
    [PublicUse]
    public interface IMetaNotificationBroker
    {
        /// <summary>
        ///     Subscribe to a given meta description. De- and subscribes are parallelizable.
        /// </summary>
        /// <param name="metaDescription">Description to subscribe with.</param>
        /// <returns>
        ///     A new meta subscription.
        /// </returns>
        IMetaSubscription Subscribe(IMetaDescription metaDescription);

        /// <summary>
        ///     Unsubscribe a given meta subscription. De- and subscribes are parallelizable.
        /// </summary>
        /// <param name="metaSubscription">A meta subscription to unsubscribe.</param>
        void Unsubscribe(IMetaSubscription metaSubscription);

        /// <summary>
        ///     Wait for previous sent notifications to finish and suspend all further notifications to the concerning types.
        ///     Attribute changes are ignored as they are excluded as a cause of ugly slowdown.
        /// </summary>
        /// <param name="typeIds">types to be suspended</param>
        /// <returns>
        ///     Interface def. to clear the suspend process. Can be done via using or manually.
        /// </returns>
        ISuspendedNotification SuspendWriteNotificationWorkaround(IEnumerable<TypeId> typeIds);
    }
}
