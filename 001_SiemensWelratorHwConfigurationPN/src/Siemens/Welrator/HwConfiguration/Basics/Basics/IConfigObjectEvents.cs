using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The changes of a configuration object that others can subscribe to.</summary>
    public interface IConfigObjectEvents : IConfigEvents
    {
        event ConfigObjectEventHandler ObjectChanged;

        event ConfigObjectEventHandler ObjectDeleted;

        /// <summary>Raised when the object's type is exchanged for another (version of the) type.</summary>
        event ConfigObjectEventHandler ConfigObjectTypeChanged;

        /// <summary>Tells the subscribers that the attribute (of the attribute set with the full name) changed to the value.</summary>
        void OnObjectChanged(string attribute, string attributeSet, object newValue);

        void RegisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs;

        void UnregisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs;

        /// <summary>
        /// The ACF of the name (an INotificationAcf of the object) hears of the object's
        /// changes of the kinds given, until <see cref="UnregisterAcfNotification"/>.
        /// </summary>
        void RegisterAcfNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, string acfName);

        /// <summary>Ends what <see cref="RegisterAcfNotification"/> began for the ACF of the name.</summary>
        void UnregisterAcfNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
            Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes changesOfInterest, string acfName);
    }
}
