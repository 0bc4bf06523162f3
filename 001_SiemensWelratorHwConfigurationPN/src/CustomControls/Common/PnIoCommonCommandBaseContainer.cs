/*
 * Tracks change-notification subscriptions on hardware objects for property adapters and
 * device-item containers, so a derived command container can react to preference-data changes.
 * Adapters are grouped per hardware object and share one subscription, made when the first adapter
 * is activated and released when the last one is deactivated. Containers instead gain a new
 * subscription on every activation, and all of an item's subscriptions are dropped together on
 * deactivation. Subscriptions go through a facade loaded at runtime and are routed to
 * NotificationHandler, which derived classes override.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
    using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.CommonInterface;

    internal class PnIoCommonCommandBaseContainer : HwcnCommonCommandPropertyContainerBase, IDisposable
    {
        /// <summary>
        /// Per hardware object, its one shared subscription and the adapters relying on it; an
        /// entry is deleted once its adapter list empties. It becomes null after disposal, which
        /// both adapter methods check for.
        /// </summary>
        private IDictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> m_PropertyAdapterToNotify;
        /// <summary>
        /// Per device item, every subscription made by ActivateDynamicBehaviourContainer, one per
        /// call.
        /// </summary>
        private IDictionary<ICoreObject, IList<IHwcnNotification>> m_ContainersToNotify;
        private bool isDisposed;

        protected internal IDictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> PropertyAdapterToNotify => m_PropertyAdapterToNotify;

        protected internal IDictionary<ICoreObject, IList<IHwcnNotification>> ContainersToNotify => m_ContainersToNotify;

        public PnIoCommonCommandBaseContainer(ICoreObject hardwareObject)
            : base(hardwareObject)
        {
            m_PropertyAdapterToNotify = new Dictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>>();
            m_ContainersToNotify = new Dictionary<ICoreObject, IList<IHwcnNotification>>();
        }

        /// <summary>
        /// Drops the shared subscription only when the adapter was in the list and its removal
        /// empties it. Example: two adapters on one object; the first call leaves one and keeps the
        /// subscription, the second unsubscribes and deletes the entry.
        /// </summary>
        protected void DeactivateDynamicBehaviourAdapter(IHwcnCommonCommandPropertyAdapter adapter, ICoreObject hardwareObject)
        {
            if (hardwareObject == null)
            {
                return;
            }

            if (m_PropertyAdapterToNotify == null)
            {
                return;
            }

            if (m_PropertyAdapterToNotify.ContainsKey(hardwareObject) && m_PropertyAdapterToNotify[hardwareObject].Item2.Remove(adapter) &&
                m_PropertyAdapterToNotify[hardwareObject].Item2.Count == 0)
            {
                this.UnsubscribeNotfications(m_PropertyAdapterToNotify[hardwareObject].Item1);
                m_PropertyAdapterToNotify.Remove(hardwareObject);
            }
        }

        /// <summary>
        /// Only the first adapter for an object triggers a subscription. Adding the same adapter
        /// twice lists it twice, so two deactivations are needed before the subscription is
        /// released.
        /// </summary>
        protected void ActivateDynamicBehaviourAdapter(IHwcnCommonCommandPropertyAdapter adapter, ICoreObject hardwareObject)
        {
            if (hardwareObject == null)
            {
                return;
            }

            if (m_PropertyAdapterToNotify == null)
            {
                return;
            }

            if (m_PropertyAdapterToNotify.ContainsKey(hardwareObject))
            {
                m_PropertyAdapterToNotify[hardwareObject].Item2.Add(adapter);
            }
            else
            {
                // The subscription may be null if the facade could not be loaded; it is stored
                // anyway, and UnsubscribeNotfications ignores null.
                var tuple = new Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>(SubscribeNotification(hardwareObject), new List<IHwcnCommonCommandPropertyAdapter> { adapter });
                m_PropertyAdapterToNotify.Add(hardwareObject, tuple);
            }
        }

        protected void DeactivateDynamicBehaviourContainer(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                return;
            }

            // If the stored list is null, nothing is unsubscribed and the entry stays in the map.
            if (m_ContainersToNotify.ContainsKey(deviceItem))
            {
                var notifications = m_ContainersToNotify[deviceItem];
                if (notifications != null)
                {
                    foreach (var notification in notifications)
                    {
                        UnsubscribeNotfications(notification);
                    }

                    m_ContainersToNotify.Remove(deviceItem);
                }
            }
        }

        protected void ActivateDynamicBehaviourContainer(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                return;
            }

            // Subscribes before the map lookup, so an item that is already tracked still gains a
            // further subscription.
            IHwcnNotification notification = SubscribeNotification(deviceItem);
            if (m_ContainersToNotify.ContainsKey(deviceItem))
            {
                m_ContainersToNotify[deviceItem].Add(notification);
            }
            else
            {
                m_ContainersToNotify.Add(deviceItem, new List<IHwcnNotification> { notification });
            }
        }

        protected virtual IHwcnNotification SubscribeNotification(ICoreObject hardwareObject)
        {
            if (hardwareObject == null)
            {
                return null;
            }

            // The facade is loaded by type name through the object's working context; a failed
            // cast gives null, and the null-conditional call then returns null.
            var hwcnBasicsFacade = hardwareObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            // Only model changes of the PreferenceDataChanged kind on this object reach
            // NotificationHandler.
            return hwcnBasicsFacade?.SubscribeHwcnNotification(NotificationType.ModelChange, ModelChangeTypes.PreferenceDataChanged, hardwareObject, this.NotificationHandler);
        }

        protected virtual void UnsubscribeNotfications(IHwcnNotification notificationId)
        {
            if (notificationId != null)
            {
                notificationId.Unsubscribe();
            }
        }

        /// <summary>
        /// Does nothing here; derived classes override it to react to changes.
        /// </summary>
        protected virtual void NotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges)
        {
        }

        public virtual void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls do nothing because of isDisposed; subscriptions are released only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_PropertyAdapterToNotify != null)
                {
                    // The first pass disposes adapters that implement IDisposable. The second
                    // deactivates every adapter still listed, which unsubscribes each object as
                    // its list empties.
                    this.DisposeOrDeactivateAllPropertyAdapters();
                    this.DisposeOrDeactivateAllPropertyAdapters(false);
                    m_PropertyAdapterToNotify = null;
                }

                if (m_ContainersToNotify != null && m_ContainersToNotify.Count >= 0)
                {
                    foreach (var entries in m_ContainersToNotify)
                    {
                        if (entries.Value != null)
                        {
                            foreach (var value in entries.Value)
                            {
                                this.UnsubscribeNotfications(value);
                            }
                        }
                    }

                    // The whole map is dropped instead of removing entries one by one.
                    m_ContainersToNotify = null;
                }
            }

            this.isDisposed = true;
        }

        private void DisposeOrDeactivateAllPropertyAdapters(bool toBeDisposed = true)
        {
            // Loops over copies of the dictionary and of each adapter list, because
            // DeactivateDynamicBehaviourAdapter removes items from both during the second pass.
            foreach (var kvp in m_PropertyAdapterToNotify.ToDictionary(entry => entry.Key, entry => entry.Value))
            {
                // The foreach casts each adapter to HwcnCommonCommandPropertyAdapterBase, so every
                // listed adapter must derive from it or the loop throws.
                foreach (HwcnCommonCommandPropertyAdapterBase adapter in kvp.Value.Item2.ToList())
                {
                    if (toBeDisposed)
                    {
                        (adapter as IDisposable)?.Dispose();
                    }
                    else
                    {
                        this.DeactivateDynamicBehaviourAdapter(adapter, kvp.Key);
                    }
                }
            }
        }
    }
}
