/*
 * Keeps make levels of user types, code blocks and, with parallel compile enabled, data blocks in
 * step during automatic consistency handling, but only in a writable session. On attach it
 * resolves the domain entity id factory and the make dependency and make state providers. It then
 * wires a library notification manager to UDT library updates and subscribes to model
 * notifications for created or attribute-changed objects. Each created object, or one whose Level
 * attribute changed, is looked up as a core object, and its make dependency domain object is
 * handed to the make state propagator. Detach removes both subscriptions and clears the
 * references.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using System;
    using Automation.DomainObject;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Meta;
    using Automation.ObjectFrame.Notification;
    using DOLInternal;
    using Lang;
    using Model.Blocks;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.Utilities.Toolbox;
    using PlcLanguages.Utilities.Toolbox.Extensions;
    using SharedServices.FeatureToggles;
    using System.Linq;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;

    /// <summary>
    /// This DLC represents the service for managing Make level change properties on Automatic Consistency handling.
    /// </summary>
    internal class AutoMakeStatePropagatorDlc : DlcBase
    {
        /// <summary>
        /// Set as a side effect of GetNotificationService and used later by OnMakeStateChanged to
        /// look up core objects; Detach clears it.
        /// </summary>
        private ICoreContext m_Context;
        private IMakeStatePropagator m_MakeStatePropagator;
        /// <summary>
        /// Handle returned by the model subscription; it filters the changed objects in
        /// OnMakeStateChanged and is needed to unsubscribe in Detach.
        /// </summary>
        private NotificationId m_MakeStateNotificationId;
        private IDomainEntityIdFactory m_DomainEntityIdFactory;
        private IDomainObjectProvider m_SplMakeDependencyProvider;
        private LibraryNotificationManagerForMake m_LibraryNotificationManagerForMake;
        private INotificationService m_NotificationService;

        protected override void Attach()
        {
            m_NotificationService = GetNotificationService();
            // Missing or read-only persistence yields null here, so the DLC stays inert: no
            // providers are resolved, no manager is built and nothing is subscribed, which is why
            // Detach guards against null.
            if (m_NotificationService == null)
            {
                return;
            }

            m_DomainEntityIdFactory = WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>();
            // Must be assigned before SubscribeToLibraryNotificationForMake runs, because that
            // method passes this field into the service it builds.
            m_SplMakeDependencyProvider = WorkingContext.DlcResolver.Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyProviderDlc");
            var splMakeStateProvider = WorkingContext.DlcResolver.Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc");
            SubscribeToLibraryNotificationForMake(splMakeStateProvider, m_DomainEntityIdFactory);
            m_MakeStatePropagator = this.WorkingContext.DlcResolver.Get<IMakeStatePropagator>();

            var notificationTypeIds = new List<TypeId>()
                {
                    UserTypeData.TypeId,
                    CodeBlockData.TypeId,
                };

            // Adding extra notifications to support consistency checking
            if (FeatureBuildParallelCompile.IsMainFeatureEnabled())
            {
                // Data blocks are watched only when the parallel compile feature is on; otherwise
                // only user types and code blocks raise make changes.
                notificationTypeIds.Add(DataBlockData.TypeId);
            }

            // Only creations and attribute changes are delivered; deletions are not subscribed to.
            m_MakeStateNotificationId = this.m_NotificationService.SubscribeNotification(NotificationType.Model,
                    ModelChangeTypes.Created | ModelChangeTypes.AttributeChanged, notificationTypeIds,
                    OnMakeStateChanged);
        }

        private void SubscribeToLibraryNotificationForMake(IDomainObjectProvider splMakeStateProvider,
            IDomainEntityIdFactory domainEntityIdFactory)
        {
            // The service bundles the working context, both providers and the id factory so the
            // manager can fetch make state and dependency objects by core object id; the manager's
            // constructor throws if the service yields no MDD service factory.
            var service = new LibraryNotificationManagerForMakeService(WorkingContext, splMakeStateProvider, m_SplMakeDependencyProvider, domainEntityIdFactory);
            m_LibraryNotificationManagerForMake = new LibraryNotificationManagerForMake(service);
            m_LibraryNotificationManagerForMake.Subscribe();
        }

        protected override void Detach()
        {
            if (m_NotificationService != null)
            {
                m_NotificationService.UnsubscribeNotification(m_MakeStateNotificationId);
                m_NotificationService = null;
            }

            m_MakeStatePropagator = null;
            m_SplMakeDependencyProvider = null;            
            m_DomainEntityIdFactory = null;
            m_Context = null;

            // Null-conditional because Attach returns before creating the manager when there is no
            // notification service.
            m_LibraryNotificationManagerForMake?.UnSubscribe();
            m_LibraryNotificationManagerForMake = null;
        }
             
        private INotificationService GetNotificationService()
        {
            m_Context = WorkingContext.GetCommonService<ICoreContext>();
            var persistence = m_Context?.Persistence;
            if (persistence == null || persistence.IsReadOnly)
            {
                //make manager is not supported for ROT sessions
                return null;
            }
            // Both the model notifications and the unsubscribe in Detach go through this
            // persistence-level service.
            return persistence.GetService<INotificationService>();
        }

        private void OnMakeStateChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
                IModelChanges modelChanges)
        {
            // Only objects matching this subscription's id are returned, so other subscriptions'
            // changes are not seen here.
            foreach (var changedObject in modelChanges.GetChangedObjects(m_MakeStateNotificationId))
            {
                var objectChanges = modelChanges.GetObjectChanges(changedObject);
                // An object qualifies if any changed attribute is named Level, or if it was just
                // created, whatever its attributes.
                if (objectChanges.GetChangedAttributes().Any(OnMakeLevelAttributeChanged) || objectChanges.IsCreated)
                {
                    var coreObject = m_Context.LookupInstance(changedObject);
                    if (coreObject == null)
                    {
                        // This happens on deletes and we have no DOL core object anymore
                        continue;
                    }

                    // The core object's raw id bytes become the data of the domain entity id that
                    // the provider resolves.
                    var id = m_DomainEntityIdFactory.Create(WorkingContext, "Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", coreObject.Id.ToByteArray());
                    // try to get SplMakeDependency domain object. This may be null, if the Make object is a UDT-based
                    // CoreObject; UDT Make objects do not have any dependencies to other Make objects.                    
                    var dependency = m_SplMakeDependencyProvider.TryGet(typeof(ISplMakeDependency), id) as ISplMakeDependency;
                    // Called even when dependency is null, as for UDT-based make objects.
                    m_MakeStatePropagator.PropagateMakeLevel(dependency);
                }
            }
        }

        private static bool OnMakeLevelAttributeChanged(IAttributeChange change)
        {
            // Only the Level attribute counts as a make level change; changes to any other
            // attribute are ignored unless the object was created.
            return change.AttributeName.EqualsTo("Level");
        }

        /// <summary>
        /// LibraryNotificationManagerForMakeService that holds and implements dependencies.
        /// </summary>
        internal class LibraryNotificationManagerForMakeService : LibraryNotificationManagerForMake.IService
        {
            private readonly IWorkingContext m_WorkingContext;
            private readonly Automation.DomainObject.IDomainObjectProvider m_SplMakeStateProvider;
            private readonly Automation.DomainObject.IDomainObjectProvider m_SplMakeDependencyProvider;
            private readonly Automation.DomainObject.IDomainEntityIdFactory m_DomainEntityIdFactory;
            public LibraryNotificationManagerForMakeService(IWorkingContext workingContext, 
                Automation.DomainObject.IDomainObjectProvider splMakeStateProvider,
                Automation.DomainObject.IDomainObjectProvider splMakeDependencyProvider,
                Automation.DomainObject.IDomainEntityIdFactory domainEntityIdFactory)
            {
                this.m_WorkingContext = workingContext;
                this.m_SplMakeStateProvider = splMakeStateProvider;
                this.m_SplMakeDependencyProvider = splMakeDependencyProvider;
                this.m_DomainEntityIdFactory = domainEntityIdFactory;
            }
            /// <summary>
            /// Resolved from the working context on each access, not cached; the manager reads it
            /// once in its constructor.
            /// </summary>
            public IMDDServiceFactoryInternal MddServiceFactoryInternal => this.m_WorkingContext.GetCommonService<IMDDServiceFactoryInternal>();

            public ISplMakeDependency GetSplMakeDependencyDomainObject(byte[] coreObjectId)
            {
                // Each call builds a fresh entity id from the raw core object id; the result is
                // null when the provider finds nothing or the object is not an ISplMakeDependency.
                var id = m_DomainEntityIdFactory.Create(m_WorkingContext, "Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyProviderDlc", coreObjectId);
                var dependency = m_SplMakeDependencyProvider.TryGet(typeof(ISplMakeDependency), id) as ISplMakeDependency;
                return dependency;
            }

            public ISplMakeState GetSplMakeStateDomainObject(byte[] coreObjectId)
            {
               // Same pattern for make state: null when no state object exists or it is not an
               // ISplMakeState, which callers check before using it.
               var id = m_DomainEntityIdFactory.Create(m_WorkingContext, "Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", coreObjectId);
                var state = m_SplMakeStateProvider.TryGet(typeof(ISplMakeState), id) as ISplMakeState;
                return state;
            }
        }
    }
}
