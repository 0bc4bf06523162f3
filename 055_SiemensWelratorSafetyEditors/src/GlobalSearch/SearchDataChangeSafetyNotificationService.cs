using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.SearchReplace.BL;
using Siemens.Automation.SearchReplace.Util.BL.Notifications;
using Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Filter;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Interface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch
{
    /// <summary>
    /// The global search safety notification service.
    /// This service has two purposes. First it translates notifications
    /// concerning the relevant types for the global search (this are the internal types from Siemens.Simatic.Safety.Model)
    /// to notifications for the failsafe cpus and second it hides this translational layer from outside.
    /// </summary>
    internal class SearchDataChangeSafetyNotificationService : ISearchDataChangeSafetyNotificationService
    {
        /// <summary>
        /// Watches FailsafeInfo objects; only link changes to runtime groups are passed through.
        /// </summary>
        private ISearchDataChangeNotificationService SearchDataChangeNotificationServiceForSafetyAdministration { get; }
        /// <summary>
        /// Watches RuntimegroupInfo objects; only name changes are passed through, and create,
        /// delete and link changes are suppressed.
        /// </summary>
        private ISearchDataChangeNotificationService SearchDataChangeNotificationServiceForRuntimegroup { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="corePersistence">The core persistence.</param>
        /// <remarks>The attribute and link mapping from the safety model is hardcoded in this class.
        /// If, for any reason, this mapping changes, this has to be changed here too.</remarks>
        public SearchDataChangeSafetyNotificationService(ICorePersistence corePersistence)
        {
            if (corePersistence == null)
            {
                throw new ArgumentNullException(nameof(corePersistence));
            }
            ModelChangedNotificationFilters modelChangedNotificationFilters = new ModelChangedNotificationFilters();
            
            // Attribute changes of FailsafeInfo are ignored, so a rename there does not refresh
            // the search.
            modelChangedNotificationFilters.LinkChanged = new FailsafeInfoLinkChangedFilter();
            modelChangedNotificationFilters.AttributeChanged = new AlwaysFalseFilter();
            

            ModelChangedNotificationFilters runtimegroupModelChangedNotificationFilters =
                new ModelChangedNotificationFilters();
            
            runtimegroupModelChangedNotificationFilters.ObjectCreated = new AlwaysFalseFilter();
            runtimegroupModelChangedNotificationFilters.ObjectDeleted = new AlwaysFalseFilter();
            runtimegroupModelChangedNotificationFilters.LinkChanged = new AlwaysFalseFilter();
            runtimegroupModelChangedNotificationFilters.AttributeChanged = new RuntimegroupChangedNameFilter();

            List<IObjectTypeInfo> typeInfos = new List<IObjectTypeInfo>
            {
                corePersistence.Meta.GetObjectType(FailsafeInfo.TypeId)
            };
            SearchDataChangeNotificationServiceFactory searchDataChangeNotificationServiceFactory
                = new SearchDataChangeNotificationServiceFactory(corePersistence);

            SearchDataChangeNotificationServiceForSafetyAdministration =
                searchDataChangeNotificationServiceFactory.Create(typeInfos, modelChangedNotificationFilters);

            // A new list is made for the second service so the first keeps its own type list.
            typeInfos = new List<IObjectTypeInfo>
            {
                corePersistence.Meta.GetObjectType(RuntimegroupInfo.TypeId)
            };

            SearchDataChangeNotificationServiceForRuntimegroup =
                searchDataChangeNotificationServiceFactory.Create(typeInfos, runtimegroupModelChangedNotificationFilters);
        }

        private event EventHandler<SearchDataChangedEventArgs> SearchDataChangedInternal;
        /// <summary>
        /// Declaration of change notification event.
        /// </summary>
        public event EventHandler<SearchDataChangedEventArgs> SearchDataChanged
        {
            // The inner services are subscribed only when the first handler arrives, so there is
            // no tracking while nobody listens.
            add
            {
                // if no one has registered for notifications
                if (SearchDataChangedInternal == null)
                {
                    // ensure the event is actually registered
                    RegisterEvents();
                }

                SearchDataChangedInternal += value;
            }
            remove
            {
                // The last handler to leave unsubscribes from the inner services. Removing a
                // handler that was never added can still unsubscribe when the event is already
                // empty.
                SearchDataChangedInternal -= value;

                // if no one wants notifications
                if (SearchDataChangedInternal == null)
                {
                    // ensure the event is unregistered
                    UnregisterEvents();
                }
            }
        }

        /// <summary>
        /// Method to be invoked if PLC Data Provider detaches
        /// to ensure that the event is unregistered
        /// </summary>
        public void UnregisterEventsByDetach()
        {
            // if any event handlers are registered on our event
            if (SearchDataChangedInternal != null)
            {
                // ensure the event is unregistered before we destroy the events we subscribe on.
                UnregisterEvents();

                // empty the event_args
                SearchDataChangedInternal = null;
            }
        }

        /// <summary>
        /// Both inner services must always be subscribed or unsubscribed together.
        /// </summary>
        private void UnregisterEvents()
        {
            SearchDataChangeNotificationServiceForSafetyAdministration.SearchDataChanged -= SafetySearchDataChanged;
            SearchDataChangeNotificationServiceForRuntimegroup.SearchDataChanged -= SafetySearchDataChanged;
        }

        private void RegisterEvents()
        {
            SearchDataChangeNotificationServiceForSafetyAdministration.SearchDataChanged += SafetySearchDataChanged;
            SearchDataChangeNotificationServiceForRuntimegroup.SearchDataChanged += SafetySearchDataChanged;
        }
        
        /// <summary>
        /// The event handler.
        /// </summary>
        private void SafetySearchDataChanged(object sender, SearchDataChangedEventArgs e)
        {
            // The sender is replaced with this service so listeners never see the inner services.
            SearchDataChangedInternal?.Invoke(this, e);
        }
    }
}
