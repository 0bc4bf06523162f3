/*
 * Builds, caches, deserializes and merges PLC content info, a collection of entity infos, for
 * offline models, online models and content stores. Entity infos come from entity provider
 * factories found when the component attaches: each factory's keywords declare the entity ids it
 * serves and the service ids it depends on, and those dependencies become weights that set the
 * order in which factories run. OnAttach must run before any entity is built, because it fills the
 * factory list and the known entity ids. MergePlcContent starts from the online content and folds
 * offline entities into it according to each download item's action. The target entity's
 * documents, group structure and tag tables are merged per software unit. When the target has no
 * unit manager, or whole objects are downloaded, it instead starts from the offline content and
 * keeps only the unchanged online entities.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
    using Siemens.Welrator.Lang.Load.DOL.GroupStructure;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Context;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.Online.RidService;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

    /// <summary>
    /// Component that creates content info and acts as the content factory; its lazily resolved
    /// facades can be replaced through the internal setters of the properties at the end.
    /// </summary>
    internal class PlcContentFactory : AbstractDlc, VelvoTroContentFactory
    {
        /// <summary>
        /// One discovered provider factory: its service id, the entity ids and dependency service
        /// ids parsed from its keywords, and the weight computed from those dependencies.
        /// </summary>
        private class PlcEntityFactoryDlc
        {
            public string serviceId;
            public VelvoTroEntityProviderFactory entityFactory;
            public IEnumerable<string> entityIds;
            public IEnumerable<string> dependsOnServiceIds;
            /// <summary>
            /// Starts at zero and is raised only by ApplyEntityProviderDependencies; a higher
            /// weight makes the factory run earlier for an entity id.
            /// </summary>
            public int dependencyWeight;
        }

        /// <summary>
        /// Keyword prefixes stripped when parsing factory metadata, so a keyword "EntityID:X"
        /// yields entity id "X".
        /// </summary>
        private const string EntityIdPrefix = "EntityID:";
        private const string DependsOnServiceIdPrefix = "DependsOnServiceId:";

        // List of all know entity ides
        private IEnumerable<string> KnownEntityIds;

        /// <summary>
        /// Backing fields for the lazy facade properties below; each stays null until first read,
        /// unless a value was assigned through the setter.
        /// </summary>
        private IIecplBusinessLogicFacade m_IecplBusinessLogicFacade;
        private IGlobalRidService m_GlobalRidService;
        private ICoreExtensionServiceFacade m_CoreExtensionServiceFacade;

        /// <summary>
        /// Filled by LoadEntityFactories during OnAttach and only read afterwards.
        /// </summary>
        private readonly IList<PlcEntityFactoryDlc> EntityProviderFactories
            = new List<PlcEntityFactoryDlc>();

        public PlcContentFactory()
        {
        }

        /// <summary>
        /// The new instance is not attached, so its factory list stays empty until its own OnAttach
        /// runs.
        /// </summary>
        protected override IDlc OnRequestNewInstance() => new PlcContentFactory();

        /// <summary>
        /// Returns the content cached in the model's ModelInfo; on the first call it builds the
        /// content and registers it, so later calls get the same instance.
        /// </summary>
        public VelvoTroContentInfo CreatePlcContent(IOfflineModel offlineModel)
        {
            if (offlineModel == null)
            {
                throw new ArgumentNullException(nameof(offlineModel));
            }

            VelvoTroContentInfo offlineContent = offlineModel.ModelInfo.Get<VelvoTroContentInfo>();
            if (offlineContent == null)
            {
                offlineContent = this.CreateNewPlcContent(offlineModel);
                offlineModel.ModelInfo.Add<VelvoTroContentInfo>(() => offlineContent);
            }
            return offlineContent;
        }

        /// <summary>
        /// Does not build anything: it returns the online model's existing content, which may be
        /// null.
        /// </summary>
        public VelvoTroContentInfo CreatePlcContent(IOnlineModel onlineModel)
        {
            if (onlineModel == null)
            {
                throw new ArgumentNullException(nameof(onlineModel));
            }

            VelvoTroContentInfo plcContent = onlineModel.PlcContent;
            return plcContent;
        }

        /// <summary>
        /// Returns null when the store holds no content; otherwise deserializes it with a map from
        /// each entity id to its ordered factories, so the providers can be rebuilt.
        /// </summary>
        public VelvoTroContentInfo CreatePlcContent(VelvoTroContentStore plcContentStore)
        {
            if (plcContentStore == null)
            {
                throw new ArgumentNullException(nameof(plcContentStore));
            }

            var plcContentArr = plcContentStore.ReadPlcContentInfo();
            if (plcContentArr == null)
            {
                return null;
            }

            var plcContentSerializer = PlcContentSerializerFactory.Instance.Create();
            return plcContentSerializer.Deserialize(plcContentArr, this.GetEntityProviderFactories());
        }

        /// <summary>
        /// Returns the content that describes the PLC after the download; this is normally the
        /// online content instance, changed in place.
        /// </summary>
        public VelvoTroContentInfo MergePlcContent(IPlusLoadContext loadContext)
        {
            if (loadContext == null)
            {
                throw new ArgumentNullException(nameof(loadContext));
            }

            var loadContextData = loadContext.LoadContextData;
            if (loadContextData == null)
            {
                throw new ArgumentException(nameof(loadContextData));
            }

            // --------------------------------
            // Get the offline / online content
            IOfflineModel offlineModel = loadContextData.OfflineModel;
            // An invalid offline model is rejected here, before its target or entities are read.
            if ((offlineModel == null) || (offlineModel.ActualModelStatus == ModelStatus.Invalid))
            {
                throw new ArgumentException("offlineModel is not valid.");
            }

            ICoreObject target = offlineModel.Target;


            // A null online content means there is nothing to merge, so the cached or newly built
            // offline content is returned.
            VelvoTroContentInfo onlinePlcContent = this.CreatePlcContent(loadContext.LoadContextData.OnlineModel);
            if (onlinePlcContent == null)
            {
                // No online content available / nothing to merge
                return this.CreatePlcContent(offlineModel);
            }

            // Takes the offline-based path when the target has no unit manager service, or when
            // IsDownloadWholeSWObjects reports a whole-object download.
            if (CoreExtensionServiceFacade.GetUnitService<ISplSwUnitManager>(target) == null || this.IsDownloadWholeSWObjects(loadContext))
            {
                // Not a S7-PLC: No TargetEntities...
                VelvoTroContentInfo offlineModelPlcContent = this.CreatePlcContent(offlineModel);
                return MergeIgnoredOnlineContent(loadContext, offlineModelPlcContent, onlinePlcContent);
            }

            // May be null; the merge helpers below return early on a null entity, and the entity
            // is added back only when it is not null.
            var onlineTargetEntity = onlinePlcContent.GetEntity(EntityInstanceRid.TargetId);
            IUnitLoadContext unitLoadContext = loadContext.LoadContextData.UnitLoadContext;

            VelvoTroEntityInfo offlineTargetEntity = null;
            // Reads only the cached offline content and does not create it; when no cache exists,
            // each entity is built from its object further down.
            VelvoTroContentInfo offlinePlcContent = offlineModel.ModelInfo.Get<VelvoTroContentInfo>();
            if (offlinePlcContent != null)
            {
                offlineTargetEntity = offlinePlcContent.GetEntity(EntityInstanceRid.TargetId);
            }

            if (offlineTargetEntity == null)
            {
                // Falls back to building the target entity from the target object when the cache
                // has none.
                offlineTargetEntity = this.GetEntityInfo(target);
            }

            if (offlineTargetEntity != null)
            {
                ISplSwUnitPlcEntityAccess splSwUnitPlcEntityAccess = CoreExtensionServiceFacade.GetUnitService<ISplSwUnitPlcEntityAccess>(target);
                if (splSwUnitPlcEntityAccess != null)
                {

                    // The unit access returns the merged target entity, which replaces the online
                    // one; online-only units are removed only when whole units are downloaded.
                    onlineTargetEntity = splSwUnitPlcEntityAccess.MergeOfflineToOnlineTargetEntity(onlineTargetEntity, offlineTargetEntity, unitLoadContext.UnitsToDownload);
                    if (unitLoadContext.IsDownloadWholeUnits)
                    {
                        splSwUnitPlcEntityAccess.RemoveOnlineOnlyUnitFromTargetEntity(onlineTargetEntity, unitLoadContext.OnlineOnlyUnits);
                    }
                }
            }

            // Documents, group structure and tag tables are merged in turn, each restricted to the
            // units being downloaded; each step is skipped when either entity or its provider is
            // missing.
            this.MergeTargetEntityDocuments(onlineTargetEntity, offlineTargetEntity, unitLoadContext.UnitsToDownload);
            this.MergeGroupStructureEntity(onlineTargetEntity, offlineTargetEntity, unitLoadContext.UnitsToDownload);
            MergeTargetEntityTagTables(onlineTargetEntity, offlineTargetEntity, unitLoadContext.UnitsToDownload);
            if (unitLoadContext.IsDownloadWholeUnits)
            {
                RemoveOnlineOnlyUnitFromTargetEntityTagTables(onlineTargetEntity, unitLoadContext.OnlineOnlyUnits);
            }

            if (onlineTargetEntity != null)
            {
                // Stores the merged target entity back into the online content.
                onlinePlcContent.AddEntity(onlineTargetEntity);
            }

            // First pass: online entities whose download item is marked Treat are removed, looked
            // up by their online id.
            foreach (OnlineID onlineId in loadContext.LoadContextData.DownloadItems.Keys)
            {
                if (loadContext.LoadContextData.DownloadItems[onlineId].Action == PlusDownloadAction.Treat)
                {
                    // remove treated objects from online content
                    var removeEntity = onlinePlcContent.GetEntity(onlineId.ToEntityInstanceId());
                    if (removeEntity != null)
                    {
                        onlinePlcContent.RemoveEntity(removeEntity);
                    }
                }
            }

            // Merge offline content to online content
            foreach (IObjectDescription entityDesc in offlineModel.GetModelEntities())
            {
                // Each offline model entity is taken from the cached offline content when present,
                // else built from its object; it stays null when no factory supplies a provider.
                VelvoTroEntityInfo offlineEntity = null;
                if (offlinePlcContent != null)
                {
                    offlineEntity = offlinePlcContent.GetEntity(entityDesc.Id.ToEntityInstanceId());
                }

                if (offlineEntity == null)
                {
                    offlineEntity = this.GetEntityInfo(entityDesc, offlineModel);
                }

                IPlusDownloadItem item = null;
                if (offlineEntity != null)
                {
                    // The entity id is cast to EntityInstanceRid to look up the download item; an
                    // id of another type would make the cast throw.
                    item = loadContextData.GetItem(new OnlineRid((EntityInstanceRid)offlineEntity.Id));
                }

                // An entity without a download item counts as unchanged, so in that case its
                // online version is kept as is.
                var action = (item != null) ? item.Action : PlusDownloadAction.EquivalentObjectNoAction;
                switch (action)
                {
                    case PlusDownloadAction.Treat:
                        {
                            // remove treated objects from online content
                            onlinePlcContent.RemoveEntity(offlineEntity);
                            break;
                        }

                    // These three actions replace the online entity with the offline one and also
                    // add entities for the handlers linked to the event of the same name.
                    case PlusDownloadAction.EditAndLoad:
                    case PlusDownloadAction.Move:
                    case PlusDownloadAction.LoadOffline:
                        {
                            onlinePlcContent.AddEntity(offlineEntity);
                            var dependentEntities = this.GetDependentEntities(loadContext, entityDesc);
                            foreach (var dependentEntity in dependentEntities)
                            {
                                onlinePlcContent.AddEntity(dependentEntity);
                            }
                            break;
                        }

                    // Unchanged objects keep their online version, except when comparison was not
                    // supported.
                    case PlusDownloadAction.EquivalentObjectNoAction:
                        if ((item != null) && (item.CompareDescription == PlusDownloadCompareDescription.NotSupported))
                        {
                            // Object could not be compared between offline and online
                            // also the could not be fetched from online
                            // => use the offline version
                            onlinePlcContent.AddEntity(offlineEntity);
                        }

                        break;
                }
            }

            return onlinePlcContent;
        }

        /// <summary>
        /// For each unit being downloaded, the online documents of that unit name are swapped for
        /// the offline ones, and documents of other units are kept. For example, online documents A
        /// (unit U1) and B (U2) with U1 downloaded, where offline has C (U1), give B followed by C.
        /// </summary>
        private void MergeTargetEntityDocuments(VelvoTroEntityInfo onlineTargetEntity, VelvoTroEntityInfo offlineTargetEntity, List<ISplSwUnit> unitsToDownload)
        {
            if ((onlineTargetEntity == null) || (offlineTargetEntity == null))
            {
                return;
            }

            PlcEntityDocuments onlinePlcEntityDocuments = GetEntityProvider<PlcEntityDocuments>(onlineTargetEntity);
            PlcEntityDocuments offlinePlcEntityDocuments = GetEntityProvider<PlcEntityDocuments>(offlineTargetEntity);

            if ((onlinePlcEntityDocuments == null) || (offlinePlcEntityDocuments == null))
            {
                return;
            }

            // Works on a copy, so removing items does not disturb the loops over the online
            // Documents sequence; the result is assigned back at the end.
            var documents = onlinePlcEntityDocuments.Documents.ToList();
            foreach (ISplSwUnit unitToDownload in unitsToDownload)
            {
                foreach (var onlineUnitDocument in
                    from onlineDocument in onlinePlcEntityDocuments.Documents
                    where onlineDocument.UnitName == unitToDownload.Name
                    select onlineDocument)
                {
                    documents.Remove(onlineUnitDocument);
                }

                foreach (var offlineUnitDocument in
                    from offlineDocument in offlinePlcEntityDocuments.Documents
                    where offlineDocument.UnitName == unitToDownload.Name
                    select offlineDocument)
                {
                    documents.Add(offlineUnitDocument);
                }
            }

            onlinePlcEntityDocuments.Documents = documents;
        }

        /// <summary>
        /// Delegates to the provider's MergeWith once both entities and both group structure
        /// providers exist.
        /// </summary>
        private void MergeGroupStructureEntity(VelvoTroEntityInfo onlineTargetEntity, VelvoTroEntityInfo offlineTargetEntity, List<ISplSwUnit> unitsToDownload)
        {
            if ((onlineTargetEntity == null) || (offlineTargetEntity == null))
            {
                return;
            }

            PlcEntityGroupStructureProvider onlinePlcEntityGroupStructureProvider = GetEntityProvider<PlcEntityGroupStructureProvider>(onlineTargetEntity);
            PlcEntityGroupStructureProvider offlinePlcEntityGroupStructureProvider = GetEntityProvider<PlcEntityGroupStructureProvider>(offlineTargetEntity);

            if ((onlinePlcEntityGroupStructureProvider == null) || (offlinePlcEntityGroupStructureProvider == null))
            {
                return;
            }

            onlinePlcEntityGroupStructureProvider.MergeWith(offlinePlcEntityGroupStructureProvider, unitsToDownload);
        }

        /// <summary>
        /// Returns the first provider of type T in the entity's provider order, or null when the
        /// entity is null or no provider matches.
        /// </summary>
        public static T GetEntityProvider<T>(VelvoTroEntityInfo plcEntity) where T : class
        {
            if (plcEntity == null)
            {
                return (default(T));
            }

            foreach (VelvoTroEntityProvider entityProvider in plcEntity.GetEntityProvider())
            {
                var provider = entityProvider as T;
                if (provider != null)
                {
                    return (provider);
                }
            }

            return (default(T));
        }

        /// <summary>
        /// Factories must be loaded before KnownEntityIds is built from them, and both must exist
        /// before any entity is created.
        /// </summary>
        protected override bool OnAttach()
        {
            this.LoadEntityFactories();
            // Distinct keeps the first occurrence in discovery order, and that order decides which
            // entity id GetEntityInfo tries first; ToList fixes the sequence once.
            this.KnownEntityIds = this.EntityProviderFactories.SelectMany(b => b.entityIds).Distinct().ToList();
            return base.OnAttach();
        }

        /// <summary>
        /// Adds the target entity first, then one entity per model entity; objects for which no
        /// factory supplies a provider are left out.
        /// </summary>
        private VelvoTroContentInfo CreateNewPlcContent(IOfflineModel offlineModel)
        {
            if (offlineModel.ActualModelStatus == ModelStatus.Invalid)
            {
                // Offline model is not initzialized
                throw new InvalidOperationException("Offline model is not initzialized.");
            }

            VelvoTroContentInfo plcContent = new PlcContent();
            ICoreObject target = offlineModel.Target;
            if (target != null)
            {
                VelvoTroEntityInfo targetEntity = this.GetEntityInfo(target);
                if (targetEntity != null)
                {
                    plcContent.AddEntity(targetEntity);
                }
            }

            foreach (var entityDesc in offlineModel.GetModelEntities())
            {
                VelvoTroEntityInfo entity = this.GetEntityInfo(entityDesc, offlineModel);
                if (entity != null)
                {
                    plcContent.AddEntity(entity);
                }
            }

            return plcContent;
        }

        /// <summary>
        /// Starts from the offline content and adds the online entities that stay unchanged, are
        /// comparable and are not OBs whose events are being changed. It modifies the passed
        /// offline content in place, and that may be the instance cached in ModelInfo.
        /// </summary>
        private VelvoTroContentInfo MergeIgnoredOnlineContent(IPlusLoadContext loadContext, VelvoTroContentInfo offlinePlcContent, VelvoTroContentInfo onlinePlcContent)
        {
            // The caller returns before reaching here when the online content is null, so this
            // guard only matters for other callers.
            if (onlinePlcContent == null)
            {
                return offlinePlcContent;
            }

            // Merge offline content to online content
            foreach (OnlineID onlineId in loadContext.LoadContextData.DownloadItems.Keys)
            {
                if (loadContext.LoadContextData.DownloadItems[onlineId].Action == PlusDownloadAction.EquivalentObjectNoAction)
                {
                    var onlineEntity = onlinePlcContent.GetEntity(onlineId.ToEntityInstanceId());
                    if (onlineEntity != null)
                    {
                        var plusDownloadItem = loadContext.LoadContextData.GetItem(onlineId);
                        // A missing download item also qualifies; IsIgnoredObEventChanged then
                        // returns false, because a null item fails the type test.
                        if (plusDownloadItem == null || plusDownloadItem.CompareDescription != PlusDownloadCompareDescription.NotSupported)
                        {
                            if (!IsIgnoredObEventChanged(plusDownloadItem, loadContext))
                            {
                                offlinePlcContent.AddEntity(onlineEntity);
                            }
                        }
                    }
                }
            }


            return offlinePlcContent;
        }

        /// <summary>
        /// True only when the item is a download block whose offline block is an OB and one of that
        /// OB's events has a download item marked Move, EditAndLoad, LoadOffline or Treat; every
        /// other case gives false.
        /// </summary>
        private bool IsIgnoredObEventChanged(IPlusDownloadItem item, IPlusLoadContext loadContext)
        {
            if (item is Download.PlusLoadContextData.IPlusDownloadBlock)
            {
                var prefoundObject = loadContext.LoadContextData.OfflineModel.GetOfflineObject(item.Id);
                IBlockBase offlineBlock = IecplBusinessLogicFacade.GetBlockBL(prefoundObject);
                if (offlineBlock != null && offlineBlock.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB)
                {
                    IOBEventManager eventManager = offlineBlock.GetLanguageService<IOBEventManager>();
                    if (eventManager != null)
                    {
                        // The event collection is disposable and is released even when the loop
                        // returns early.
                        using (ICoreObjectCollection events = eventManager.GetEvents(prefoundObject))
                        {
                            foreach (ICoreObject events_item in events)
                            {
                                // Each event is mapped to its rid so it can be used as a key into
                                // the download items.
                                OnlineRid onlineRid = GlobalRidService.GetEventRid(events_item);
                                IPlusDownloadItem downloadItem;
                                if (loadContext.LoadContextData.DownloadItems.TryGetValue(onlineRid, out downloadItem))
                                {
                                    if (downloadItem.Action == PlusDownloadAction.Move || downloadItem.Action == PlusDownloadAction.EditAndLoad || downloadItem.Action == PlusDownloadAction.LoadOffline || downloadItem.Action == PlusDownloadAction.Treat)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves the offline object for the description's id; a null object makes the overload
        /// below return null.
        /// </summary>
        private VelvoTroEntityInfo GetEntityInfo(IObjectDescription entityDesc, IOfflineModel offlineModel)
        {
            var prefoundObject = offlineModel.GetOfflineObject(entityDesc.Id);

            return this.GetEntityInfo(prefoundObject);
        }

        /// <summary>
        /// Tries the known entity ids in order. For each id it builds a candidate entity and lets
        /// each factory for that id, highest weight first, create a provider. The first id that
        /// gets at least one provider wins, and rejected candidates are dropped. For example, with
        /// known ids X and Y, where no X factory handles the object but one Y factory does, the
        /// result has id Y and one provider.
        /// </summary>
        private VelvoTroEntityInfo GetEntityInfo(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            foreach (string entityId in this.KnownEntityIds)
            {
                var entity = new VelvoTroEntityInfo(new PlcPropertyContainer()) { EntityId = entityId };

                foreach (var factory in this.GetEntityProviderFactories(entityId))
                {
                    // Providers are added to the entity as they are created, so a later,
                    // lower-weight factory already sees the providers made by earlier ones on the
                    // entity it receives.
                    var provider = factory.Create(entity, coreObject);
                    if (provider != null)
                    {
                        entity.AddEntityProvider(provider);
                    }
                }
                if (entity.GetEntityProvider().Count() > 0)
                {
                    return entity;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the offline event named like the entity and returns entities for its linked
        /// handlers, including the event itself as the flag requests; the list is empty when there
        /// is no event or no handler, and handlers without an entity are skipped.
        /// </summary>
        private IEnumerable<VelvoTroEntityInfo> GetDependentEntities(IPlusLoadContext loadContext, IObjectDescription entityDesc)
        {
            List<VelvoTroEntityInfo> dependentEntities = new List<VelvoTroEntityInfo>();

            var eventObject = loadContext.LoadContextData.OfflineModel.GetOfflineEvent(entityDesc.Name);
            if (eventObject == null)
            {
                return dependentEntities;
            }

            using (var handlers = eventObject.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.IncludeSelf))
            {
                if ((handlers == null) || (handlers.Count <= 0))
                {
                    return dependentEntities;
                }

                foreach (ICoreObject handler in handlers)
                {
                    var entity = this.GetEntityInfo(handler);
                    if (entity != null)
                    {
                        dependentEntities.Add(entity);
                    }
                }
            }

            return dependentEntities;
        }

        /// <summary>
        /// Lazily filters the factories by entity id and sorts them by descending weight; the sort
        /// is stable, so equal weights keep discovery order.
        /// </summary>
        private IEnumerable<VelvoTroEntityProviderFactory> GetEntityProviderFactories(string entityId)
        {
            return this.EntityProviderFactories
                .Where(b => b.entityIds.Contains(entityId))
                .OrderByDescending(b => b.dependencyWeight)
                .Select(b => b.entityFactory);
        }

        /// <summary>
        /// Distinct keeps Dictionary.Add from throwing on a duplicate key; each value is a lazy
        /// query that runs when the deserializer enumerates it.
        /// </summary>
        private IDictionary<string, IEnumerable<VelvoTroEntityProviderFactory>> GetEntityProviderFactories()
        {
            var entityIdToProviderFactory = new Dictionary<string, IEnumerable<VelvoTroEntityProviderFactory>>();
            foreach (string entityId in this.EntityProviderFactories.SelectMany(f => f.entityIds).Distinct())
            {
                entityIdToProviderFactory.Add(entityId, this.GetEntityProviderFactories(entityId));
            }
            return (entityIdToProviderFactory);
        }

        /// <summary>
        /// Finds the metadata of every component that implements the provider factory interface and
        /// resolves each by its service id; metadata that does not resolve is skipped. Dependency
        /// weights are computed only after the whole list is filled.
        /// </summary>
        private void LoadEntityFactories()
        {
            var dlcFilter = new DlcLoadFilter { InterfaceIds = new string[] { typeof(VelvoTroEntityProviderFactory).FullName } };
            foreach (var metaInfo in base.WorkingContext.DlcManager.FindDlcMetaInfos(dlcFilter))
            {
                if (base.WorkingContext.DlcResolver.TryGet<VelvoTroEntityProviderFactory>(metaInfo.ServiceId, out var entityProviderFactory))
                {
                    // The entityIds and dependsOnServiceIds sequences are lazy queries over the
                    // keywords, so they are evaluated again each time they are enumerated.
                    this.EntityProviderFactories.Add(new PlcEntityFactoryDlc()
                    {
                        serviceId = metaInfo.ServiceId,
                        entityFactory = entityProviderFactory,
                        entityIds = metaInfo.KeywordsEnumerable.Where(b => b.StartsWith(EntityIdPrefix)).Select(b => b.Substring(EntityIdPrefix.Length)),
                        dependsOnServiceIds = metaInfo.KeywordsEnumerable.Where(b => b.StartsWith(DependsOnServiceIdPrefix)).Select(b => b.Substring(DependsOnServiceIdPrefix.Length))
                    });
                }
            }

            this.ApplyEntityProviderDependencies(this.EntityProviderFactories);
        }

        /// <summary>
        /// Single pass in list order: for each factory F, every factory G named in F's dependencies
        /// gets max(G, F) + 1, so a dependency outranks its dependent. For example, with A
        /// depending on B and B depending on C, processed as A, B, C, the weights become B = 1 and
        /// then C = max(0, 1) + 1 = 2, so C runs first, then B, then A. Because it is one pass, the
        /// resulting weights depend on discovery order.
        /// </summary>
        private void ApplyEntityProviderDependencies(IEnumerable<PlcEntityFactoryDlc> entityProviderFactories)
        {
            foreach (var plcEntityFactoryDlc in entityProviderFactories)
            {
                foreach (var dependentFactory in entityProviderFactories.Where(b => plcEntityFactoryDlc.dependsOnServiceIds.Contains(b.serviceId)))
                {
                    dependentFactory.dependencyWeight = Math.Max(dependentFactory.dependencyWeight, plcEntityFactoryDlc.dependencyWeight) + 1;
                }
            }
        }

        // If an offline SW unit was deleted and we download whole SW objects we can't try to find it in the online file system
        private bool IsDownloadWholeSWObjects(IPlusLoadContext loadContext)
        {
            // Null arguments return false at once, so the card reader and command object checks
            // are not reached in that case.
            NameObjectCollection commandArguments = loadContext.Command.Arguments;

            if (commandArguments == null)
            {
                return false;
            }

            string[] keys = commandArguments.AllKeys;
            if ((keys != null) && keys.Contains("AdditionalLoadInfo"))
            {
                string additionalCommandInfo = commandArguments["AdditionalLoadInfo"] as string;
                // Ordinal, case-sensitive comparison; only the exact value "COMPLETE" counts.
                var result = ((additionalCommandInfo != null) && additionalCommandInfo.Equals("COMPLETE"));
                if (result == true)
                {
                    return true;
                }
            }

            // Any card reader slot on the connection counts as a whole-object download.
            if (loadContext.LoadConnection.CardReaderSlot != null)
            {
                return true;
            }

            // Check command object ( one device, one station or others)
            IList commandObjects = loadContext.Command.CommandObjects;
            // No command objects means the command is not scoped to a device or controller, so the
            // result is false.
            if (commandObjects == null || commandObjects.Count == 0)
            {
                return false;
            }

            // True only when every command object is a core object of device or controller target
            // type; the first object that fails decides false.
            foreach (object item in commandObjects)
            {
                ICoreObject coreObject = item as ICoreObject;

                if (coreObject == null)
                {
                    return false;
                }

                if (!coreObject.IsTypeOf(DeviceData.FullName) && !coreObject.IsTypeOf(S7ControllerTargetData.FullName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each downloaded unit, the offline tag tables are taken and the online tables for
        /// that unit are removed. The default unit uses an empty prefix and other units use their
        /// name.
        /// </summary>
        private static void MergeTargetEntityTagTables(VelvoTroEntityInfo onlineEntity, VelvoTroEntityInfo offlineEntity, List<ISplSwUnit> unitsToDownload)
        {
            if ((onlineEntity == null) || (offlineEntity == null))
            {
                return;
            }

            VelvoTroEntityAllTagTables onlinePlcTagTables = GetEntityProvider<VelvoTroEntityAllTagTables>(onlineEntity);
            VelvoTroEntityAllTagTables offlinePlcTagTables = GetEntityProvider<VelvoTroEntityAllTagTables>(offlineEntity);

            if ((onlinePlcTagTables == null) || (offlinePlcTagTables == null))
            {
                return;
            }

            // Use clones to avoid changes in the offline entity
            List<VelvoTroTagTablesContainer> plcTagTablesContainer = new List<VelvoTroTagTablesContainer>();
            foreach (ISplSwUnit unit in unitsToDownload)
            {
                string unitPrefix = unit.IsDefaultUnit ? string.Empty : unit.Name;
                var tagTables = offlinePlcTagTables.GetUnitTagTablesEntity(unitPrefix);

                plcTagTablesContainer.Add(tagTables);
                onlinePlcTagTables.RemoveUnitTagTablesEntity(unitPrefix);
            }

            // Additions happen only after every removal, so a container added here cannot be
            // removed by a later unit in the same loop.
            foreach (var tagTablesContainer in plcTagTablesContainer)
            {
                onlinePlcTagTables.AddUnitTagTablesEntity(tagTablesContainer.Clone());
            }
        }

        /// <summary>
        /// Removes online tag tables using each online-only unit name directly as the prefix;
        /// nothing happens for a null or empty list or a missing provider.
        /// </summary>
        private static void RemoveOnlineOnlyUnitFromTargetEntityTagTables(VelvoTroEntityInfo onlineEntity, List<string> onlineOnlyUnits)
        {
            if ((onlineEntity == null) || (onlineOnlyUnits == null) || (onlineOnlyUnits.Count == 0))
            {
                return;
            }

            VelvoTroEntityAllTagTables onlinePlcTagTables = GetEntityProvider<VelvoTroEntityAllTagTables>(onlineEntity);

            if (onlinePlcTagTables == null)
            {
                return;
            }

            foreach (string unit in onlineOnlyUnits)
            {
                onlinePlcTagTables.RemoveUnitTagTablesEntity(unit);
            }
        }

        /// <summary>
        /// Each lazy property creates or fetches its default on first read and caches it in the
        /// backing field; reading is private to this class, while the internal setter allows a
        /// replacement.
        /// </summary>
        internal IIecplBusinessLogicFacade IecplBusinessLogicFacade { private get { return this.m_IecplBusinessLogicFacade ?? (this.m_IecplBusinessLogicFacade = IecplUtilitiesFacade.Instance); } set { this.m_IecplBusinessLogicFacade = value; } }
        internal IGlobalRidService GlobalRidService { private get { return this.m_GlobalRidService ?? (this.m_GlobalRidService = new RidServiceFactory().GetGlobalRidService()); } set { this.m_GlobalRidService = value; } }
        internal ICoreExtensionServiceFacade CoreExtensionServiceFacade { private get { return this.m_CoreExtensionServiceFacade ?? (this.m_CoreExtensionServiceFacade = CoreExtensionFacade.Instance); } set { this.m_CoreExtensionServiceFacade = value; } }
    }
}
