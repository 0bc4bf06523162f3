// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.Notifications class
// SearchDataChangeNotificationServiceFactory: makes the services that tell the global search about changes of the
// objects of given types in a persistence, through the given filters.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.SearchReplace.BL;
    using Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering;

    public class SearchDataChangeNotificationServiceFactory
    {
        private readonly ICorePersistence m_CorePersistence;

        public SearchDataChangeNotificationServiceFactory(ICorePersistence corePersistence)
        {
            m_CorePersistence = corePersistence;
        }

        public ISearchDataChangeNotificationService Create(IEnumerable<IObjectTypeInfo> typeInfos, ModelChangedNotificationFilters filters)
        {
            return new SearchDataChangeNotificationService(m_CorePersistence, new List<IObjectTypeInfo>(typeInfos), filters);
        }
    }
}
