/*
 * Publishes arguments to subscribers by service name; Subscribe returns the details that
 * UnSubscribe later takes to end that subscription.
 */
using System.Collections.Generic;
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework
{
    internal interface IHwcnNotificationService
    {
        bool Publish(string serviceName, object argument);

        IHwcnSubscriptionDetails Subscribe(string serviceName, Action<object> onNotification);

        bool UnSubscribe(IHwcnSubscriptionDetails subscriberMembershipDetails);
    }
}
