// Stands in for the host framework's global search: the change service a SearchDataChangeNotificationServiceFactory
// makes. It keeps the persistence, the watched types and the filters; the stand-in object frame sends it no model
// changes, so it raises no event of its own.
namespace Siemens.Automation.SearchReplace.Util.BL.Notifications
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.SearchReplace.BL;
    using Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering;

    internal sealed class SearchDataChangeNotificationService : ISearchDataChangeNotificationService
    {
        public SearchDataChangeNotificationService(ICorePersistence corePersistence, IReadOnlyList<IObjectTypeInfo> typeInfos, ModelChangedNotificationFilters filters)
        {
            CorePersistence = corePersistence;
            TypeInfos = typeInfos;
            Filters = filters;
        }

        public ICorePersistence CorePersistence { get; }

        public IReadOnlyList<IObjectTypeInfo> TypeInfos { get; }

        public ModelChangedNotificationFilters Filters { get; }

        public event EventHandler<SearchDataChangedEventArgs> SearchDataChanged;
    }
}
