/*
 * Forwards a notification about an offline object to the notification broker of its online
 * counterpart. Attach loads the required service provider through the DLC manager, takes the
 * online service and target info provider from it and creates a target factory; PreDetach clears
 * all three, so Notify is meant to run only between the two. Notify checks the working context and
 * the target, maps the core object to an offline controller target and looks up the matching
 * online target. It then loads the notification service from that online target's own working
 * context and hands the notification to its typed broker. When the target is not online or has no
 * online counterpart, the notification is dropped without any signal to the caller.
 */
namespace Siemens.Welrator.Lang.Online.Notifications
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Online.Adapters;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.RequiredServices;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;

    internal class OnlineNotificationLegacyPublisher :
        DlcBase,
        IOnlineNotificationLegacyPublisher
    {
        /// <summary>
        /// Assigned in Attach and set to null in PreDetach, together with the other two service
        /// fields.
        /// </summary>
        private IOnlineService m_OnlineService;
        private ITargetInfoProvider m_TargetInfoProvider;

        /// <summary>
        /// The setter is protected, so a derived class can assign a different factory after Attach
        /// has run.
        /// </summary>
        protected ISwControllerTargetFactory SwControllerTargetFactory { get; set; }

        protected override void Attach()
        {
            // The same loaded object is cast both to IRequiredServiceProvider and to
            // ITargetInfoProvider, so it must implement both interfaces or Attach throws
            // InvalidCastException.
            var requiredServiceProvider = DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
            this.m_OnlineService = ((IRequiredServiceProvider)requiredServiceProvider).LoadOnlineService(this.WorkingContext);
            this.m_TargetInfoProvider = (ITargetInfoProvider)requiredServiceProvider;
            this.SwControllerTargetFactory = new SwControllerTargetFactory();
        }

        protected override void PreDetach()
        {
            m_OnlineService = null;
            m_TargetInfoProvider = null;
            this.SwControllerTargetFactory = null;
        }

        public void Notify<TNotification>(TNotification notification, ICoreObject targetCoreObject)
        {
            if (WorkingContext == null || ((IPlatformServiceContainer)WorkingContext).IsDetached)
            {
                throw new WorkingContextException("The working context is detached! scope=" + WorkingContext?.Scope);
            }
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException(nameof(targetCoreObject));
            }
            // A target that is being deleted is rejected like one already deleted, before any
            // target is built from it.
            if (targetCoreObject.IsDeleted || targetCoreObject.IsDeleting)
            {
                throw new ArgumentException("target deleted", nameof(targetCoreObject));
            }

            var offlineTarget = this.SwControllerTargetFactory.CreateTarget(targetCoreObject);
            // Returns quietly when the target is offline; the caller cannot tell that nothing was
            // published.
            if (!m_OnlineService.IsTargetOnline(offlineTarget, false))
            {
                return;
            }

            var onlineTarget = m_OnlineService.FindOnlineTarget(offlineTarget);
            if (onlineTarget == null)
            {
                return;
            }

            // The broker comes from the online target's working context, not from this
            // publisher's, so listeners registered in that context are the ones that receive the
            // notification.
            var detachedWorkingcontext = m_TargetInfoProvider.GetWorkingContextOf(onlineTarget);
            var notificationService = (IOnlineNotificationBrokerService)detachedWorkingcontext.DlcManager.Load("Siemens.Welrator.Lang.Online.Notifications.INotificationService");
            var notificationBroker = notificationService.GetNotificationBroker<TNotification>(onlineTarget);
            notificationBroker.Notify(notification);
        }
    }
}
