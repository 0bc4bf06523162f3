/*
 * Lets callers attach and detach an EventHandler that receives PropertyAdapterUpdateEventArgs for
 * block changes; each subscribe call should be matched by an unsubscribe call with the same
 * handler.
 */
using Siemens.Automation.Basics.DataBinding;
using System;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.Eventing
{
    internal interface ISubscriptionService
    {
        void SubscribeBlockChanges(EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);
        void UnsubscribeBlockChanges(EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);
    }
}
