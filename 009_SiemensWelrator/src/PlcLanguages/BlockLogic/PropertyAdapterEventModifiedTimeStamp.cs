/*
 * Exposes the LastModified timestamp of an event object's event-data attribute set as a read-only
 * DateTime property and tells listeners when it changes. Adding the first PropertyChanged handler
 * subscribes to attribute changes on the event object and to link changes on the related OB.
 * Removing the last handler drops both subscriptions. A LastModified attribute change, or a
 * HandledEvent link change that swaps in another event object, ends in FirePropertyChangedEvent.
 * That method raises a block-modified event through the block service and then invokes the local
 * handlers. All subscriptions share one cached notification service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterEventModifiedTimeStamp : IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// The OB whose links are watched. It is also the source of services when no event object
        /// is set, and the block reported in every block-modified event.
        /// </summary>
        private readonly ICoreObject m_RelatedOfflineOb;

        private readonly string m_AttributeName = "EventModifiedTimeStamp";

        private readonly string m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";

        /// <summary>
        /// The current event object. It may be null, and OnEventObjectExchanged replaces it
        /// whenever the OB's HandledEvent link changes.
        /// </summary>
        private ICoreObject m_EventCoreObject;

        /// <summary>
        /// Backing delegate for PropertyChanged. Whether it is null decides when the notification
        /// subscriptions are made and dropped.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

        /// <summary>
        /// Id of the attribute-change subscription on the event object. It is InvalidId while not
        /// subscribed, and OnAttibuteChanged uses that value as a guard.
        /// </summary>
        private NotificationId m_NotificationId = NotificationId.InvalidId;

        /// <summary>
        /// Id of the link-change subscription on the OB, or InvalidId while not subscribed.
        /// </summary>
        private NotificationId m_NotificationIdLinkChanged = NotificationId.InvalidId;

        private INotificationService m_NotificationService;

        /// <summary>
        /// Resolved lazily from the current event object (or the OB when there is none) and cached, so later changes to
        /// m_EventCoreObject keep using the first service.
        /// </summary>
        private INotificationService NotificationService
        {
            get
            {
                INotificationService result;
                if ((result = m_NotificationService) == null)
                {
                    result = (m_NotificationService = (m_EventCoreObject ?? m_RelatedOfflineOb).GetNotificationService());
                }

                return result;
            }
        }

        public PropertyAdapterEventModifiedTimeStamp(ICoreObject relatedOfflineOb, ICoreObject eventCoreObject)
        {
            m_RelatedOfflineOb = relatedOfflineOb;
            m_EventCoreObject = eventCoreObject;
        }

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public bool Enable
        {
            get
            {
                return true;
            }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Captured before combining, so subscriptions are made only on the change from
                // zero handlers to one and never twice.
                bool isFirstHandler = m_PropertyChangedEvent == null;
                // A delegate already in the invocation list is not combined again, so adding the
                // same handler twice still invokes it once.
                if (m_PropertyChangedEvent == null || Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0)
                {
                    m_PropertyChangedEvent = (EventHandler<PropertyAdapterUpdateEventArgs>)Delegate.Combine(m_PropertyChangedEvent, value);
                }

                if (isFirstHandler)
                {
                    // The attribute subscription is skipped when there is no event object yet. The
                    // link subscription is always made, so a later link can still supply one.
                    SubscribeEventAttributeChanged();
                    SubscribeLinkAdded();
                }
            }
            remove
            {
                if (m_PropertyChangedEvent != null)
                {
                    m_PropertyChangedEvent = (EventHandler<PropertyAdapterUpdateEventArgs>)Delegate.Remove(m_PropertyChangedEvent, value);
                }

                // Reached after the last handler is removed, and also when remove is called with
                // no handlers attached. Both unsubscribe methods do nothing at InvalidId, so
                // repeated calls are harmless.
                if (m_PropertyChangedEvent == null)
                {
                    UnsubscribeLinkAdded();
                    UnsubscribeEventAttributeChanged();
                }
            }
        }

        public string PropertyName
        {
            get
            {
                return m_AttributeName;
            }
        }

        public object PropertyOwner
        {
            get
            {
                // Null while no event object is linked.
                return m_EventCoreObject;
            }
        }

        public Type PropertyType
        {
            get
            {
                return typeof(DateTime);
            }
        }

        public object PropertyValue
        {
            get
            {
                // With no event object linked there is no timestamp to show.
                return m_EventCoreObject?.GetAttributeSet<IOrganizationBlockEventDataAttributes>().LastModified;
            }

            // Writes are ignored; the value only changes through the event object's own
            // LastModified attribute.
            set
            {
            }
        }

        public bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        public void SetValueWithoutCommand(object value)
        {
        }

        public TypeConverter TypeConverter
        {
            get
            {
                return null;
            }
        }

        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        public object GetService(Type serviceType)
        {
            // Only IPropertyAdapter is served; every other service type yields null.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            return null;
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            ((IBlockServiceInternal)(m_EventCoreObject ?? m_RelatedOfflineOb).GetCommonService<IBlockService>()).InvokeBlockModifiedEvent(m_RelatedOfflineOb.GetTarget(), m_RelatedOfflineOb, (BlockClass)8, typeof(IOrganizationBlockEventDataAttributes).FullName, "LastModified");
            // eventArgs is passed on unchanged, so handlers receive null when the caller gives no
            // arguments.
            m_PropertyChangedEvent?.Invoke(this, eventArgs);
        }

        public MultiLanguageString Caption
        {
            get
            {
                return null;
            }
        }

        public bool IsAccessValid(string accessPrefix)
        {
            return true;
        }

        public string AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }
            set
            {
            }
        }

        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            return true;
        }

        private void SubscribeLinkAdded()
        {
            // The returned id is stored because OnLinkAdded needs it to query the changes and
            // UnsubscribeLinkAdded needs it to cancel.
            m_NotificationIdLinkChanged = NotificationService.SubscribeNotification((NotificationType)1, (ModelChangeTypes)8, m_RelatedOfflineOb, OnLinkAdded);
        }

        private void UnsubscribeLinkAdded()
        {
            if (m_NotificationIdLinkChanged != NotificationId.InvalidId)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdLinkChanged);
                m_NotificationIdLinkChanged = NotificationId.InvalidId;
            }
        }

        private void SubscribeEventAttributeChanged()
        {
            if (m_EventCoreObject != null)
            {
                // Without an event object, m_NotificationId stays InvalidId and no attribute
                // notifications arrive.
                m_NotificationId = NotificationService.SubscribeNotification((NotificationType)3, (ModelChangeTypes)4, m_EventCoreObject, OnAttibuteChanged);
            }
        }

        private void UnsubscribeEventAttributeChanged()
        {
            if (m_NotificationId != NotificationId.InvalidId)
            {
                // The field is cleared before the service call, so a notification delivered during
                // or after unsubscribing is dropped by the guard in OnAttibuteChanged.
                NotificationId notificationId = m_NotificationId;
                m_NotificationId = NotificationId.InvalidId;
                NotificationService.UnsubscribeNotification(notificationId);
            }
        }

        private void OnAttibuteChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (m_NotificationId == NotificationId.InvalidId)
            {
                return;
            }

            // Visits every object changed under this subscription, then each attribute changed on
            // that object.
            IEnumerator<ObjectId> enumerator = ((IEnumerable<ObjectId>)modelChanges.GetChangedObjects(m_NotificationId)).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ObjectId current = enumerator.Current;
                    IEnumerator<IAttributeChange> enumerator2 = modelChanges.GetObjectChanges(current).GetChangedAttributes().GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            IAttributeChange current2 = enumerator2.Current;
                            // Matches only when the attribute set's full name is the event-data
                            // interface and the attribute name is LastModified. The negated
                            // inequalities amount to "both equal".
                            if (!(current2.AttributeSetInfo.FullName != typeof(IOrganizationBlockEventDataAttributes).FullName) && !(current2.AttributeName != "LastModified"))
                            {
                                FirePropertyChangedEvent();
                                // The break leaves only the inner loop. So the event fires at most
                                // once per changed object, but one notification with several
                                // changed objects can fire it several times.
                                break;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 != null)
                        {
                            enumerator2.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }

        private void OnLinkAdded(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            IEnumerator<ObjectId> enumerator = ((IEnumerable<ObjectId>)modelChanges.GetChangedObjects(m_NotificationIdLinkChanged)).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ObjectId current = enumerator.Current;
                    IEnumerator<ILinkChange> enumerator2 = modelChanges.GetObjectChanges(current).GetChangedLinks().GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            ILinkChange current2 = enumerator2.Current;
                            // Only links in the HandledEvent relation matter. If one notification
                            // carries several such links, each one exchanges the object and the
                            // last one wins.
                            if (current2.Relation.Id == ControllerEventHandlerData.HandledEvent)
                            {
                                ICoreObject linkDestination = current2.LinkDestination;
                                OnEventObjectExchanged(linkDestination);
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 != null)
                        {
                            enumerator2.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }

        private void OnEventObjectExchanged(ICoreObject newEventObject)
        {
            // An attribute subscription can only be active while handlers exist, so that condition
            // is checked before unsubscribing the old object.
            if (m_EventCoreObject != null && m_PropertyChangedEvent != null)
            {
                UnsubscribeEventAttributeChanged();
            }

            m_EventCoreObject = newEventObject;
            // The subscription moves to the new object only while someone is listening. Otherwise
            // the next first handler subscribes it.
            if (m_EventCoreObject != null && m_PropertyChangedEvent != null)
            {
                SubscribeEventAttributeChanged();
            }

            // Fired even with no listeners, so the block-modified event still reports the
            // exchanged object.
            FirePropertyChangedEvent();
        }
    }
}
