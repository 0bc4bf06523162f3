/*
 * Keeps, per service name, a table of callbacks keyed by a running subscription number, and calls
 * every callback for a name when something is published under it. Attach must run before Publish,
 * Subscribe or UnSubscribe, because it creates the table. Calling Attach again replaces the table
 * and drops all subscriptions. Subscribe returns a HwcnSubscriptionDetails carrying the number and
 * the name, which UnSubscribe later uses to find the entry.
 */
using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework
{
    class HwcnNotificationService : IAttachable, IHwcnNotificationService
    {
        private IWorkingContext m_WorkingContext;
        private IDictionary<string, IDictionary<int, Action<object>>> subscribersServer;
        /// <summary>
        /// One counter serves all service names, so numbers are unique across names: subscribing to
        /// "A" then to "B" gives 1 and 2. Attach does not reset it.
        /// </summary>
        private int subcriptionId = 0;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            subscribersServer = new Dictionary<string, IDictionary<int, Action<object>>>();
            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        bool IHwcnNotificationService.Publish(string serviceName, object argument)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException(nameof(serviceName), "serviceId should be null or empty");
            }
            // False means nobody has ever subscribed to the name. A name whose subscribers have
            // all unsubscribed keeps an empty table, so Publish then returns true without calling
            // anything.
            if (!subscribersServer.TryGetValue(serviceName, out IDictionary<int, Action<object>> observers))
            {
                return false;
            }
            foreach (KeyValuePair<int, Action<object>> observer in observers)
            {
                // Callbacks run synchronously on the caller's thread, each with the same argument.
                // An exception from one callback stops the remaining ones.
                observer.Value.Invoke(argument);
            }
            return true;
        }

        IHwcnSubscriptionDetails IHwcnNotificationService.Subscribe(string serviceName, Action<object> onNotification)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException(nameof(serviceName), "serviceId should be null or empty");
            }
            if (onNotification == null)
            {
                throw new ArgumentNullException(nameof(onNotification), "onNotification should be null");
            }

            // The counter is raised before use, so the first subscription gets 1.
            subcriptionId++;
            if (subscribersServer.ContainsKey(serviceName))
            {
                subscribersServer[serviceName].Add(subcriptionId, onNotification);
            }
            else
            {
                subscribersServer.Add(serviceName, new Dictionary<int, Action<object>>() { { subcriptionId, onNotification } });
            }

            return new HwcnSubscriptionDetails(subcriptionId, serviceName);
        }

        bool IHwcnNotificationService.UnSubscribe(IHwcnSubscriptionDetails subscriberMembershipDetails)
        {
            if (IsInvalidSubscriberMembershipDetails(subscriberMembershipDetails))
            {
                return false;
            }

            // Only the callback is removed; the service name's entry stays even when it becomes
            // empty.
            subscribersServer[subscriberMembershipDetails.ServiceName].Remove(subscriberMembershipDetails.SubcriptionId);
            return true;
        }

        private bool IsInvalidSubscriberMembershipDetails(IHwcnSubscriptionDetails subscriberMembershipDetails)
        {
            // Null details, an unknown name or an id already removed all yield false, so a second
            // UnSubscribe with the same details returns false. A null ServiceName makes
            // ContainsKey throw ArgumentNullException.
            return subscriberMembershipDetails == null
                   || !subscribersServer.ContainsKey(subscriberMembershipDetails.ServiceName)
                   || !subscribersServer[subscriberMembershipDetails.ServiceName].ContainsKey(subscriberMembershipDetails.SubcriptionId);
        }
    }

    class HwcnSubscriptionDetails : IHwcnSubscriptionDetails
    {
        private int m_SubcriptionId;
        private string m_ServiceName;

        internal HwcnSubscriptionDetails(int subcriptionId, string serviceName)
        {
            m_SubcriptionId = subcriptionId;
            m_ServiceName = serviceName;
        }

        int IHwcnSubscriptionDetails.SubcriptionId => m_SubcriptionId;

        string IHwcnSubscriptionDetails.ServiceName => m_ServiceName;
    }
}
