/*
 * Bridges an F-object's PropertyChanged events to adapter handlers, filtered to a single property
 * name. Observe wraps each object and handler pair in a subscription that holds the name and
 * forwards only matching changes. EndObserve and Dispose detach those subscriptions from the
 * objects again, and the list is the only record of what must be unhooked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter
{
    /// <summary>
    /// Tells a property adapter's handler when one attribute of an F-object changes: the attribute is named in full,
    /// "&lt;attribute set full name&gt;.&lt;property&gt;" (as FOpcUaConsumer.Attribute_Name), the name the object's
    /// PropertyChanged carries.
    /// </summary>
    public class PropertyObserver : IPropertyObserver
    {
        private readonly List<Subscription> m_Subscriptions = new List<Subscription>();

        public PropertyObserver(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }

        /// <summary>No adapter is bound to the observer itself; the handler given to Observe is told.</summary>
        public IPropertyAdapter Adapter => null;

        /// <summary>
        /// Calling this twice with the same object and handler subscribes twice, so the handler
        /// then runs twice for each change.
        /// </summary>
        public void Observe(IFObject fObject, EventHandler<PropertyAdapterUpdateEventArgs> handler)
        {
            if (fObject == null || handler == null)
            {
                return;
            }
            var subscription = new Subscription(fObject, handler, PropertyName);
            fObject.PropertyChanged += subscription.OnPropertyChanged;
            m_Subscriptions.Add(subscription);
        }

        public void EndObserve(EventHandler<PropertyAdapterUpdateEventArgs> handler)
        {
            // Removes every subscription of the handler across all observed objects. FindAll
            // returns a copy, so removing from the list inside the loop is allowed, and delegates
            // compare equal when their invocation lists match.
            foreach (var subscription in m_Subscriptions.FindAll(s => s.Handler == handler))
            {
                subscription.FObject.PropertyChanged -= subscription.OnPropertyChanged;
                m_Subscriptions.Remove(subscription);
            }
        }

        /// <summary>
        /// Afterwards the observer holds no subscriptions; Observe can still be called and will
        /// attach again.
        /// </summary>
        public void Dispose()
        {
            foreach (var subscription in m_Subscriptions)
            {
                subscription.FObject.PropertyChanged -= subscription.OnPropertyChanged;
            }
            m_Subscriptions.Clear();
        }

        private class Subscription
        {
            private readonly string m_PropertyName;

            public Subscription(IFObject fObject, EventHandler<PropertyAdapterUpdateEventArgs> handler, string propertyName)
            {
                FObject = fObject;
                Handler = handler;
                m_PropertyName = propertyName;
            }

            public IFObject FObject { get; }

            public EventHandler<PropertyAdapterUpdateEventArgs> Handler { get; }

            public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Uses an exact, case-sensitive match; null event args never reach the handler,
                // and the sender is passed on unchanged.
                if (e?.PropertyName == m_PropertyName)
                {
                    Handler(sender, new PropertyAdapterUpdateEventArgs());
                }
            }
        }
    }
}
