/*
 * Declares a broker that registers notification converters for core object changes, and a factory
 * that produces one broker per core context. A subscription targets a single object, the objects
 * reached from a parent through a relation id, or a type subscription token. Each Subscribe
 * returns a disposable subscription, which can later be removed either by the subscription object
 * or by its id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker;
using ISubscription = Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker.ISubscription;

namespace Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker
{
    internal interface ICoreObjectNotificationBroker
    {
        ISubscription Subscribe(NotificationType notificationType, ICoreObject coreObject, NotificationConverter notificationConverter, bool isDeclarationDataProviderSubscription = false );
        ISubscription Subscribe(NotificationType notificationType, ICoreObject parent, int relationId, NotificationConverter notificationConverter, params IObjectTypeInfo[] validTypes);
        ISubscription Subscribe(NotificationType notificationType, TypeSubscriptionToken subscriptionToken, NotificationConverter notificationConverter, params IObjectTypeInfo[] validTypes);

        /// <summary>
        /// These overloads also take a suspended state at registration, and an optional flag that
        /// marks subscriptions belonging to a declaration data provider.
        /// </summary>
        ISubscription Subscribe(NotificationType notificationType, NotificationConverter notificationConverter, ICoreObject coreObject, bool suspended, bool isDeclarationDataProviderSubscription = false);
        ISubscription Subscribe(NotificationType notificationType, NotificationConverter notificationConverter, ICoreObject parent, int relationId, IObjectTypeInfo[] validTypes, bool suspended, bool isDeclarationDataProviderSubscription = false);

        void Unsubscribe(ISubscription subscription);
        void Unsubscribe(int subscriptionId);
        /// <summary>
        /// The suspend call can leave out declaration data provider subscriptions, and the resume
        /// call chooses through sendNotifications whether notifications are delivered.
        /// </summary>
        void SuspendForCreation(ICoreObject coreObject, int targetToBlockRelationId, bool excludeDeclarationDataProvider);
        void ResumeFromCreation(ICoreObject coreObject, int relationIdOfTheCreatedObjects, bool sendNotifications);
    }


    /// <summary>
    /// Create takes a core context, so a separate broker can be made for each context.
    /// </summary>
    internal interface ICoreObjectNotificationBrokerFactory
    {
        ICoreObjectNotificationBroker Create(ICoreContext coreContext);
    }
}
