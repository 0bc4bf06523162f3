namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.Lang.Online.Notifications;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.PlcLanguages.SplTagService;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    /// <summary>
    /// The tag tables of one online target: those of the target and of the software units whose data
    /// was read (UpdateBaseUnitData), listed on first request and listed again after the target went
    /// online or offline or the offline tags changed. The entity of the target's tag tables read from
    /// the controller is kept with it (SetEntity).
    /// </summary>
    internal class OnlinePlusTargetTagTableCache : IDisposable,
        INotificationConsumer<OnlineTargetOnlineStateNotification>,
        INotificationConsumer<OfflineTagsModifiedNotification>
    {
        private readonly ICoreObject m_OnlineTarget;
        private readonly ICoreExtensionServiceFacade m_CoreExtensionFacade;
        private readonly IIecplFacade m_IecplFacade;
        private readonly INotificationBroker<OfflineTagsModifiedNotification> m_OfflineTagsModifiedBroker;
        private readonly INotificationBroker<OnlineContentUpdatedNotification> m_OnlineContentUpdatedBroker;
        private readonly List<ICoreObject> m_BaseUnitData = new List<ICoreObject>();
        private List<ICoreObject> m_TagTables;
        private ISplTagService m_OnlineTagService;
        private bool m_Disposed;

        public OnlinePlusTargetTagTableCache(
            ICoreObject onlineTarget,
            ICoreExtensionServiceFacade coreExtensionFacade,
            IIecplFacade iecplFacade,
            INotificationBroker<OfflineTagsModifiedNotification> offlineTagsModifiedBroker,
            INotificationBroker<OnlineContentUpdatedNotification> onlineContentUpdatedBroker)
        {
            m_OnlineTarget = onlineTarget ?? throw new ArgumentNullException(nameof(onlineTarget));
            m_CoreExtensionFacade = coreExtensionFacade;
            m_IecplFacade = iecplFacade;
            m_OfflineTagsModifiedBroker = offlineTagsModifiedBroker;
            m_OnlineContentUpdatedBroker = onlineContentUpdatedBroker;
        }

        /// <summary>
        /// The tag service of the online target's working context.
        /// </summary>
        public ISplTagService OnlineTagService
        {
            get
            {
                return m_OnlineTagService ?? (m_OnlineTagService = (ISplTagService)m_OnlineTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService"));
            }
        }

        /// <summary>
        /// The entity of the tag tables read from the controller; null until one is set.
        /// </summary>
        public VelvoTroEntityAllTagTables Entity { get; private set; }

        public void SetEntity(VelvoTroEntityAllTagTables entity)
        {
            Entity = entity;
            m_TagTables = null;
        }

        /// <summary>
        /// Makes the tag tables of a software unit's data part of the cache.
        /// </summary>
        public void UpdateBaseUnitData(ICoreObject baseUnitData)
        {
            if (baseUnitData != null && !m_BaseUnitData.Contains(baseUnitData))
            {
                m_BaseUnitData.Add(baseUnitData);
            }
            m_TagTables = null;
        }

        /// <summary>
        /// The actions to run once the unit's data is loaded: the unit's tag tables are listed anew
        /// then. The list is empty when the cache is disposed.
        /// </summary>
        public IList<IDeferredAction> ApplyForOnlineTagTablesUpdate(ICoreObject baseUnitData)
        {
            var actions = new List<IDeferredAction>();
            if (m_Disposed)
            {
                return actions;
            }
            UpdateBaseUnitData(baseUnitData);
            return actions;
        }

        /// <summary>
        /// The tag tables of the target and of its units' data; the cache's own list, not a copy.
        /// </summary>
        public ICollection<ICoreObject> GetAllTagTables()
        {
            if (m_TagTables == null)
            {
                var tagTables = new List<ICoreObject>();
                if (!m_Disposed && !m_OnlineTarget.IsDeleted)
                {
                    tagTables.AddRange(OnlineTagService.GetTagTables(m_OnlineTarget));
                    foreach (ICoreObject baseUnitData in m_BaseUnitData.Where(unit => !unit.IsDeleted))
                    {
                        tagTables.AddRange(OnlineTagService.GetTagTables(baseUnitData).Where(table => !tagTables.Contains(table)));
                    }
                }
                m_TagTables = tagTables;
            }
            return m_TagTables;
        }

        public void OnNotify(OnlineTargetOnlineStateNotification notification)
        {
            m_TagTables = null;
        }

        public void OnNotify(OfflineTagsModifiedNotification notification)
        {
            m_TagTables = null;
        }

        public void Dispose()
        {
            m_Disposed = true;
            m_TagTables = null;
            m_BaseUnitData.Clear();
            Entity = null;
        }

        /// <summary>
        /// Creates the offline tag table of an uploaded table in the folder (or the unit's default tag
        /// table folder when none is given) and gives it the table's access. With
        /// <paramref name="uniqueName"/> a name already taken in the target gets a unique one.
        /// </summary>
        public static ICoreObject CreateTagTable(
            VelvoTroTagTable value,
            ICoreObject unitOrTarget,
            ICoreObject folder,
            ISplTagService tagService,
            ICoreExtensionServiceFacade coreExtensionFacade,
            IList<IDeferredAction> deferredActions,
            bool uniqueName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            string name = value.Name;
            if (uniqueName)
            {
                name = tagService.GetUniqueTagTableName(name, unitOrTarget);
            }
            ICoreObject tagTable = tagService.CreateTagTable(name, folder ?? unitOrTarget);
            if (tagTable != null)
            {
                UpdateTagTableAccessQualifier(tagTable, value, coreExtensionFacade);
            }
            return tagTable;
        }

        /// <summary>
        /// Gives the tag table the access of the uploaded table within its software unit; tag tables
        /// outside units have none.
        /// </summary>
        public static void UpdateTagTableAccessQualifier(ICoreObject tagTable, VelvoTroTagTable value, ICoreExtensionServiceFacade coreExtensionFacade)
        {
            ISplSwUnitCodeElement unitElement = coreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(tagTable);
            if (unitElement != null && unitElement.AccessQualifier != value.AccessQualifier)
            {
                unitElement.AccessQualifier = value.AccessQualifier.GetValueOrDefault();
            }
        }

        /// <summary>
        /// The tags (or constants) of an area to download: all offline ones, and those only the
        /// controller holds (by name, case ignored), which a partial download keeps. Without an online
        /// list the offline list is taken as it is.
        /// </summary>
        public static IList MergeTagListForDownload(IPlusLoadContext loadContext, IList offlineTagList, IList onlineTagList, int area)
        {
            if (onlineTagList == null || onlineTagList.Count == 0)
            {
                return offlineTagList;
            }

            var merged = new List<IBLTag>();
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (offlineTagList != null)
            {
                foreach (IBLTag offlineTag in offlineTagList.OfType<IBLTag>())
                {
                    merged.Add(offlineTag);
                    names.Add(offlineTag.Name);
                }
            }
            foreach (IBLTag onlineTag in onlineTagList.OfType<IBLTag>())
            {
                if (names.Add(onlineTag.Name))
                {
                    merged.Add(onlineTag);
                }
            }
            return merged;
        }
    }
}
