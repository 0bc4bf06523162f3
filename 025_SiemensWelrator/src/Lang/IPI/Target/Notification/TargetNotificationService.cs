/*
 * Bridges target notification subscribers to the meta notification broker and keeps IPI target
 * business logic in step with persistence proxy model changes. OnAttach loads the broker and the
 * business logic factory and must succeed before Subscribe or Unsubscribe are used, because both
 * call the broker without a null check. Each Subscribe turns the subscriber's flags and attributes
 * into a meta description, registers it, and then tries a one-time hookup to persistence proxy
 * change notifications. That hookup fills the shared proxy service and ticket fields, which
 * OnUpdateBusinessLogic reads and OnPreDetach releases.
 */
using System;
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.IPI.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPE;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target.BL;
using Siemens.Welrator.Lang.IPI.Target.Notification;


namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// Observation service implementation to control observation of ipi objects.
    /// </summary>
    internal class TargetNotificationService : AbstractDlc,ITargetNotificationServiceInternal
    {
        /// <summary>
        /// Set in OnAttach; attachment fails if it stays null.
        /// </summary>
        private IMetaNotificationBroker m_Broker;
        private IBusinessLogicObjectFactory m_BusinessLogicFactory;
        private TargetNotificationConverter m_NotificationConverter;

        private TargetNotificationConverter NotificationConverter
        {
            // Built lazily from the project context's meta on first use and then cached for the
            // lifetime of the service.
            get { return m_NotificationConverter ?? (m_NotificationConverter = new TargetNotificationConverter(GetProjectCoreContext().Meta)); }
        }

        private IpeStructureNotificationForwarder StructureNotificationManager
        {
            // Looks the DLC up by name on every access; a null result is tolerated by the
            // null-conditional call at the end of OnUpdateBusinessLogic.
            get { return (IpeStructureNotificationForwarder)(WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.IPE.BlockInterface.NotificationManager")); }
        }
       
        #region Implementation of ITargetNotificationServiceInternal

        public ITargetSubscription CreateSubscription(NotificationType notificationType)
        {
            // The descriptor is given this service along with the notification type.
            return new TargetNotificationDescriptor(this, notificationType);
        }


        public void Subscribe(ITargetNotificationSubscriber targetNotificationSubscriber)
        {
            var metaDescription = CreateMetaSubscription(targetNotificationSubscriber);
            // The returned handle is stored on the subscriber so that Unsubscribe can hand the
            // same object back to the broker.
            var metaSubscription = m_Broker.Subscribe(metaDescription);
            targetNotificationSubscriber.MetaSubscription = metaSubscription;
            // Runs on every Subscribe, but the guard inside only acts until the proxy subscription
            // has been made.
            SubscribeToUpdateBusinessLogic();
        }

        public void Unsubscribe(ITargetNotificationSubscriber targetNotificationSubscriber)
        {
            // Removes only the broker subscription; the persistence proxy subscription stays until
            // the DLC detaches.
            m_Broker.Unsubscribe(targetNotificationSubscriber.MetaSubscription);
        }
        #endregion

        /// <summary>
        /// Called on attachment.
        /// Use this method to load all necessary DLCs and to do any required initialization.
        /// </summary>
        protected override bool OnAttach()
        {
            var dlcManager = WorkingContext.DlcManager;

            var brokerFactory = (IMetaNotificationBrokerFactory)
                dlcManager.Load("Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerFactory", false);

            // If the factory DLC did not load, the null-conditional call leaves the broker null
            // instead of throwing.
            m_Broker = brokerFactory?.GetInstance();

            m_BusinessLogicFactory = (IBusinessLogicObjectFactory)
                dlcManager.Load("Siemens.Welrator.Lang.IPI.Target.BL.BusinessLogicObjectFactory", false);

            // Reports the attachment as failed when either dependency is missing.
            if (m_Broker == null || m_BusinessLogicFactory == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called on detachment before the DLC is unloaded
        /// Use to do anything that is required when detaching. For example disposing of resources etc.
        /// </summary>
        protected override void OnPreDetach()
        {
            // Releases the proxy subscription only if the hookup ever happened, and clears the
            // field so no later path uses the released service.
            if (m_PersistenceProxyTypeNotificationService != null)
            {
                m_PersistenceProxyTypeNotificationService.Unsubscribe(m_SubscriptionTicket);
                m_PersistenceProxyTypeNotificationService = null;
            }
            base.OnPreDetach();
        }

        /// <summary>
        /// Creates the MetaSubscription based on the subscriber.
        /// </summary>
        /// <param name="subscriber">the subscriber used to create meta subscription</param>
        /// <returns>A description of the subscription.</returns>
        private IMetaDescription CreateMetaSubscription(ITargetNotificationSubscriber subscriber)
        {
            // Resolved once here, so every notification created by the lambda below shares this
            // factory.
            ITargetBlFactory blFactory = GetTargetBlFactory();
            // The lambda delays building a TargetNotification until the descriptor asks for one.
            var metaDescriptor = new MetaDescriptor(() => new TargetNotification(blFactory,
                subscriber.TypeOfNotification, NotificationConverter, subscriber),
                subscriber.TypeOfNotification, TargetNotificationConverter.ValidTypes);

            // Each enabled flag adds one kind of event; a subscriber with every flag off adds none
            // of these.
            if (subscriber.NotifyCreated)
                metaDescriptor.AddCreated();

            if (subscriber.NotifyDeleted)
                metaDescriptor.AddDeleted();

            if (subscriber.NotifyTrefCreated)
                metaDescriptor.AddTrefCreated();

            if (subscriber.NotifyTrefDeleted)
                metaDescriptor.AddTrefDeleted();


            // Each requested attribute is converted to a broker descriptor; an empty list adds no
            // attribute descriptions.
            foreach (var attribute in subscriber.NotifyAttributes)
            {
                var attributeDescriptor = NotificationConverter.ToAttributeDescriptor(attribute);
                metaDescriptor.AddAttributeDescription(attributeDescriptor);
            }
            
            return metaDescriptor;
        }

        private ITargetBlFactory GetTargetBlFactory()
        {
            return WorkingContext.GetService<ITargetBlFactory>();
        }

        private ICoreContext GetProjectCoreContext()
        {
            return WorkingContext.GetCorePersistence().ProjectContext;
        }

        #region StructureItemHandling

        /// <summary>
        /// Subscribe to PersistenceProxy and TargetSystem business logic Update.
        /// </summary>
        public void SubscribeToUpdateBusinessLogic()
        {
            ICoreObjectCollection persistenceProxies;

            // The null check limits the hookup to one success; when no initialized proxies exist
            // yet, later Subscribe calls try again.
            if (m_PersistenceProxyTypeNotificationService == null &&
                TryGetInitializedPersistenceProxies(out persistenceProxies))
            {
                m_PersistenceProxyTypeNotificationService = WorkingContext.DlcResolver.Get<IPersistenceProxyTypeNotificationService>();

                foreach (ICoreObject persistenceProxy in persistenceProxies)
                {
                    // The subscription is keyed by the object type id of the first proxy in the
                    // collection, and the loop stops after it.
                    m_SubscriptionTicket = m_PersistenceProxyTypeNotificationService.Subscribe(
                        persistenceProxy.GetObjectType().Id,
                        NotificationType.ModelChanges,
                        OnUpdateBusinessLogic);

                    break;
                }
            }
        }

        private void OnUpdateBusinessLogic(
            NotificationType notificationType,
            ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            // A change set that includes a deletion returns at once, so no business logic is
            // refreshed for it.
            if (modelChangeTypes.HasFlag(ModelChangeTypes.DELETED))
                return;  // No update business logic needed.


            // Only objects recorded under this service's subscription ticket are visited.
            foreach (var objectId in modelChanges.GetChangedObjects(m_SubscriptionTicket.NotificationId))
            {
                var changedObject = GetProjectCoreContext().LookupInstance(objectId);
                var ipiTargetInstances = IpiTargetLookupUtilities.Instance.GetIpiTargetInstances(changedObject);

                // Changed objects that resolve to no IPI target instances are skipped.
                if (ipiTargetInstances.IsNullOrEmpty()) 
                    continue;

                foreach (var ipiTargetInstance in ipiTargetInstances)
                {
                    var ipiTargetObjectProxy = ipiTargetInstance.GetBusinessLogic<IpiTargetObjectProxy>();
                    // Instances without proxy business logic are skipped.
                    if (ipiTargetObjectProxy == null)
                        continue;

                    // The proxy is refreshed first, and only after that are any changes recorded
                    // for the instance id forwarded to it.
                    ipiTargetObjectProxy.UpdateBusinessLogic();

                    var objectChanges = modelChanges.GetObjectChanges(ipiTargetInstance.Id);
                    if (objectChanges != null)
                    {
                        ipiTargetObjectProxy.ForwardUpdateEvents(objectChanges);
                    }
                }
            }


            // Publish all invalidated types.
            StructureNotificationManager?.Flush();
        }

        /// <summary>
        /// Try to get a list of initialized persistence proxies.
        /// </summary>
        /// <returns>True, if there is at least one initialized persistence proxy.</returns>
        private bool TryGetInitializedPersistenceProxies(out ICoreObjectCollection coreObjectCollection)
        {
            var projectCoreContext = GetProjectCoreContext();
            var persistenceProxyType = projectCoreContext.Meta.GetObjectType(PersistenceProxy.TypeId);
            // Checking the type hierarchy first avoids running the query when proxy objects cannot
            // exist.
            var hasSubType = false;

            foreach (IObjectTypeInfo derivedType in persistenceProxyType.AllDerivedTypes)
            {
                // has at least one non-abstract sub-type
                if (!derivedType.IsAbstract)
                {
                    hasSubType = true;
                    break;
                }
            }

            if (!hasSubType)
            {
                // The out parameter is null only on this early return; after the query it holds
                // the collection even when it is empty.
                coreObjectCollection = null;
                return false;
            }

            // The tripled braces let String.Format emit literal braces around the formatted
            // Guid.Empty, so the query keeps only proxies whose SubPersistenceId differs from
            // Guid.Empty.
            const string queryExpressionTemplate = "USING Siemens.Automation.ObjectFrame " +
                "USING Siemens.Automation.CommonServices.IPI.Model " +
                "SELECT proxy.OBJECTS " +
                "FROM " +
                "DERIVED(PersistenceProxy) proxy " +
                "WHERE proxy.IPersistenceProxyAttributes.SubPersistenceId <> Guid({{{0}}})";

            var queryStringTemplate = String.Format(queryExpressionTemplate, Guid.Empty);
            var queryExpression = projectCoreContext.CreateQuery(queryStringTemplate);
            coreObjectCollection = projectCoreContext.GetCoreObjectCollection(queryExpression,
                default(CollectionFlag));
            // True when at least one proxy matches, which is what makes the caller subscribe.
            return coreObjectCollection.Count != 0;
        }

        /// <summary>
        /// Null until the first successful hookup and again after detach.
        /// </summary>
        [CanBeNull]
        private IPersistenceProxyTypeNotificationService m_PersistenceProxyTypeNotificationService;

        /// <summary>
        /// Read in OnUpdateBusinessLogic to filter changed objects; it is replaced each time the
        /// hookup runs.
        /// </summary>
        [CanBeNull]
        private SubscriptionTicket m_SubscriptionTicket;

        #endregion
    }
}
