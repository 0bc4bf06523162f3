/*
 * Extends the public CreateSubscription entry with direct registration of
 * ITargetNotificationSubscriber objects, which carry the same filter flags as
 * ITargetNotificationDescription plus a callback and a settable meta subscription.
 */
using System;
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.IPI.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPE;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target.BL;
using Siemens.Welrator.Lang.IPI.Target.Notification;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target notification service internal, as its users call it.
    /// </summary>
    public interface ITargetNotificationServiceInternal : ITargetNotificationService
    {
        /// <summary>
        /// Registers a subscriber whose creation, deletion and attribute flags choose what reaches
        /// its Callback.
        /// </summary>
        void Subscribe(ITargetNotificationSubscriber targetNotificationSubscriber);
        /// <summary>
        /// Takes no subscriber, unlike the two methods around it.
        /// </summary>
        void SubscribeToUpdateBusinessLogic();
        /// <summary>
        /// Pairs with Subscribe for the same subscriber object.
        /// </summary>
        void Unsubscribe(ITargetNotificationSubscriber targetNotificationSubscriber);
    }
}
