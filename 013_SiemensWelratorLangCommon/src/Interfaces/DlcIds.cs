using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Interfaces
{
    /// <summary>
    ///     Defines C# DLC identifiers.
    /// </summary>
    [PublicUse]
    public static class DlcIds
    {
        /// <summary>
        ///     MetaNotificationBrokerFactory implementation for .Net.
        /// </summary>
        public const string MetaNotificationBrokerFactory =
            "Siemens.Simatic.Lang.Common.Notification.MetaNotificationBrokerFactory";

        /// <summary>
        ///     NotificationServiceFactory implementation for .Net.
        /// </summary>
        public const string NotificationServiceFactory =
            "Siemens.Simatic.Lang.Common.Notification.NotificationServiceFactory";
    }
}
