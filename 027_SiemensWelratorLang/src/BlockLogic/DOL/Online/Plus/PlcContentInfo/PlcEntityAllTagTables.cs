/*
 * Keeps a PLC's tag tables grouped by unit and also indexed by table name in one flat dictionary.
 * The per-unit containers live in the XML provider, so every change copies its read-only
 * dictionary, edits the copy and assigns it back. Data arrives either from XML, where the provider
 * parses it and the containers are then indexed, or from an online or card-reader target, where
 * tables are read through the tag service for the base unit and each software unit, together with
 * the retain memory sizes. Writing to an online target hands an entity to the online tag table
 * cache and collects deferred actions for the caller to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DomainAddressRange = Siemens.Automation.DomainServices.SimaticAddressRange;
using SimaticAddressRange = Siemens.Automation.DomainServices.SimaticAddressRange;
using TagTablesContainers = System.Collections.Generic.IReadOnlyDictionary<string,
    Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.VelvoTroTagTablesContainer>;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo {
/// <summary>
/// Acts both as an XML provider, by delegating to the wrapped provider, and as a core-object
/// provider, by reading from and writing to the target directly.
/// </summary>
internal class PlcEntityAllTagTables : VelvoTroEntityAllTagTables {
    public const int AreaUserConstant = 100;

    private readonly VelvoTroEntityProvider<XElement> m_TagTablesXmlProvider;
    /// <summary>
    /// Filled lazily by GetTagTableCache; a null result is not stored, so later calls try again.
    /// </summary>
    private          OnlinePlusTargetTagTableCache m_TagTablesCache;

    /// <summary>
    /// Flat index over the tables of every unit, keyed only by table name, so a name must be unique
    /// across all units: Dictionary.Add throws on a second table with the same name.
    /// </summary>
    private readonly Dictionary<String, VelvoTroTagTable> m_AllTagTables = new Dictionary<string, VelvoTroTagTable>();

    private readonly ICoreExtensionServiceFacade m_CoreExtensionFacade;
    /// <summary>
    /// Set only by the four-argument constructor; when present, XML writes are refused for targets
    /// without online tag table support.
    /// </summary>
    private readonly ICoreObject m_OfflineTarget;

    public PlcEntityAllTagTables(
        VelvoTroEntityProvider<XElement> provider,
        ICoreExtensionServiceFacade coreExtensionFacade) {
        m_CoreExtensionFacade = coreExtensionFacade;
        m_TagTablesXmlProvider = provider;
    }

    public PlcEntityAllTagTables(
        VelvoTroEntityProvider<XElement> provider,
        VelvoTroEntityInfo plcEntity, 
        ICoreExtensionServiceFacade coreExtensionFacade) : this(provider, coreExtensionFacade) {}

    public PlcEntityAllTagTables(
        VelvoTroEntityProvider<XElement> provider,
        VelvoTroEntityInfo plcEntity, ICoreObject offlineTarget,
        ICoreExtensionServiceFacade coreExtensionFacade) : this(provider, plcEntity, coreExtensionFacade) {

        m_OfflineTarget = offlineTarget;
        // Registers this entity with the target's cache straight away; for targets that are
        // neither online objects nor card reader slots, or when the service cannot be loaded,
        // nothing is registered.
        var tagTableCache = GetTagTableCache(offlineTarget);
        if (tagTableCache != null) {
            tagTableCache.SetEntity(this);
        }
    }

    /// <summary>
    /// Only the first successful lookup uses the target; after that the stored cache is returned
    /// whatever target is passed.
    /// </summary>
    public OnlinePlusTargetTagTableCache GetTagTableCache(ICoreObject target) {

        if (m_TagTablesCache == null) {
            if (!IsValidUploadOnlineDestination(target)) {
                return null;
            }

            var iec = target.GetWorkingContext();
            var dlc = iec.DlcManager.Load("PlcLanguages.BlockLogic.OnlineTagTableService");
            var service = dlc as IOnlineTagTableService;
            if (service == null) {
                return null;
            }

            m_TagTablesCache = service.GetTagTableCache(target);
        }

        return m_TagTablesCache;
    }

    public string ProviderId { get; } = "TagTables";

    /// <summary>
    /// The as cast yields null when the provider's Values collection does not implement
    /// IReadOnlyCollection.
    /// </summary>
    public IReadOnlyCollection<VelvoTroTagTablesContainer> UnitTagTablesEntities => (TagTablesContainers.Values as IReadOnlyCollection<VelvoTroTagTablesContainer>);

    /// <summary>
    /// Reads and writes go through the provider, which must implement VelvoTroTargetTagTables or the
    /// cast throws.
    /// </summary>
    private TagTablesContainers TagTablesContainers {
        get => ((VelvoTroTargetTagTables)m_TagTablesXmlProvider).TagTablesContainers;
        set => ((VelvoTroTargetTagTables)m_TagTablesXmlProvider).TagTablesContainers = value;
    }

    public IReadOnlyCollection<VelvoTroTagTable> AllTagTables => m_AllTagTables.Values;

    /// <summary>
    /// Builds a fresh XML provider from the factory, wraps it, then fills it from the target; the
    /// cast selects the ICoreObject overload of ReadDestinationData.
    /// </summary>
    public static VelvoTroEntityProvider CreateInstance(
        VelvoTroEntityInfo plcEntity, ICoreObject target,
        ICoreExtensionServiceFacade coreExtensionFacade) {

        if (target == null) {
            throw new ArgumentNullException(nameof(target));
        }


        VelvoTroEntityProvider<XElement> provider =
            PlcTagTablesProviderFactory.Instance.Create<XElement>(null, null) as VelvoTroEntityProvider<XElement>;

        VelvoTroEntityAllTagTables entity = new PlcEntityAllTagTables(provider, plcEntity, target, coreExtensionFacade);
        ((VelvoTroEntityProvider<ICoreObject>)entity).ReadDestinationData(plcEntity, target);
        return entity;
    }

    /// <summary>
    /// Get-or-create by unit name; a newly created container is not added to the flat index here,
    /// and its tables are indexed later by AddTagTables.
    /// </summary>
    public VelvoTroTagTablesContainer GetUnitTagTablesEntity(string unitName) {
        VelvoTroTagTablesContainer container;

        if (TagTablesContainers.TryGetValue(unitName, out container)) {
            return container;
        }

        container = PlcTagTablesContainerFactory.Instance.Create(unitName);
        // The assignment replaces the provider's dictionary, so callers still holding the old
        // dictionary keep seeing the old contents.
        var tagTableContainer = TagTablesContainers.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        tagTableContainer.Add(unitName, container);
        TagTablesContainers = tagTableContainer;

        return container;
    }

    /// <summary>
    /// Unindexes the unit's tables before dropping its container; an unknown unit name does
    /// nothing.
    /// </summary>
    public void RemoveUnitTagTablesEntity(string unitName) {
        if (TagTablesContainers.ContainsKey(unitName)) {
            RemoveUnitTagTablesFromList(TagTablesContainers[unitName]);
            var tagTableContainer = TagTablesContainers.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            tagTableContainer.Remove(unitName);
            TagTablesContainers = tagTableContainer;
        }
    }

    public void AddUnitTagTablesEntity(VelvoTroTagTablesContainer unitTagTables) {
        string unitName = unitTagTables.UnitName;
        // Removing the existing container first also unindexes its tables, so re-adding the same
        // unit does not make AddTagTableToList throw on duplicate names.
        if (TagTablesContainers.ContainsKey(unitName)) {
            RemoveUnitTagTablesEntity(unitName);
        }

        AddUnitTagTablesToList(unitTagTables);
        var tagTableContainer = TagTablesContainers.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        tagTableContainer.Add(unitName, unitTagTables);
        TagTablesContainers = tagTableContainer;
    }

    /// <summary>
    /// Each table's Tags maps to inner dictionaries of tags; every inner dictionary is merged into
    /// one flat dictionary, and tables whose Tags is null are skipped.
    /// </summary>
    public VelvoTroEntityTagCache GetTagSnapshot() {

        var tagDictionary = new Dictionary<string, VelvoTroTag>();

        foreach (var pair in m_AllTagTables) {
            var table = pair.Value;

            if (table.Tags == null) {
                continue;
            }

            foreach (var keyValue in table.Tags) {
                IDictionary<string, VelvoTroTag> tagPartDictionary = keyValue.Value;
                tagDictionary.AddRange(tagPartDictionary);
            }
        }

        return new PlcEntityTagCache(tagDictionary);
    }

    public VelvoTroTagTable FindTagTable(string name) {
        VelvoTroTagTable ret;
        // ret stays null when no table has that name.
        m_AllTagTables.TryGetValue(name, out ret);

        return ret;
    }

    public bool WriteDestinationData(
        VelvoTroEntityInfo plcEntity,
        XElement destinationData) {

        if (plcEntity == null) {
            throw new ArgumentNullException(nameof(plcEntity));
        }
        if (destinationData == null) {
            throw new ArgumentNullException(nameof(destinationData));
        }
        // A false result means the element is not this provider's TagTables element; it is not an
        // error.
        if (destinationData.Name.ToString() != ProviderId) {
            return false;
        }
        // With an offline target set, the write is refused when the target's feature set lacks
        // online tag table support.
        if (m_OfflineTarget != null &&
            !((VELVOTROInfo)m_OfflineTarget.GetTargetInfo()).GetFeatureSet<IExternalFeatureSet>().IsOnlineTagTableSupported) {
            return false;
        }

        m_TagTablesXmlProvider.WriteDestinationData(plcEntity, destinationData);
        return true;
    }

    /// <summary>
    /// Parses through the provider, then indexes every container's tables; running it twice on one
    /// instance would re-add the same names and throw.
    /// </summary>
    public bool ReadDestinationData(
        VelvoTroEntityInfo plcEntity,
        XElement destinationData) {

        if (plcEntity == null) {
            throw new ArgumentNullException(nameof(plcEntity));
        }
        if (destinationData == null) {
            throw new ArgumentNullException(nameof(destinationData));
        }

        if (destinationData.Name.ToString() != ProviderId) {
            return false;
        }

        m_TagTablesXmlProvider.ReadDestinationData(plcEntity, destinationData);
        foreach (VelvoTroTagTablesContainer container in ((VelvoTroTargetTagTables)m_TagTablesXmlProvider).TagTablesContainers?.Values) {
            AddUnitTagTablesToList(container);
        }

        return true;
    }

    /// <summary>
    /// Requires an online object or card reader slot. The entity handed to the cache is the one
    /// PlcContentFactory returns for plcEntity, which need not be this instance.
    /// </summary>
    public bool WriteDestinationData(
        VelvoTroEntityInfo plcEntity,
        ICoreObject destinationData,
        IList<IDeferredAction> deferredActions) {

        if (!IsValidUploadOnlineDestination(destinationData)) {
            return false;
        }

        var lazyPlcEntityWithTagTables = PlcContentFactory.GetEntityProvider<VelvoTroEntityAllTagTables>(plcEntity);
        if (lazyPlcEntityWithTagTables == null) {
            return false;
        }

        // IsValidUploadOnlineDestination above passing does not rule out a null return here when
        // the service cannot be loaded; then no entity is set.
        GetTagTableCache(destinationData)?.SetEntity(lazyPlcEntityWithTagTables);
        // deferredActions must be non-null; the actions are only collected here and the caller has
        // to execute them.
        deferredActions.AddRange(UpdateOnlineTagTableCache(destinationData));

        return true;
    }

    public bool WriteDestinationData(
        VelvoTroEntityInfo plcEntity, ICoreObject destinationData) {

        // Runs the collected actions right after the write, in list order; on an early false
        // return the list is empty.
        IList<IDeferredAction> deferredActions = new List<IDeferredAction>();
        bool updateResult = WriteDestinationData(plcEntity, destinationData, deferredActions);
        foreach (IDeferredAction deferredAction in deferredActions) {
            deferredAction.Execute();
        }

        return updateResult;
    }

    /// <summary>
    /// Reads the base unit from the destination itself and each unit returned by GetUnits(true)
    /// from its own core object, one container per unit, then stores the retain sizes on the
    /// provider.
    /// </summary>
    public bool ReadDestinationData(
        VelvoTroEntityInfo plcEntity, ICoreObject destinationData) {

        if (plcEntity == null) {
            throw new ArgumentNullException(nameof(plcEntity));
        }
        if (destinationData == null) {
            throw new ArgumentNullException(nameof(destinationData));
        }

        // The empty string is the key of the base unit's container.
        AddTagTables(destinationData, GetUnitTagTablesEntity(""));

        var bta2Service = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(destinationData);
        if (bta2Service != null) {
            foreach (var bta2 in bta2Service.GetUnits(true)) {
                AddTagTables(bta2.CoreObject, GetUnitTagTablesEntity(bta2.Name));
            }
        }

        ((VelvoTroTargetTagTables)m_TagTablesXmlProvider).RetainMemorySettings = ReadRetainSettings(destinationData);

        return true;
    }

    public void AddUnitTagTablesToList(VelvoTroTagTablesContainer unitTagTables) {
        foreach (VelvoTroTagTable tagTable in unitTagTables.TagTables.Values) {
            AddTagTableToList(tagTable);
        }
    }

    public void AddTagTableToList(VelvoTroTagTable tagTable) {
        m_AllTagTables.Add(tagTable.Name, tagTable);
    }

    public void RemoveUnitTagTablesFromList(VelvoTroTagTablesContainer unitTagTables) {
        foreach (VelvoTroTagTable tagTable in unitTagTables.TagTables.Values) {
            RemoveTagTableFromList(tagTable);
        }
    }

    public void RemoveTagTableFromList(VelvoTroTagTable tagTable) {
        m_AllTagTables.Remove(tagTable.Name);
    }

    /// <summary>
    /// A target qualifies when it is an online object or its type is CardReaderSlotData.
    /// </summary>
    public bool IsValidUploadOnlineDestination(ICoreObject target) {
        return IEPCLExtensions.IsOnlineObject(target) ||
               target.IsTypeOf(CardReaderSlotData.FullName);
    }

    private Dictionary<SimaticAddressRange, int> ReadRetainSettings(ICoreObject target) {
        var tagService = (ISplTagService)target.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
        var retainSettings = new Dictionary<SimaticAddressRange, int> {
            { SimaticAddressRange.M, tagService.GetRetainMemorySize(target, DomainAddressRange.M) },
            { SimaticAddressRange.I, tagService.GetRetainMemorySize(target, DomainAddressRange.I) },
            { SimaticAddressRange.Q, tagService.GetRetainMemorySize(target, DomainAddressRange.Q) }
        };

        return retainSettings;
    }

    /// <summary>
    /// Refreshes the cache's base unit data first, then wraps each tag table core object from the
    /// tag service and merges it into the container.
    /// </summary>
    private void AddTagTables(ICoreObject baseUnitData, VelvoTroTagTablesContainer tagTablesContainer) {
        var onlinePlusCache = GetTagTableCache(baseUnitData);
        if (onlinePlusCache != null) {
            onlinePlusCache.UpdateBaseUnitData(baseUnitData);
        }

        var tagService = (ISplTagService)baseUnitData.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");

        // Copies the existing tables so they are kept; a new table whose name already exists makes
        // Add throw.
        var oldTables = tagTablesContainer.TagTables.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        foreach (ICoreObject coreObject in tagService.GetTagTables(baseUnitData)) {
            var tagTable = PlcTagTableFactory.Instance.Create(tagTablesContainer, coreObject,
                this.m_CoreExtensionFacade);
            oldTables.Add(tagTable.Name, tagTable);
        }

        tagTablesContainer.TagTables = oldTables;
        // Indexes every table of the container, old ones included, so the container's tables must
        // not already be in the flat index.
        AddUnitTagTablesToList(tagTablesContainer);
    }

    private IList<IDeferredAction> UpdateOnlineTagTableCache(ICoreObject baseUnitData) {
        // The cache is looked up by the base unit's target; with no cache an empty action list is
        // returned.
        var onlinePlusCache = GetTagTableCache(baseUnitData.GetTarget());

        return onlinePlusCache?.ApplyForOnlineTagTablesUpdate(baseUnitData) ??
               new List<IDeferredAction>();
    }
}
}
