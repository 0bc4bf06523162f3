using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification.MetaDescription;

namespace Siemens.Welrator.Lang.Common.Notification.CoreObject
{
    /// <summary>
    /// Subscription to core object lifetime
    /// </summary>
    internal sealed class CoreObjectLifetimeSubscription : ICoreObjectLifetimeSubscription, IMetaDescription
    {
        private readonly Func<Action<ICoreObjectNotifications>, IMetaNotification> m_MetaNotificationFactory;
        private readonly IMetaNotificationBroker m_Broker;

        private readonly NotificationType m_TypeOfNotification;

        private IMetaSubscription m_MetaSubscription = null;
        private bool m_NotifyCreation;
        private bool m_NotifyDeletion;
        private readonly IEnumerable<TypeId> m_ValidTypes;
        private Action<ICoreObjectNotifications> m_Callback;

        private static readonly RelationId[] s_NotifyLinks = new RelationId[] { };

        private static readonly AttributeDescriptor[] s_AttributeDescriptions = new AttributeDescriptor[] { };
        
        private static readonly Dictionary<TypeId, IEnumerable<RelationId>> s_CategorisedCoreTextBackRelations =
            new Dictionary<TypeId, IEnumerable<RelationId>>();

        private CoreObjectLifetimeSubscription(Func<Action<ICoreObjectNotifications>, IMetaNotification> metaNotificationFactory, IMetaNotificationBroker broker,
                                        NotificationType typeOfNotification, IEnumerable<TypeId> validTypes)
        {
            this.m_MetaNotificationFactory = metaNotificationFactory;
            m_Broker = broker;
            m_TypeOfNotification = typeOfNotification;
            m_ValidTypes = validTypes;
        }

        /// <summary>
        /// Create a new instance of type CoreObjectLifetimeSubscription
        /// </summary>
        /// <param name="metaNotificationFactory">Factory for custom meta notification creation with callback binding.</param>
        /// <param name="broker">Notification broker to use</param>
        /// <param name="typeOfNotification">Type of notification</param>
        /// <param name="validTypes">Valid types to notify</param>
        /// <returns></returns>
        public static CoreObjectLifetimeSubscription Create(Func<Action<ICoreObjectNotifications>, IMetaNotification> metaNotificationFactory, IMetaNotificationBroker broker, 
            NotificationType typeOfNotification, IEnumerable<TypeId> validTypes)
        {
            if (metaNotificationFactory == null)
                throw new ArgumentNullException("metaNotificationFactory");
            if (broker == null)
                throw new ArgumentNullException("broker");
            if (validTypes == null)
                throw new ArgumentNullException("validTypes");

            return new CoreObjectLifetimeSubscription(metaNotificationFactory, broker, typeOfNotification,  validTypes);
        }

        /// <summary>
        /// Subscribes to changes that are needed, no attributes to notify by default.
        /// Calling Subscribe has to be followed by Unsubscribe, except the line it is called in is exited
        /// (e.g. by return of an enclosing function via EXIT macros), then Unsubscribe has to be avoided.
        /// </summary>
        /// <param name="callback">Method to call, if there are changes</param>
        public void Subscribe(Action<ICoreObjectNotifications> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");

            if (m_MetaSubscription != null)
                throw new InvalidOperationException("Subscribe was already called. Call Unsubscribe first.");

            this.m_Callback = callback;
            m_MetaSubscription = m_Broker.Subscribe(this);
        }

        /// <summary>
        /// Unsubscribes needed services. Has to be called after Subscribe() was called, or any of the line can be is exited
        /// </summary>
        public void Unsubscribe()
        {
            if (m_MetaSubscription != null)
            {
                m_Broker.Unsubscribe(m_MetaSubscription);
                m_MetaSubscription = null;
            }
        }

        /// <summary>
        /// Subscribe to core object created notifications
        /// </summary>
        /// <returns>The subscription</returns>
        public ICoreObjectLifetimeSubscription NotifyCreation()
        {
            m_NotifyCreation = true;
            return this;
        }

        /// <summary>
        /// Subscribe to core object deleted notifications
        /// </summary>
        /// <returns>This instance</returns>
        public ICoreObjectLifetimeSubscription NotifyDeletion()
        {
            m_NotifyDeletion = true;
            return this;
        }

        bool IMetaDescription.NotifyCreation
        {
            get { return m_NotifyCreation; }
        }

        bool IMetaDescription.NotifyDeletion
        {
            get { return m_NotifyDeletion; }
        }

        bool IMetaDescription.NotifyTrefCreation
        {
            get { return false; }
        }

        bool IMetaDescription.NotifyTrefDeletion
        {
            get { return false; }
        }

        NotificationType IMetaDescription.TypeOfNotification
        {
            get { return m_TypeOfNotification; }
        }

        IEnumerable<TypeId> IMetaDescription.ValidTypes
        {
            get { return m_ValidTypes; }
        }

        IInstanceFilter IMetaDescription.Filter
        {
            get { return ObjectIdFilter.AnyInstance; }
        }

        IEnumerable<AttributeDescriptor> IMetaDescription.AttributeDescriptions
        {
            get { return s_AttributeDescriptions; }
        }

        IEnumerable<RelationId> IMetaDescription.NotifyLinks
        {
            get { return s_NotifyLinks; } 
        }

        IDictionary<TypeId, IEnumerable<RelationId>> IMetaDescription.CategorisedCoreTextBackRelations
        {
            get { return s_CategorisedCoreTextBackRelations; } 
        }

        IMetaNotification IMetaDescription.CreateMetaNotification()
        {
            return this.m_MetaNotificationFactory.Invoke(this.m_Callback);
        }
    }
}
