/*
 * Declares the contracts that a PLC program download works through. IPlusLoadContext brings
 * together the services, the revisor flags and the facades. It also holds an IPlusLoadContextData
 * with the per-download state, such as the download items, the offline and online models, the MDD
 * services and the OPC UA restart mode. IUnitLoadContext carries the software-unit view of the
 * same download and is reached through IPlusLoadContextData.UnitLoadContext.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Features;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// NotSupported is 0, so a default-initialized value of this type reads as NotSupported, not
    /// Unknown.
    /// </summary>
    internal enum OpcUaServerRestartModes
    {
        NotSupported = 0,
        RestartRequired = 1,
        NoRestartNecessary = 2,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        // The pending request transaction writes the checker's RestartRequired as RestartNecessary (flag 1).
        RestartNecessary = RestartRequired,
        /// <summary>
        /// No member has the value 3. Because RestartNecessary equals RestartRequired, a switch
        /// cannot list both as case labels.
        /// </summary>
        Unknown = 4,
    }

    internal interface ILoadContextRevisor
    {
        bool OmsServerVersionDenySynchronisation { get; }
        bool MddDenySynchronisation { get; }
        bool OnlinePlcDenySynchronisation { get; }
        bool MultiUserCommissioningModeDenySynchronisation { get; }
        bool UpgradeDownloadDenySynchronisation { get; }
        bool IsUpgradeDownload { get; }
        DownloadType UpgradeDownloadType { get; }
    }

    /// <summary>
    /// Adds the services a load step draws on to the revisor flags and the facades. RidService and
    /// PlcContentFactory are the only settable members, including the inherited ones.
    /// </summary>
    internal interface IPlusLoadContextServices : ILoadContextRevisor, IPlusLoadContextFacades
    {
        ILoadConditionService LoadConditionService { get; }
        IRidService RidService { get; set; }
        IFeatureSetProvider FeatureSetProvider { get; }
        IInternalFeatureSet InternalFeatureSet { get; }
        ILoadMessageService LoadMessageService { get; }
        VelvoTroDownloadInformation PlcDownloadInformation { get; }
        /// <summary>
        /// The full name binds this to the type in Siemens.Welrator.Lang.Online, whatever the using
        /// directives import.
        /// </summary>
        Siemens.Welrator.Lang.Online.IDownloadSetService DownloadSetService { get; }
        
        IDataAccessResult SetEndianess();

        IDomainServiceProcessState DomainServiceProcessState { get; }

        IMessageCell ParentMessageCell { get; }

        IWorkingContext WorkingContext { get; }

        bool CPUinRun { get; }

        PlcLanguages.SplTagService.ISplTagService TagService { get; }

        OmspErrorHandling OmsErrorHandling { get; }

        VelvoTroContentFactory PlcContentFactory { get; set; }

        IDownloadVersionsProvider DownloadVersionsProvider { get; }
    }

    /// <summary>
    /// Software-unit view of the load: which units and system objects take part, which conflicts
    /// were found and which tags or constants changed per unit.
    /// </summary>
    internal interface IUnitLoadContext
    {
        VelvoTroContentInfo OfflinePlcContentInfo { get; }
        VelvoTroContentInfo OnlinePlcContentInfo { get; }
        VelvoTroEntityInfo OnlinePlcEntity { get; }
        VelvoTroEntityInfo OfflinePlcEntity { get; }
        /// <summary>
        /// As the API DlcLoadProvider.LoadFromStation works everytime a complete PLC it needs more information
        /// about the kind of load. IUnitLoadContext puts the Load API in the right state.
        /// </summary>
        ISplSwUnitPlcEntityAccess UnitPlcEntityAccess { get; }
        bool IsSupportUnit { get; }
        UnitDownloadMode DownloadMode { get; }
        bool IsUnitDownload { get; }
        bool IsDownloadWholeSW { get; }
        bool IsDownloadWholeUnits { get; }
        /// <summary>
        /// The lists hold unit objects and may contain the same unit twice. The matching HashSet
        /// members hold each unit name only once.
        /// </summary>
        List<ISplSwUnit> UnitsToDownload { get; }
        HashSet<string> UnitNamesToDownload { get; }
        List<ISplSwUnit> UnitsToCompile { get; }
        HashSet<string> UnitNamesToCompile { get; }
        HashSet<string> InterfaceChangedUnits { get; }
        List<string> OnlineOnlyUnits { get; }
        HashSet<string> UsedSystemBlocks { get; }
        HashSet<string> DeletedSystemBlocks { get; }
        HashSet<string> ConflictSystemBlocks { get; }
        HashSet<string> UnitsToBeDownloadedToResolveSystemBlockConflicts { get; }
        HashSet<string> ConflictSystemNamedValueTypes { get; }
        HashSet<string> UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts { get; }
        /// <summary>
        /// Tuple entries compare by both parts, so the same OnlineID filtered under two block
        /// classes counts as two entries.
        /// </summary>
        HashSet<(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass Class, OnlineID Id)> FilteredOutBlocks { get; }
        bool FoundConflictingSystemConstants { get; }
        /// <summary>
        /// Tag changes are queried by unit name and address range, constant changes by unit name
        /// only, and other objects by their core object.
        /// </summary>
        bool IsTagChangedInUnit(string unitName, SimaticAddressRange area);
        bool IsConstantChangedInUnit(string unitName);
        bool IsObjectChangedInUnit(ICoreObject objectToDownload);
        /// <summary>
        /// This and GetUnitsToDownloadFunc are the only settable members here, so this dictionary
        /// can be replaced as a whole.
        /// </summary>
        Dictionary<IIECPLObject, int> BlocksWithDuplicateNumber { get; set; }
        /// <summary>
        /// Each int key has its own set of names, so the same tag name can appear under several
        /// keys.
        /// </summary>
        Dictionary<int, HashSet<string>> OnlineTagsToBeDeleted { get; }
        Dictionary<int, HashSet<string>> OfflineTagsToBeAdded { get; }
        /// <summary>
        /// Receives the whole IPlusLoadContext, whose LoadContextData.UnitLoadContext is typed as
        /// this interface.
        /// </summary>
        void Initialize(IPlusLoadContext loadContext);
        HashSet<string> PLCRelations { get; }
        /// <summary>
        /// Set-only, so the value handed in cannot be read back through this interface.
        /// </summary>
        UnitsToDownloadDetection GetUnitsToDownloadFunc { set; }
        IList<ISplSwUnit> SelectedUnits { get; }
        IReadOnlyDictionary<string, IList<string>> PlcObjectReferencingUnitsMap { get; }
        string DownloadCategoryString { get; }
        /// <summary>
        /// Works from an IModelDiff, the same type that
        /// IPlusCheckBeforeUnitDownload.CheckConditions receives.
        /// </summary>
        void InitializeUnitsToDownload(Model.IModelDiff diff);
        bool PlcContentNeedsDownload { get; }
    }

    /// <summary>
    /// ILoadContextRevisor and IPlusLoadContextFacades also come in through
    /// IPlusLoadContextServices, so an implementer provides each of their members once. The context
    /// itself is IDisposable.
    /// </summary>
    internal interface IPlusLoadContext : IPlusLoadContextServices, ILoadContextRevisor, IPlusLoadContextFacades, System.IDisposable
    {
        IDlc LoadProvider { get; }
        ICommand Command { get; }
        IMessagePathFactory MessagePathFactory { get; }
        ILoadMessageHeadline LoadMessageHeadline { get; }
        ILoadConnectionDecorator LoadConnection { get; }
        ILoadData LoadData { get; }
        ILoadCommonData LoadCommonData { get; }
        /// <summary>
        /// Settable, so the per-download data can be swapped on the context; that data object is
        /// IDisposable in its own right.
        /// </summary>
        IPlusLoadContextData LoadContextData { get; set; }
    }

    internal interface IPlusLoadContextData : System.IDisposable, IPlusDownloadDescription
    {
        /// <summary>
        /// Holds one item per OnlineID: the indexer replaces an existing entry, while Add throws on
        /// a duplicate key.
        /// </summary>
        Dictionary<OnlineID, IPlusDownloadItem> DownloadItems { get; set; }
        List<SimaticAddressRange> DifferentTagAreas { get; set; }
        List<Model.IBlockDescription> DifferentConstants { get; set; }
        
        bool DownloadWithTagsAndConstants { get; set; }
        int MddServiceCookie { get; set; }
        IMDDServiceFactoryInternal MddServiceFactory { get; set; }
        /// <summary>
        /// MddService, its factory and its cookie are settable, while MddServiceDownload and
        /// MddServiceEdit are get-only.
        /// </summary>
        IMDDService MddService { get; set; }
        IMDDPlusServiceDownload MddServiceDownload { get; }
        IMDDPlusServiceEdit MddServiceEdit { get; }

        IConfiguredTypesComparer ConfiguredTypesComparer { get; set; }
        OmspTypeInfos TypeInfoBuilder { get; set; }
        List<uint> ConfiguredTypesDeleteList { get; set; }
        List<uint> ConfiguredTypesDownloadList { get; set; }

        Model.IOfflineModel OfflineModel { get; set; }
        Model.IOnlineModel OnlineModel { get; set; }

        ITargetCultureDownloadProvider CultureDownloadProvider { get; set; }

        Strategies.CreateOnlineModelStrategy CreateOnlineModelStrategy { get; set; }

        System.DateTime DownloadTimestamp { get; set; }

        bool IsSwUp2Date { get; }
        IUnitLoadContext UnitLoadContext { get; set; }

        OpcUaServerRestartModes OpcUaServerRestartMode { get; set; }

        /// <summary>
        /// This flag is true, if one or many offline StructureChanged flags where not set to true
        /// because an Undo full download was executed previously.
        /// </summary>
        bool OfflineDataWasNotAdaptedBecauseOfUndoBehaviour { get; set; }

        /// <summary>
        /// Stores the Rid of the ServerSession at the beginning of the download process
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Rid InitialServerSessionRid { get; set; }

        Load.DOL.Online.Plus.Download.IDataBlockValueHandlingSettings DataBlockValueHandlingSettings { get; }
    }

    /// <summary>
    /// Both IPlusLoadContextServices and IPlusLoadContext inherit these facades, and each facade is
    /// read-only.
    /// </summary>
    internal interface IPlusLoadContextFacades
    {
        Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionFacade CoreExtensionFacade
        {
            get;
        }

        IIecplFacade IecplFacade
        {
            get;
        }
    }
}
