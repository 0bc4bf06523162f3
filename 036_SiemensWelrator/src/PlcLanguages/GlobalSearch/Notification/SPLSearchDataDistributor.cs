namespace Siemens.Welrator.PlcLanguages.GlobalSearch.Notification
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.SearchReplace.BL;
    using Siemens.Automation.SearchReplace.Util.BL.Notifications;
    using Siemens.Automation.SearchReplace.Util.BL.Notifications.Filtering;

    /// <summary>
    /// Tells the global search about changes of the objects of the browsable types a search data provider serves. A
    /// browsable type is named by its object type and a subtype ("...CodeBlockData.FB.Safety"); the changes are
    /// watched on the object types. The watching starts with the first listener and ends with the last.
    /// </summary>
    public class SPLSearchDataDistributor : ISearchDataChangeNotificationService
    {
        private readonly ISearchDataChangeNotificationService m_NotificationService;

        private event EventHandler<SearchDataChangedEventArgs> SearchDataChangedInternal;

        public SPLSearchDataDistributor(ICorePersistence corePersistence, IEnumerable<BrowsableTypeDescription> browsableTypes)
        {
            if (corePersistence == null)
            {
                throw new ArgumentNullException(nameof(corePersistence));
            }
            if (browsableTypes == null)
            {
                throw new ArgumentNullException(nameof(browsableTypes));
            }

            List<IObjectTypeInfo> typeInfos = browsableTypes
                .Where(description => description.IsBrowsable)
                .Select(description => GetObjectType(corePersistence.Meta, description.TypeName))
                .Where(typeInfo => typeInfo != null)
                .GroupBy(typeInfo => typeInfo.Id)
                .Select(group => group.First())
                .ToList();

            m_NotificationService = new SearchDataChangeNotificationServiceFactory(corePersistence)
                .Create(typeInfos, new ModelChangedNotificationFilters());
        }

        public event EventHandler<SearchDataChangedEventArgs> SearchDataChanged
        {
            add
            {
                if (SearchDataChangedInternal == null)
                {
                    m_NotificationService.SearchDataChanged += OnSearchDataChanged;
                }
                SearchDataChangedInternal += value;
            }
            remove
            {
                SearchDataChangedInternal -= value;
                if (SearchDataChangedInternal == null)
                {
                    m_NotificationService.SearchDataChanged -= OnSearchDataChanged;
                }
            }
        }

        private void OnSearchDataChanged(object sender, SearchDataChangedEventArgs e)
        {
            SearchDataChangedInternal?.Invoke(this, e);
        }

        /// <summary>
        /// The object type of a browsable type name: the longest leading part of the name that names an object type.
        /// </summary>
        private static IObjectTypeInfo GetObjectType(IMetaInfo meta, string browsableTypeName)
        {
            string className = browsableTypeName;
            while (!string.IsNullOrEmpty(className))
            {
                IObjectTypeInfo typeInfo = meta.GetObjectType(className);
                if (typeInfo != null)
                {
                    return typeInfo;
                }
                int lastDot = className.LastIndexOf('.');
                className = lastDot < 0 ? null : className.Substring(0, lastDot);
            }
            return null;
        }
    }
}
