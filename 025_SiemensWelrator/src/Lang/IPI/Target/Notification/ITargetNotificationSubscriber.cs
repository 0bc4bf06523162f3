/*
 * One registration with the notification service: its filter members repeat
 * ITargetNotificationDescription, and the inherited Callback receives the matching ITargetChanges.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.BL;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target notification subscriber, as its users call it.
    /// </summary>
    public interface ITargetNotificationSubscriber : ITargetNotificationCallbackTarget
    {
        /// <summary>
        /// The only settable member, so the meta subscription can be attached after the subscriber
        /// is built.
        /// </summary>
        IMetaSubscription MetaSubscription { get; set; }
        IEnumerable<IpiTargetAttributes> NotifyAttributes { get; }
        bool NotifyCreated { get; }
        bool NotifyDeleted { get; }
        bool NotifyTrefCreated { get; }
        bool NotifyTrefDeleted { get; }
        NotificationType TypeOfNotification { get; }
    }
}
