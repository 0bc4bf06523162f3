using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// The online target online state notification, as its users build and read it.
    /// </summary>
    public class OnlineTargetOnlineStateNotification
    {
        public ISwControllerTarget OnlineTarget { get; }

        public OnlineStateTransition Transition { get; }

        public OnlineTargetOnlineStateNotification(ISwControllerTarget onlineTarget, OnlineStateTransition transition)
        {
            if (onlineTarget == null)
                throw new ArgumentNullException("onlineTarget");

            OnlineTarget = onlineTarget;
            Transition = transition;
        }
    }
}
