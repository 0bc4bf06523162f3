using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.Eventing
{
    /// <summary>
    /// THis class provide the interface to subscribe change of properties(BlockName, PlcName, UnitName, Version) of block.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.Eventing.ISubscriptionService" />
    internal class SubscriptionService : ISubscriptionService
    {
        /// <summary>
        /// The DAC subscription service
        /// </summary>
        private readonly IDacSubscriptionService m_DacSubscriptionService;

        /// <summary>
        /// The version property adapter
        /// </summary>
        private IPropertyAdapter m_VersionPropertyAdapter;

        /// <summary>
        /// The name property adapter
        /// </summary>
        private IPropertyAdapter m_NamePropertyAdapter;

        /// <summary>
        /// The plc name property adapter
        /// </summary>
        private IPropertyAdapter m_PlcNamePropertyAdapter;

        /// <summary>
        /// The unit name property adapter
        /// </summary>
        private IPropertyAdapter m_UnitNamePropertyAdapter;

        /// <summary>
        /// The name changed event registrations
        /// </summary>
        private readonly IList<EventHandler<PropertyAdapterUpdateEventArgs>> m_NameChangedEventRegistrations = new List<EventHandler<PropertyAdapterUpdateEventArgs>>(0);

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionService" /> class.
        /// </summary>
        /// <param name="dacSubscriptionService">The dac subscription service.</param>
        /// <exception cref="ArgumentNullException">The constructor parameter <paramref name="dacSubscriptionService" /> is null.</exception>
        public SubscriptionService(IDacSubscriptionService dacSubscriptionService)
        {
            // The DAC service is required; it is the only source of the property adapters.
            if (dacSubscriptionService == null)
            {
                throw new ArgumentNullException("dacSubscriptionService");
            }

            m_DacSubscriptionService = dacSubscriptionService;
        }

        /// <summary>
        /// Subscribes block changes.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        public void SubscribeBlockChanges(EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            // Adapters are fetched and hooked only for the first subscriber, so the DAC service
            // sees one listener per adapter however many handlers register.
            if (m_NameChangedEventRegistrations.Count == 0)
            {
                m_VersionPropertyAdapter = m_DacSubscriptionService.GetPropertyAdapterForVersionProperty();
                // Each adapter may be null; a missing adapter means that property's changes are
                // never relayed.
                if (m_VersionPropertyAdapter != null)
                {
                    m_VersionPropertyAdapter.PropertyChanged += EventListener;
                }

                m_NamePropertyAdapter = m_DacSubscriptionService.GetPropertyAdapterForBlockName();
                if (m_NamePropertyAdapter != null)
                {
                    m_NamePropertyAdapter.PropertyChanged += EventListener;
                }

                m_PlcNamePropertyAdapter = m_DacSubscriptionService.GetPropertyAdapterForPLCName();
                if (m_PlcNamePropertyAdapter != null)
                {
                    m_PlcNamePropertyAdapter.PropertyChanged += EventListener;
                }

                m_UnitNamePropertyAdapter = m_DacSubscriptionService.GetPropertyAdapterForUnitName();
                if (m_UnitNamePropertyAdapter != null)
                {
                    m_UnitNamePropertyAdapter.PropertyChanged += EventListener;
                }
            }

            // Added without a duplicate check, so a handler subscribed twice is invoked twice per
            // change and needs two unsubscribe calls.
            m_NameChangedEventRegistrations.Add(eventHandler);
        }

        /// <summary>
        /// Unsubscribes block changes.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        public void UnsubscribeBlockChanges(EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            // Removing a handler that was never added is ignored.
            if (m_NameChangedEventRegistrations.Contains(eventHandler))
            {
                m_NameChangedEventRegistrations.Remove(eventHandler);
            }

            // Unhooking happens only when the last handler leaves, and the adapters are cleared so
            // the next first subscription fetches them again.
            if (m_NameChangedEventRegistrations.Count == 0)
            {
                if (m_VersionPropertyAdapter != null)
                {
                    m_VersionPropertyAdapter.PropertyChanged -= EventListener;
                }

                if (m_NamePropertyAdapter != null)
                {
                    m_NamePropertyAdapter.PropertyChanged -= EventListener;
                }

                if (m_PlcNamePropertyAdapter != null)
                {
                    m_PlcNamePropertyAdapter.PropertyChanged -= EventListener;
                }

                if (m_UnitNamePropertyAdapter != null)
                {
                    m_UnitNamePropertyAdapter.PropertyChanged -= EventListener;
                }

                // Fields are nulled after unhooking, so a later Unsubscribe on an empty list does
                // not unhook twice.
                m_VersionPropertyAdapter = null;
                m_NamePropertyAdapter = null;
                m_PlcNamePropertyAdapter = null;
                m_UnitNamePropertyAdapter = null;
            }
        }

        /// <summary>
        /// Events the listener.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void EventListener(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Every property change, whether version, block, PLC or unit name, is forwarded with
            // its original sender and arguments to all registered handlers.
            if (m_NameChangedEventRegistrations != null && m_NameChangedEventRegistrations.Count > 0)
            {
                // A copy of the list is enumerated, so a handler may subscribe or unsubscribe
                // during this loop.
                foreach (var eventHandler in new List<EventHandler<PropertyAdapterUpdateEventArgs>>(m_NameChangedEventRegistrations))
                {
                    // Null handlers can be stored because Subscribe does not reject them, so they
                    // are skipped here.
                    if (eventHandler != null)
                    {
                        eventHandler.Invoke(sender, e);
                    }
                }
            }
        }
    }
}
