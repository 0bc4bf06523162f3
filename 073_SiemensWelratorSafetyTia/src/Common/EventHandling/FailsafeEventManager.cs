/*
 * Dispatches object-change events from registered event source plugins to registered event handler
 * plugins in ascending OrderIndex. After each handler or source registration change,
 * ControlSourcePlugins activates all sources when at least one handler exists and deactivates them
 * when none is left. While an event is dispatched, handler register and unregister calls are
 * queued and replayed after the loop, so the sorted handler list is never changed during
 * enumeration. A source that is a DLC is also unregistered when its working context removes it as
 * a service.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

    /// <summary>
    /// Represents the manager for all subscribed <see cref="IFailsafeEventHandlerPlugin">event handlers</see>
    /// and all <see cref="IFailsafeEventSourcePlugin">event sources</see> registered in this system.
    /// </summary>
    internal class FailsafeEventManager : AbstractDlc, IFailsafeEventManager
    {
        #region Members

        /// <summary>
        /// True only while OnEventSourcePluginObjectsChanged enumerates the handlers; register and
        /// unregister calls then queue into m_ChangedEventHandlerPlugins, with true meaning
        /// register and false meaning unregister.
        /// </summary>
        private bool m_EventHandlerPluginsIsBeingReadInForeach;
        private readonly List<Tuple<IFailsafeEventHandlerPlugin, bool>> m_ChangedEventHandlerPlugins = new List<Tuple<IFailsafeEventHandlerPlugin, bool>>();

        /// <summary>
        /// Keyed by OrderIndex, so handlers run in ascending index; adding a second handler with an
        /// OrderIndex already present makes SortedList.Add throw.
        /// </summary>
        private readonly SortedList<int, IFailsafeEventHandlerPlugin> m_EventHandlerPlugins = new SortedList<int, IFailsafeEventHandlerPlugin>();
        /// <summary>
        /// Keyed by UniqueIdentifier; a later source with the same identifier is ignored.
        /// </summary>
        private readonly IDictionary<string, IFailsafeEventSourcePlugin> m_EventSourcePlugins = new Dictionary<string, IFailsafeEventSourcePlugin>();

        /// <summary>
        /// The ServiceRemovedEvent handler of each DLC source, kept so it can be detached when the
        /// source is unregistered directly.
        /// </summary>
        private readonly IDictionary<IDlc, ServiceChangedEventHandler> m_Subscriptions = new Dictionary<IDlc, ServiceChangedEventHandler>();

        #endregion Members

        #region Construction

        private FailsafeEventManager()
        {
        }

        #endregion Construction

        #region AbstractDlc/IDlc compliance

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
        }

        /// <inheritdoc />
        protected override void OnPreDetach()
        {
            // Detaching unregisters every source, which deactivates each one and removes its
            // change and service-removed subscriptions.
            this.CleanupEventSources();
        }

        #endregion AbstractDlc/IDlc compliance

        #region IFailsafeEventManager compliance

        /// <inheritdoc />
        public void RegisterEventHandlerPlugin(IFailsafeEventHandlerPlugin eventHandlerPlugin)
        {
            // The call is queued before the null check, so a null handler passed during dispatch
            // only throws when the queue is replayed.
            if (m_EventHandlerPluginsIsBeingReadInForeach)
            {
                this.m_ChangedEventHandlerPlugins.Add(new Tuple<IFailsafeEventHandlerPlugin, bool>(eventHandlerPlugin, true));
                return;
            }

            if (eventHandlerPlugin == null)
            {
                throw new ArgumentNullException(nameof(eventHandlerPlugin));
            }

            // The first handler activates all sources; each later add calls Activate again on
            // every source.
            if (!this.m_EventHandlerPlugins.ContainsValue(eventHandlerPlugin))
            {
                this.m_EventHandlerPlugins.Add(eventHandlerPlugin.OrderIndex, eventHandlerPlugin);
                this.ControlSourcePlugins();
            }
        }

        /// <inheritdoc />
        public void UnregisterEventHandlerPlugin(IFailsafeEventHandlerPlugin eventHandlerPlugin)
        {
            if (m_EventHandlerPluginsIsBeingReadInForeach)
            {
                this.m_ChangedEventHandlerPlugins.Add(new Tuple<IFailsafeEventHandlerPlugin, bool>(eventHandlerPlugin, false));
                return;
            }

            if (eventHandlerPlugin == null)
            {
                throw new ArgumentNullException(nameof(eventHandlerPlugin));
            }

            if (this.m_EventHandlerPlugins.ContainsValue(eventHandlerPlugin))
            {
                // Removal is by OrderIndex; removing the last handler deactivates all sources.
                this.m_EventHandlerPlugins.Remove(eventHandlerPlugin.OrderIndex);
                this.ControlSourcePlugins();
            }
        }

        /// <inheritdoc />
        public void RegisterEventSourcePlugin(IFailsafeEventSourcePlugin eventSourcePlugin)
        {
            if (eventSourcePlugin == null)
            {
                throw new ArgumentNullException(nameof(eventSourcePlugin));
            }

            if (!this.m_EventSourcePlugins.ContainsKey(eventSourcePlugin.UniqueIdentifier))
            {
                // The handler compares the removed service with this source, so it reacts only to
                // its own removal; it detaches itself through the stored dictionary entry before
                // unregistering the source.
                if (eventSourcePlugin is IDlc dlc)
                {
                    // make shure, event source will be removed before the block component will be destroyed
                    ServiceChangedEventHandler dlcEventHandler = (sender, args) =>
                    {
                        if (dlc.Equals(args.ServiceInstance))
                        {
                            dlc.WorkingContext.ServiceRemovedEvent -= this.m_Subscriptions[dlc];
                            this.UnregisterEventSourcePlugin(eventSourcePlugin);
                        }
                    };

                    m_Subscriptions.Add(dlc, dlcEventHandler);
                    dlc.WorkingContext.ServiceRemovedEvent += dlcEventHandler;
                }

                // The new source is activated or deactivated at once, depending on whether any
                // handler is registered.
                eventSourcePlugin.ObjectChanged += this.OnEventSourcePluginObjectsChanged;
                this.m_EventSourcePlugins.Add(eventSourcePlugin.UniqueIdentifier, eventSourcePlugin);
                this.ControlSourcePlugins();
            }
        }

        /// <inheritdoc />
        public void UnregisterEventSourcePlugin(IFailsafeEventSourcePlugin eventSourcePlugin)
        {
            if (eventSourcePlugin == null)
            {
                throw new ArgumentNullException(nameof(eventSourcePlugin));
            }

            if (this.m_EventSourcePlugins.ContainsKey(eventSourcePlugin.UniqueIdentifier))
            {
                eventSourcePlugin.Deactivate(); // for sure this action should be done before event manager is unsubscribed by manager
                eventSourcePlugin.ObjectChanged -= this.OnEventSourcePluginObjectsChanged;
                this.m_EventSourcePlugins.Remove(eventSourcePlugin.UniqueIdentifier);
                // On the service-removed path the handler has already detached itself; this step
                // still removes the dictionary entry.
                if (eventSourcePlugin is IDlc dlc && this.m_Subscriptions.TryGetValue(dlc, out var dlcEventHandler))
                {
                    dlc.WorkingContext.ServiceRemovedEvent -= dlcEventHandler;
                    this.m_Subscriptions.Remove(dlc);
                }
            }
        }

        private void ControlSourcePlugins()
        {
            if (this.m_EventHandlerPlugins.Any())
            {
                this.ResumeAllSources();
            }
            else
            {
                this.MuteAllSources();
            }
        }

        /// <inheritdoc />
        public void MuteAllSources()
        {
            this.m_EventSourcePlugins.Values.ForEach(t => t.Deactivate());
        }

        /// <inheritdoc />
        public void ResumeAllSources()
        {
            this.m_EventSourcePlugins.Values.ForEach(t => t.Activate());
        }

        /// <inheritdoc />
        public void CleanupEventSources()
        {
            // Values are copied first because UnregisterEventSourcePlugin removes from the
            // dictionary being enumerated.
            if (this.m_EventSourcePlugins.Count > 0)
            {
                var eventSourcesToClean = this.m_EventSourcePlugins.Values.ToList();

                foreach (var e in eventSourcesToClean)
                {
                    this.UnregisterEventSourcePlugin(e);
                }
            }
        }

        /// <inheritdoc cref="IFailsafeObjectChangedEventProcessor"/>
        private void OnEventSourcePluginObjectsChanged(object sender, IFailsafeObjectChangedHandable failsafeObjectChangedHandable)
        {
            // The flag is reset in finally, so a throwing handler does not leave later register
            // calls queued for good.
            m_EventHandlerPluginsIsBeingReadInForeach = true;
            try
            {
                foreach (var eventPlugin in this.m_EventHandlerPlugins.Values)
                {
                    failsafeObjectChangedHandable.AcceptHandler(eventPlugin);
                }
            }
            finally
            {
                m_EventHandlerPluginsIsBeingReadInForeach = false;
            }

            // Queued changes are replayed in call order, so a register followed by an unregister
            // of the same handler leaves it unregistered. If a handler threw, the exception leaves
            // before this replay and the queue is kept until the next event.
            foreach (var changedPlugin in m_ChangedEventHandlerPlugins)
            {
                if (changedPlugin.Item2)
                {
                    this.RegisterEventHandlerPlugin(changedPlugin.Item1);
                }
                else
                {
                    this.UnregisterEventHandlerPlugin(changedPlugin.Item1);
                }
            }

            m_ChangedEventHandlerPlugins.Clear();
        }

        #endregion IFailsafeEventManager compliance
    }
}
