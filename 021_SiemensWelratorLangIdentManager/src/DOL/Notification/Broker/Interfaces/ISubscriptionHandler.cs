namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;


    /// <summary>
    /// Gives access to current subscriptions and the ident manager they belong to.
    /// </summary>
    internal interface ISubscriptionHandler
    {
        IEnumerable<IdentSubscription> GetIdentSubscriptions();

        /// <summary>
        /// Finds the subscription registered under the given cookie.
        /// </summary>
        IdentSubscription GetIdentSubscription(IIdentManagerCookie notificationId);

        IIdentManagerExternal GetIdentManager();
    }
}
