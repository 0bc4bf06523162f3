/*
 * Raises BlockExtensionChanged when a model change to a watched core object touches an attribute
 * or link that the subclass counts as relevant. The notification subscriptions exist only while
 * the event has handlers. The first subscriber lets the subclass choose the object to watch and
 * opens three subscriptions on it, and removing the last subscriber closes them. Each incoming
 * notification is narrowed to the changes for the watched object's id and then filtered through
 * IsRelevantAttributeChange and IsRelevantLinkChange.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal abstract class ExtensionChangeBase : IExtensionChanged
    {
        readonly ICoreObject m_BlockCore;
        readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
        /// <summary>
        /// Holds the three subscription ids of the current watch so that they can all be cancelled
        /// together.
        /// </summary>
        readonly List<NotificationId> m_NotificationIds;
        /// <summary>
        /// This is kept after the last unsubscribe, and the next first subscriber overwrites it
        /// with the id of a freshly chosen object.
        /// </summary>
        ObjectId m_RegisteredObjectId;
        INotificationService m_NotificationService;
        EventHandler m_Handler;

        protected abstract ICoreObject GetCoreObjectToRegister(ICoreObject blockCore);
        protected abstract bool IsRelevantAttributeChange(IAttributeChange attributeChange);
        protected abstract bool IsRelevantLinkChange(ILinkChange linkChange);

        protected ExtensionChangeBase(ICoreObject blockCore, IInterfaceCommonFactory interfaceCommonFactory)
        {
            if (blockCore == null)
                throw new ArgumentNullException(nameof(blockCore));

            if (interfaceCommonFactory == null)
                throw new ArgumentNullException(nameof(interfaceCommonFactory));

            m_BlockCore = blockCore;
            m_InterfaceCommonFactory = interfaceCommonFactory;

            m_NotificationIds = new List<NotificationId>();
        }

        event EventHandler IExtensionChanged.BlockExtensionChanged
        {
            add
            {
                // Only the step from no handlers to one opens subscriptions. Further subscribers
                // just join the delegate, so the object is watched once however many handlers
                // there are.
                if (m_Handler == null)
                {
                    var coreObjectToRegister = GetCoreObjectToRegister(m_BlockCore);

                    m_RegisteredObjectId = coreObjectToRegister.Id;
                    m_NotificationService = m_InterfaceCommonFactory.CreateNotificationService(coreObjectToRegister);


                    m_NotificationIds.Add(m_NotificationService.SubscribeNotification(NotificationType.Object, ModelChangeTypes.CommonChanges, coreObjectToRegister, OnNotificationReceived));
                    m_NotificationIds.Add(m_NotificationService.SubscribeNotification(NotificationType.Link, ModelChangeTypes.CommonChanges, coreObjectToRegister, OnNotificationReceived));
                    // Construction notifications are limited to added and removed constructions.
                    // Like the other two, they raise the event only if the watched object's
                    // changes contain a relevant attribute or link change.
                    m_NotificationIds.Add(m_NotificationService.SubscribeNotification(NotificationType.Construction, ModelChangeTypes.ConstructionAdded | ModelChangeTypes.ConstructionRemoved, coreObjectToRegister, OnNotificationReceived));
                }
                m_Handler += value;
            }
            remove
            {
                m_Handler -= value;

                // The service check keeps a removal with no earlier subscription, or a repeated
                // removal, from touching a service that was never opened.
                if (m_Handler == null && m_NotificationService != null)
                {
                    m_NotificationIds.ForEach(m_NotificationService.UnsubscribeNotification);
                    m_NotificationIds.Clear();
                    m_NotificationService = null;
                }
            }
        }

        public bool NoRegistrationsLeft => m_Handler == null;

        void OnNotificationReceived(NotificationType notificationtype, ModelChangeTypes modelchangetypes, IModelChanges modelchanges)
        {
            var changes = modelchanges.GetObjectChanges(m_RegisteredObjectId);
            if (changes != null && IsRelevantChange(changes))
            {
                m_Handler?.Invoke(this, EventArgs.Empty);
            }
        }

        bool IsRelevantChange(IObjectChanges objectChanged)
        {
            var isRelevantAttributeChange = objectChanged.IsAttributesChanged && objectChanged.GetChangedAttributes().Any(IsRelevantAttributeChange);
            var isRelevantLinkChange = objectChanged.IsLinksChanged && objectChanged.GetChangedLinks().Any(IsRelevantLinkChange);

            return isRelevantAttributeChange || isRelevantLinkChange;
        }

        /// <summary>
        /// The lambda body must be a direct member access. For example, x =&gt; x.Name yields
        /// "Name". A value-type member is wrapped in a conversion to object, and then the cast
        /// throws InvalidCastException.
        /// </summary>
        protected static string GetAttributeName<T>(Expression<Func<T, object>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
