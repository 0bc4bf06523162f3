namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.ProgUnit;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
    using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
    using Siemens.Welrator.Lang.Model.Documents;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using SwUnitReferenceTargetType = Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.IdentMgmt;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Implementation of the <see cref="IUnitLoadContext"/>
    /// </summary>
    internal class UnitLoadContext :
        IUnitLoadContext
    {
        #region Fields
        private UnitDownloadMode m_DownloadMode;
        private IPlusLoadContext m_LoadContext;
        private bool m_OnlineOfflineAnalysed;
        private bool m_OnlineOfflineSystemNamedValueTypeAnalysed;
        private List<ISplSwUnit> m_UnitsToCompile;
        private HashSet<string> m_UnitNamesToCompile;
        private List<ISplSwUnit> m_UnitsToDownload;
        private HashSet<string> m_UnitNamesToDownload;
        private HashSet<string> m_InterfaceChanged;
        private VelvoTroContentInfo m_OnlineContentInfo;
        private VelvoTroEntityInfo m_OnlinePlcEntity;
        private VelvoTroContentInfo m_OfflineContentInfo;
        private VelvoTroEntityInfo m_OfflinePlcEntity;
        private HashSet<string> m_OnlineOfflineSameUnit;
        private HashSet<string> m_OnlineOfflineChangedUnit;
        private HashSet<string> m_OnlineOfflineConflictUnit;
        private HashSet<string> m_OfflineOnlyUnit;
        private HashSet<string> m_OnlineOnlyUnit;
        private HashSet<string> m_ConflictSystemBlocks;
        private HashSet<string> m_UsedSystemBlocks;
        private HashSet<string> m_DeletedSystemBlocks;
        private HashSet<string> m_UnitsToBeDownloadedToResolveSystemBlockConflicts;
        private HashSet<string> m_ConflictSystemNamedValueTypes;
        private HashSet<string> m_UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts;
        private bool m_FoundConflictingSystemConstants;
        private readonly ISplSwUnitPlcEntityAccess m_UnitEntityAccess;
        private readonly ISplSwUnitManager m_OfflineUnitManager;
        private Dictionary<int, HashSet<string>> m_DeletedTags;
        private Dictionary<int, HashSet<string>> m_AddedTags;
        private HashSet<string> m_PLCRelations;
        private IReadOnlyDictionary<string, IList<string>> m_plcObjectReferencingUnitsMap;
        private List<ISplSwUnit> m_SelectedUnits;
        private UnitsToDownloadDetection m_GetUnitsToDownloadFunc;
        private bool m_PlcContentNeedsDownload;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loadContext">The <see cref="IPlusLoadContext"/>, may be null</param>   
        public UnitLoadContext(IPlusLoadContext loadContext)
        {
            // Standard is unit unrelated download
            m_DownloadMode = UnitDownloadMode.Unsupported;
            // A null context leaves the mode Unsupported and all services null, so every unit
            // query returns its whole-software default.
            if (loadContext == null)
                return;

            m_LoadContext = loadContext;

            var offlineCoreObject = loadContext.LoadConnection.OfflineTarget;
            if (offlineCoreObject != null)
            {
                m_OfflineUnitManager = loadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(offlineCoreObject);
                m_UnitEntityAccess = loadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitPlcEntityAccess>(offlineCoreObject);
            }

            // Without both unit services Initialize is skipped, so the mode stays Unsupported.
            if (m_OfflineUnitManager == null || m_UnitEntityAccess == null)
                return;

            Initialize(loadContext);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets <see cref="VelvoTroContentInfo"/> for the target in offline
        /// </summary>       
        public VelvoTroContentInfo OfflinePlcContentInfo
        {
            get
            {
                if (m_OfflineContentInfo == null)
                {
                    // A missing factory returns null without caching, so the next access tries
                    // again.
                    var plcContentFactory = this.LoadContext.PlcContentFactory;
                    if (plcContentFactory == null) return null;
                    m_OfflineContentInfo = plcContentFactory.CreatePlcContent(this.LoadContext.LoadContextData.OfflineModel);
                }
                return m_OfflineContentInfo;
            }
        }

        /// <summary>
        /// Gets <see cref="VelvoTroContentInfo"/> for the target in online
        /// </summary>
        public VelvoTroContentInfo OnlinePlcContentInfo
        {
            get
            {
                if (m_OnlineContentInfo == null)
                {
                    var plcContentFactory = this.LoadContext.PlcContentFactory;
                    if (plcContentFactory == null) return null;
                    m_OnlineContentInfo = plcContentFactory.CreatePlcContent(this.LoadContext.LoadContextData.OnlineModel);
                }
                return m_OnlineContentInfo;
            }
        }

        /// <summary>
        /// Gets the <see cref="VelvoTroEntityInfo"/> of the target in online
        /// </summary>
        public VelvoTroEntityInfo OnlinePlcEntity
        {
            get
            {
                // Also returns null while the content info is unavailable, and retries on later
                // access.
                if (m_OnlinePlcEntity == null && OnlinePlcContentInfo != null)
                    m_OnlinePlcEntity = OnlinePlcContentInfo.GetEntity(EntityInstanceRid.TargetId);

                return m_OnlinePlcEntity;
            }
        }

        /// <summary>
        /// Gets the <see cref="VelvoTroEntityInfo"/> of the target in offline
        /// </summary>
        public VelvoTroEntityInfo OfflinePlcEntity
        {
            get
            {
                if (m_OfflinePlcEntity == null && OfflinePlcContentInfo != null)
                    m_OfflinePlcEntity = OfflinePlcContentInfo.GetEntity(EntityInstanceRid.TargetId);

                return m_OfflinePlcEntity;
            }
        }

        /// <summary>
        /// Gets the <see cref="ISplSwUnitPlcEntityAccess"/>
        /// </summary>
        public ISplSwUnitPlcEntityAccess UnitPlcEntityAccess
        {
            get
            {
                return m_UnitEntityAccess;
            }
        }

        /// <summary>
        /// Retrieves whether unit download is supported by the <see cref="Siemens.Simatic.Lang.BlockLogic.DOL.Online.Plus"/> library
        /// </summary>
        public bool IsSupportUnit
        {
            get
            {
                // A new decoder is created on each access and reads the current DownloadMode, so
                // the result follows later Initialize calls.
                return new DownloadModeDecoder(this).IsSupportUnit;
            }
        }

        /// <summary>
        /// Gets the <see cref="UnitDownloadMode"/> value that is calculated on the downloading commandtarget objects
        /// </summary>
        public UnitDownloadMode DownloadMode
        {
            get
            {
                return m_DownloadMode;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="UnitDownloadMode"/> is <see cref="UnitDownloadMode.UnitDependency"/>, <see cref="UnitDownloadMode.UnitAll"/> or <see cref="UnitDownloadMode.UnitSelective"/>.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if unit download; otherwise, <c>false</c>.
        /// </value>
        public bool IsUnitDownload
        {
            get
            {
                return new DownloadModeDecoder(this).IsUnitDownload;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="UnitDownloadMode"/> is <see cref="UnitDownloadMode.SoftwareAllOverwrite"/> or <see cref="UnitDownloadMode.SoftwareAllDelta"/>
        /// </summary>     
        public bool IsDownloadWholeSW
        {
            get
            {
                return new DownloadModeDecoder(this).IsDownloadWholeSW;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="UnitDownloadMode"/> is <see cref="UnitDownloadMode.UnitAll"/>.
        /// </summary>     
        public bool IsDownloadWholeUnits
        {
            get
            {
                return new DownloadModeDecoder(this).IsDownloadWholeUnits;
            }
        }

        /// <summary>
        /// Gets all <see cref="ISplSwUnit"/>s that the need to be downloadeded
        /// </summary>
        public List<ISplSwUnit> UnitsToDownload
        {
            get
            {
                AnalyseCompile();
                return m_UnitsToDownload;
            }
        }

        /// <summary>
        /// List of unit names that need to be downloaded
        /// </summary>
        public HashSet<string> UnitNamesToDownload
        {
            get
            {
                AnalyseCompile();
                return m_UnitNamesToDownload;
            }
        }

        /// <summary>
        /// Gets all <see cref="ISplSwUnit"/>s that the need to be compiled
        /// </summary>
        public List<ISplSwUnit> UnitsToCompile
        {
            get
            {
                AnalyseCompile();
                return m_UnitsToCompile;
            }
        }

        /// <summary>
        /// List of unit names that need to be compiled
        /// </summary>
        public HashSet<string> UnitNamesToCompile
        {
            get
            {
                AnalyseCompile();
                return m_UnitNamesToCompile;
            }
        }

        /// <summary>
        /// Determines whether the interface is changed.
        /// </summary>
        /// <remarks>
        /// Including interface change indicated in the TIA library.
        /// </remarks>
        public HashSet<string> InterfaceChangedUnits
        {
            get
            {
                AnalyseOnlineOffline();
                return m_InterfaceChanged;
            }
        }

        /// <summary>
        /// Retrieves all units only existing in the online target
        /// </summary>
        public List<string> OnlineOnlyUnits
        {
            get
            {
                AnalyseOnlineOffline();
                return m_OnlineOnlyUnit.ToList();
            }
        }

        /// <summary>
        /// Retrieves all <see cref="SystemBlocksLibValueBag.SystemBlockKeys"/> which could be found in the online target, but not
        /// in the offline target.
        /// </summary>
        public HashSet<string> UsedSystemBlocks
        {
            get
            {
                AnalyseOnlineOffline();
                return m_UsedSystemBlocks;
            }
        }

        /// <summary>
        /// Reveals which used <see cref="SystemBlocksLibValueBag.SystemBlockKeys"/> have changed between online and offline and the unit is not downloaded together
        /// with the system block
        /// </summary>
        /// <remarks>
        /// These elements should lead to an error message, because we have to compile against the system block in the online target. To avoid this we can download
        /// them to the online target.
        /// </remarks>
        public HashSet<string> DeletedSystemBlocks
        {
            get
            {
                AnalyseOnlineOffline();
                return m_DeletedSystemBlocks;
            }
        }

        /// <summary>
        /// Retrieves the collection of item identifier of system blocks having the same symbol but not a totally match
        /// </summary>
        public HashSet<string> ConflictSystemBlocks
        {
            get
            {
                AnalyseOnlineOffline();
                return m_ConflictSystemBlocks;
            }
        }

        /// <summary>
        /// Reveals which software units should be downloaded to the plc in order to solve a <see cref="OnlinePlusAnalyseCode.S7CpuHasConflictingOrInconsistentSysBlocks"/>
        /// due to <see cref="ConflictSystemBlocks"/>.
        /// </summary>
        public HashSet<string> UnitsToBeDownloadedToResolveSystemBlockConflicts
        {
            get
            {
                AnalyseOnlineOffline();
                return m_UnitsToBeDownloadedToResolveSystemBlockConflicts;
            }
        }

        /// <summary>
        /// Returns a collection of all the conflict system named value types
        /// </summary>
        public HashSet<string> ConflictSystemNamedValueTypes
        {
            get
            {
                AnalyseOnlineOfflineSystemNamedValueTypes();
                return m_ConflictSystemNamedValueTypes;
            }
        }

        /// <summary>
        /// Retrieves a list of unit object which should be downloaded to resolve a <see cref="OnlinePlusAnalyseCode.S7CpuHasConflictingOrInconsistentSysBlocks"/> due to <see cref="ConflictSystemNamedValueTypes"/>
        /// </summary>
        public HashSet<string> UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts
        {
            get
            {
                AnalyseOnlineOfflineSystemNamedValueTypes();
                return m_UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts;
            }
        }

        /// <summary>
        /// Return true if system block entity or system constants entity are changed between online and offline
        /// </summary>
        public bool PlcContentNeedsDownload
        {
            get
            {
                AnalyseOnlineOfflineSystemNamedValueTypes();
                return m_PlcContentNeedsDownload;
            }
        }

        /// <summary>
        /// Analyzes the difference between offline and online regarding the software units
        /// <para/>
        /// There calls out the UnitEntityAccess
        /// </summary>
        private void AnalyseOnlineOfflineSystemNamedValueTypes()
        {
            // Cached like AnalyseOnlineOffline; when unsupported the out fields stay null, and
            // PlcContentNeedsDownload then reads false.
            if (!this.IsSupportUnit || m_OnlineOfflineSystemNamedValueTypeAnalysed)
                return;

            // Passes m_UnitNamesToDownload directly, without calling DetermineUnitsToDownload, so
            // it is null if InitializeUnitsToDownload has not run yet.
            this.UnitPlcEntityAccess.AnalyseOnlineOfflineSystemNamedValueTypeEntity(
                this.OfflinePlcEntity,
                this.OnlinePlcEntity,
                m_UnitNamesToDownload,
                out m_ConflictSystemNamedValueTypes,
                out m_UnitsToBeDownloadedToResolveSystemNamedValueTypeConflicts,
                out m_PlcContentNeedsDownload);

            m_OnlineOfflineSystemNamedValueTypeAnalysed = true;
        }

        /// <summary>
        /// Blocks that were filtered out when parsing previously loaded blocks.
        /// <para/>
        /// If the name of the downloaded block is equal to a block in this list,
        /// save a loading report stating why the filtered out block did not undergo opcode repair.
        /// </summary>
        public HashSet<(BlockClass Class, OnlineID Id)> FilteredOutBlocks => m_FilteredOutBlocks;

        /// <summary>
        /// Whether the online definitions contain conflicting system constants definitions
        /// e.g. the same system constant with different values
        /// </summary>
        /// <returns>
        /// True if the online definitions contain conflicting system constants
        /// </returns>
        public bool FoundConflictingSystemConstants
        {
            get
            {
                AnalyseOnlineOffline();
                return m_FoundConflictingSystemConstants;
            }
        }

        /// <summary>
        /// All blocks mapped to the position of the duplication in the block file
        /// </summary>
        public Dictionary<IIECPLObject, int> BlocksWithDuplicateNumber { get; set; }

        /// <summary>
        /// Gets all online tag numbers that should be deleted in the online target after this load run
        /// </summary>
        /// <remarks>
        /// This could be performed by LoadSession.CommitAndIdentifyTagAddresses
        /// </remarks>
        public Dictionary<int, HashSet<string>> OnlineTagsToBeDeleted
        {
            get
            {
                AnalyseOnlineOffline();
                return m_DeletedTags;
            }
        }
        /// <summary>
        /// Gets all offline tag numbers that should be added in the online target after this load run
        /// </summary>
        /// <remarks>
        /// This could be performed by LoadSession.CommitAndIdentifyTagAddresses
        /// </remarks>
        public Dictionary<int, HashSet<string>> OfflineTagsToBeAdded
        {
            get
            {
                AnalyseOnlineOffline();
                return m_AddedTags;
            }
        }

        /// <summary>
        /// Gets all links to plc objects in ENUM_REF_TAG pragmas
        /// </summary>
        /// <remarks>
        /// This could be performed with LoadSession.LoadUnitReferencesToUndefinedPlcObjects
        /// </remarks>
        public HashSet<string> PLCRelations
        {
            get
            {
                AnalyseOnlineOffline();
                return m_PLCRelations;
            }
        }

        /// <summary>
        /// Gets a map containing references from plc objects to referencing units
        /// </summary>
        public IReadOnlyDictionary<string, IList<string>> PlcObjectReferencingUnitsMap
        {
            get
            {
                AnalyseOnlineOffline();
                return m_plcObjectReferencingUnitsMap;
            }
        }

        /// <summary>
        /// Gets the text about the download mode that could be used in reports
        /// </summary>
        public string DownloadCategoryString
        {
            get
            {
                return new DownloadModeDecoder(this).DownloadCategoryResourceIdentifier;
            }
        }

        /// <summary>
        /// The user can optionally define a function that computes the units to download.
        /// <para/>
        /// The function signature should look like: 
        /// List&lt;ISplSwUnit&gt; GetUnitsToDownloadFunc(IPlusLoadContext loadContext, IModelDiff modelDiff)
        /// </summary>
        public UnitsToDownloadDetection GetUnitsToDownloadFunc
        {
            set { m_GetUnitsToDownloadFunc = value; }
        }

        /// <summary>
        /// Gets the list of currently selected units
        /// </summary>
        public IList<ISplSwUnit> SelectedUnits => m_SelectedUnits ?? (m_SelectedUnits = GetSelectedUnits());
        #endregion Properties

        #region Internal functions
        /// <summary>
        /// Starts empty and is never filled here; FilteredOutBlocks returns this same instance for
        /// callers to use.
        /// </summary>
        private HashSet<(BlockClass Class, OnlineID Id)> m_FilteredOutBlocks = new HashSet<(BlockClass Class, OnlineID Id)>();

        /// <summary>
        /// Returns if a tag in the given unit is changed
        /// </summary>
        /// <param name="unitName"><see cref="ISplSwUnit.Name"/></param>
        /// <param name="area"></param>
        /// <returns>Returns if a tag in the given unit is changed</returns>
        public bool IsTagChangedInUnit(string unitName, SimaticAddressRange area)
        {
            return IsTagAreaChangedInUnit(unitName, (int)area);
        }

        /// <summary>
        /// Returns if a constant in the given unit is changed
        /// </summary>
        /// <param name="unitName"><see cref="ISplSwUnit.Name"/></param>
        /// <returns>Returns if a constant in the given unit is changed</returns>
        public bool IsConstantChangedInUnit(string unitName)
        {
            // Uses area code 100, which GetLoadRelevantModifiedOfArea maps to the global constants
            // container.
            return IsTagAreaChangedInUnit(unitName, 100);
        }

        /// <summary>
        /// Returns whether an object is container by unit that is changed or newly addded.
        /// </summary>
        /// <param name="objectToDownload"><see cref="ICoreObject"/>The object.</param>
        /// <returns>True if object is in a unit that is changed or newly added.</returns>
        public bool IsObjectChangedInUnit(ICoreObject objectToDownload)
        {
            // Unsupported mode counts as whole software download in DownloadModeDecoder, so this
            // check alone would cover both cases.
            if (!IsSupportUnit || IsDownloadWholeSW)  // all functions defaults to true since the whole software is downloaded.
                return true;

            // Code elements report their unit directly; other objects go through the target's unit
            // manager, and objects with no manager or unit count as changed.
            if (LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(objectToDownload) is { } codeElem)
            {
                return this.UnitNamesToDownload.Contains(codeElem.Unit.IsDefaultUnit ? String.Empty : codeElem.Unit.Name);
            }
            else
            {
                var unitManager = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(objectToDownload.GetTarget());
                if (unitManager == null) // If no UnitManager then always true
                    return true;

                var containingUnit = unitManager.GetContainingUnit(objectToDownload);
                if (containingUnit == null) // If the object is not in a unit then always true
                    return true;

                return this.UnitNamesToDownload.Contains(containingUnit.IsDefaultUnit ? String.Empty : containingUnit.Name);
            }
        }

        /// <summary>
        /// Initializing of this analyzer
        /// </summary>
        /// <param name="loadContext">A <see cref="IPlusLoadContext"/></param>
        public void Initialize(IPlusLoadContext loadContext)
        {
            // Without command objects the mode is not recalculated and keeps its previous value.
            if (loadContext?.Command == null)
                return;

            // Reads the command objects of the given loadContext, which is stored afterwards.
            if (loadContext.Command.CommandObjects.Count == 0)
                return;

            m_LoadContext = loadContext;
            m_DownloadMode = DetermineUnitDownloadMode();
            m_OnlineOfflineAnalysed = false;
            m_OnlineOfflineSystemNamedValueTypeAnalysed = false;
        }

        /// <summary>
        /// Initializes the differences between the Downloaded and Uploaded Unit to calculate the UnitsToDownload to be downloaded
        /// <para/>
        /// This method will do the following calculations:
        /// <para/>
        /// Detection of all to be downloaded units
        /// <para/>
        /// </summary>
        /// <param name="diff">Difference between downloaded and uploaded blocks</param>
        public void InitializeUnitsToDownload(IModelDiff diff)
        {
            // The unit list is computed only once; later calls with another diff keep the first
            // result, only the conflict analysis is reset.
            DetermineUnitsToDownload(diff, out m_UnitNamesToDownload);

            // reset conflict information
            m_OnlineOfflineAnalysed = false;
            m_OnlineOfflineSystemNamedValueTypeAnalysed = false;
        }
        #endregion 

        #region private Properties
        private IPlusLoadContext LoadContext
        {
            get
            {
                return m_LoadContext;
            }
        }

        private ISplSwUnitManager OfflineUnitManager
        {
            get
            {
                return m_OfflineUnitManager;
            }
        }
        #endregion

        #region Private functions
        /// <summary>
        /// overwriting is true only for the "COMPLETE" load info or a card reader slot; selecting
        /// the device or controller target gives a delta full download.
        /// </summary>
        private bool IsFullSwDownload(out bool overwriting)
        {
            overwriting = false;

            var commandArguments = LoadContext.Command.Arguments;

            if (commandArguments == null)
                return false;

            var keys = commandArguments.AllKeys;
            if ((keys != null) && (keys.Contains("AdditionalLoadInfo") == true))
            {
                // TIA download.
                var value = commandArguments["AdditionalLoadInfo"] as string;
                // Exact, case-sensitive match; any other value falls through to the remaining
                // checks.
                if (value != null && value.Equals("COMPLETE"))
                {
                    overwriting = true;
                    return true;
                }
            }            

            if (LoadContext.LoadConnection.CardReaderSlot != null)
            {
                overwriting = true;
                return true;
            }

            var commandObjects = LoadContext.Command.CommandObjects;
            if (commandObjects == null || commandObjects.Count == 0)
                return false;

            foreach (var commandObject in commandObjects)
            {
                if (commandObject is ICoreObject commandTarget)
                {
                    if (commandTarget.IsTypeOf(DeviceData.FullName) || commandTarget.IsTypeOf(HwConfiguration.Model.S7ControllerTargetData.FullName))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Defaults to true when the whole software is downloaded or no online tags exist; false
        /// when the unit has no offline tag tables; true when only the online side lacks them.
        /// </summary>
        private bool IsTagAreaChangedInUnit(string unitName, int area)
        {
            if (!IsSupportUnit || IsDownloadWholeSW) // all functions defaults to true since the whole softwarte is downloaded.
                return true;

            VelvoTroEntityAllTagTables onlineTags = GetTagTableEntity(OnlinePlcContentInfo);
            if (onlineTags == null)
                return true;

            VelvoTroEntityAllTagTables offlineTags = GetTagTableEntity(OfflinePlcContentInfo);
            if (offlineTags == null)
                return false;

            VelvoTroTagTablesContainer offlineUnitTagTables = offlineTags.GetUnitTagTablesEntity(unitName);
            if (offlineUnitTagTables == null)
                return false;

            VelvoTroTagTablesContainer onlineUnitTagTables = onlineTags.GetUnitTagTablesEntity(unitName);
            if (onlineUnitTagTables == null)
                return true;

            // Area 0 skips the target timestamp check and compares tag tables directly; for other
            // areas an unchanged target timestamp means no change, even if tables differ.
            if (area != 0 && !HasLoadRelevantTimestampOfTargetForTagAreaChanged(area))
                return false;

            return IsAnyTagTableAffected(offlineUnitTagTables, onlineUnitTagTables);
        }

        /// <summary>
        /// A different table count, a table missing online, or a different load relevant timestamp
        /// counts as changed; tag contents are not compared.
        /// </summary>
        private bool IsAnyTagTableAffected(VelvoTroTagTablesContainer offlineUnitTagTables, VelvoTroTagTablesContainer onlineUnitTagTables)
        {
            if (offlineUnitTagTables.TagTables.Count != onlineUnitTagTables.TagTables.Count)
                return true;

            foreach (string tagTableId in offlineUnitTagTables.TagTables.Keys)
            {
                if (onlineUnitTagTables.TagTables.TryGetValue(tagTableId, out VelvoTroTagTable onlineTagTable))
                {
                    if (offlineUnitTagTables.TagTables[tagTableId].LastLoadRelevantModified.CompareTo(onlineTagTable.LastLoadRelevantModified) != 0)
                        return true;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Offline and online both lacking a timestamp counts as unchanged; one side only counts as
        /// changed.
        /// </summary>
        private bool HasLoadRelevantTimestampOfTargetForTagAreaChanged(int area)
        {
            var offlineTs = GetLoadRelevantModifiedOfArea(OfflinePlcContentInfo, area, out DateTime lastModifiedOffline);
            var onlineTs = GetLoadRelevantModifiedOfArea(OnlinePlcContentInfo, area, out DateTime lastModifiedOnline);

            if (offlineTs)
            {
                if (!onlineTs)
                    return true;
                if (!lastModifiedOnline.Equals(lastModifiedOffline))
                    return true;

                return false;
            }

            // In the offline project there is no load relevant timestamp for the target -> is there in the online target?
            return onlineTs;
        }

        /// <summary>
        /// Returns null when there are no command objects. Whole software modes take every offline
        /// unit, dependency mode defers to the callback, and UnitAll, UnitSelective and
        /// PLCConsistency use the user selection.
        /// </summary>
        private List<ISplSwUnit> GetUnitsAccordingDownloadMode(Func<List<ISplSwUnit>> getDependentUnitsFunc)
        {
            if (LoadContext?.Command?.CommandObjects == null)
                return null;

            if (LoadContext.Command.CommandObjects.Count == 0)
                return null;

            if (DownloadMode == UnitDownloadMode.UnitDependency)
                return getDependentUnitsFunc();

            List<ISplSwUnit> result = new List<ISplSwUnit>();
            if (DownloadMode == UnitDownloadMode.SoftwareAllOverwrite ||
                 DownloadMode == UnitDownloadMode.SoftwareAllDelta)
            {
                // GetUnits(false) is used here, while a selected program units folder uses
                // GetUnits(true); the flag's meaning is not shown, so the two sets may differ.
                foreach (ISplSwUnit unit in OfflineUnitManager.GetUnits(false))
                    result.Add(unit);

                return result;
            }

            return this.SelectedUnits.ToList();
        }

        /// <summary>
        /// Dependency downloads take units from the "UserSelectedUnits" argument instead of the
        /// command objects, and that result may be null.
        /// </summary>
        private List<ISplSwUnit> GetSelectedUnits()
        {
            List<ISplSwUnit> listOfSelectedUnits = new List<ISplSwUnit>();

            if (LoadContext.Command.CommandObjects.Count == 0)
                return listOfSelectedUnits;

            if (IsUnitDependencyDownload)
            {
                return GetUnitsFromCommandArguments("UserSelectedUnits");
            }

            ISplSwUnitManager offlineUnitManager = null;

            foreach (object commandObject in LoadContext.Command.CommandObjects)
            {
                if (commandObject is ICoreObject coreObject)
                {
                    if (coreObject.IsTypeOf(Lang.Model.ProgUnit.UnitData.FullName))
                    {
                        var unit = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnit>(coreObject);
                        // The list is kept free of duplicates by hand because several command
                        // objects may map to the same unit; the folder branch below does not check
                        // this, so entries may repeat there.
                        if (!listOfSelectedUnits.Contains(unit))
                            listOfSelectedUnits.Add(unit);
                    }
                    else if (IsProgramUnitsFolder(coreObject))
                    {
                        // The unit manager is looked up once from the first object's target and
                        // reused, which assumes all command objects share one target.
                        if (offlineUnitManager == null)
                            offlineUnitManager = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(coreObject.GetTarget());

                        if (offlineUnitManager != null)
                        {
                            var allUnits = offlineUnitManager.GetUnits(true);
                            if (allUnits != null)
                                listOfSelectedUnits.AddRange(allUnits);
                        }
                    }
                    else if (coreObject.IsTypeOf(DocumentHandleData.FullName))
                    {
                        ITiaDocumentData tiaDocumentData = coreObject.GetService<ITiaDocumentData>();
                        // Document handles always fetch the manager again, overwriting the cached
                        // one.
                        offlineUnitManager = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(coreObject.GetTarget());

                        // The unit name is taken from the third element of the document path; a
                        // shorter path throws.
                        ISplSwUnit unit = offlineUnitManager?.FindUnit(tiaDocumentData.Path[2]);
                        if (unit != null && !listOfSelectedUnits.Contains(unit))
                            listOfSelectedUnits.Add(unit);
                    }
                    else
                    {
                        if (offlineUnitManager == null)
                            offlineUnitManager = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(coreObject.GetTarget());

                        if (offlineUnitManager != null)
                        {
                            ISplSwUnit unit = offlineUnitManager.GetContainingUnit(coreObject);
                            if (unit != null && !listOfSelectedUnits.Contains(unit))
                                listOfSelectedUnits.Add(unit);
                        }
                    }
                }
            }

            return listOfSelectedUnits;
        }

        private List<ISplSwUnit> GetUnitsFromCommandArguments(string argumentKey)
        {
            if (LoadContext.Command.Arguments[argumentKey] is IEnumerable<object> userSelectedUnits)
                return userSelectedUnits.OfType<ICoreObject>().Select(coreObject => LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnit>(coreObject)).ToList();

            return null;
        }

        private static bool IsProgramUnitsFolder(ICoreObject co)
        {
            return co != null && (co.IsTypeOf(FolderData.FullName) && co.GetCoreSubtype() == "ProgramUnitsFolder");
        }

        private bool IsProgramUnitsFolderInUserSelection()
        {
            var command = LoadContext.Command;

            if (command.CommandObjects != null)
            {
                return command.CommandObjects.Cast<object>().Any(commandObject => IsProgramUnitsFolder(commandObject as ICoreObject));
            }

            return false;
        }

        private bool IsDefaultUnitInUserSelection()
        {
            return this.SelectedUnits.Any(u => u.IsDefaultUnit);
        }

        /// <summary>
        /// Checks run in priority order: dependency download first, then full software, then the
        /// user selection. Default unit plus program units folder gives UnitSelective, default unit
        /// alone gives PLCConsistency, folder alone gives UnitAll, anything else gives
        /// UnitSelective.
        /// </summary>
        private UnitDownloadMode DetermineUnitDownloadMode()
        {
            UnitDownloadMode downloadMode;

            if (IsUnitDependencyDownload)
            {
                downloadMode = UnitDownloadMode.UnitDependency;
            }
            else
            {
                bool overwriting;
                if (IsFullSwDownload(out overwriting))
                {
                    downloadMode = overwriting == true ? UnitDownloadMode.SoftwareAllOverwrite : UnitDownloadMode.SoftwareAllDelta;
                }
                else
                {
                    // IsDefaultUnitInUserSelection reads SelectedUnits, which is cached on first
                    // use, so the selection is computed once for this context.
                    if (IsDefaultUnitInUserSelection() && IsProgramUnitsFolderInUserSelection())
                    {
                        downloadMode = UnitDownloadMode.UnitSelective;
                    }
                    else if (IsDefaultUnitInUserSelection())
                    {
                        // only default unit is to be downloaded
                        downloadMode = UnitDownloadMode.PLCConsistency;
                    }
                    else if (IsProgramUnitsFolderInUserSelection())
                    {
                        downloadMode = UnitDownloadMode.UnitAll;
                    }
                    else
                    {
                        downloadMode = UnitDownloadMode.UnitSelective;
                    }
                }
            }
            return downloadMode;
        }

        /// <summary>
        /// A unit counts as interface changed when it differs online or exists only offline;
        /// conflict and online-only units are not included.
        /// </summary>
        private bool IsUnitInterfaceChanged(string unitName)
        {
            if (m_OnlineOfflineChangedUnit.Contains(unitName))
                return true;
            if (m_OfflineOnlyUnit.Contains(unitName))
                return true;
            return false;
        }

        /// <summary>
        /// Walks block type DB references recursively. Placeholders are marked changed without
        /// further descent; recursion follows only changed units, so an unchanged unit stops the
        /// walk. Units already in the set are not walked again, so cycles end.
        /// </summary>
        private void GetChangedReferencedUnits(ISplSwUnit unit, HashSet<string> interfaceChangedUnits)
        {
            if (unit == null)
                return;

            IEnumerable<ISplSwUnitReferenceTarget> referencedUnits = unit.ReferenceManager.GetReferences(
                SwUnitReferenceTargetType.BlockTypeDbReference,
                SplUnitReferenceFilterFlags.None);

            foreach (ISplSwUnitReferenceTarget referencedTarget in referencedUnits)
            {
                if (referencedTarget.IsPlaceholder)
                {
                    interfaceChangedUnits.Add(referencedTarget.Name);
                }
                else if (IsUnitInterfaceChanged(referencedTarget.Name))
                {
                    if (interfaceChangedUnits.Add(referencedTarget.Name))
                    {
                        var referencedUnit = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnit>(referencedTarget.TargetObject);
                        GetChangedReferencedUnits(referencedUnit, interfaceChangedUnits);
                    }
                }
            }
        }

        /// <summary>
        /// Analyzes the difference between offline and online regarding the software units
        /// <para/>
        /// There calls out the UnitEntityAccess
        /// </summary>
        private void AnalyseOnlineOffline()
        {
            // Results are cached until InitializeUnitsToDownload or Initialize resets the flag;
            // when unit download is unsupported every result field stays null.
            if (!IsSupportUnit || m_OnlineOfflineAnalysed)
                return;

            ISplSwUnitPlcEntityAccess unitEntityAccess = this.UnitPlcEntityAccess;

            // Analysis of software unit handling
            unitEntityAccess.AnalyseOnlineOfflineUnitEntity(this.OfflinePlcEntity, this.OnlinePlcEntity,
                out m_OnlineOfflineSameUnit, out m_OnlineOfflineChangedUnit, out m_OnlineOfflineConflictUnit, out m_OfflineOnlyUnit, out m_OnlineOnlyUnit);

            // collect interface changed units
            HashSet<string> unitsToDownload = m_UnitNamesToDownload;
            // Unit analysis needs the download set first, so InitializeUnitsToDownload must run
            // before any property that triggers AnalyseOnlineOffline, otherwise this throws.
            List<ISplSwUnit> updatedUnits = m_UnitsToDownload
                ?? throw new InvalidOperationException("AnalyseOnlineOffline: The set of software units to download has not yet been initialized!");
            m_InterfaceChanged = new HashSet<string>();
            // Interface changes are collected only in unit download modes; otherwise the set stays
            // empty.
            if (this.IsUnitDownload)
            {
                foreach (ISplSwUnit unit in updatedUnits)
                {
                    if (IsUnitInterfaceChanged(unit.Name))
                    {
                        m_InterfaceChanged.Add(unit.Name);
                    }

                    GetChangedReferencedUnits(unit, m_InterfaceChanged);
                }
            }

            // Analysis of system block conflicts
            unitEntityAccess.AnalyseOnlineOfflineSystemBlockEntity(this.OfflinePlcEntity, this.OnlinePlcEntity, unitsToDownload,
                out m_UsedSystemBlocks, out m_ConflictSystemBlocks, out m_DeletedSystemBlocks, out m_UnitsToBeDownloadedToResolveSystemBlockConflicts);

            // Analysis of the online system constant entity
            m_FoundConflictingSystemConstants = unitEntityAccess.FindConflictsInOnlineOfflineSystemConstantEntity(
                this.OfflinePlcEntity, this.OnlinePlcEntity, unitsToDownload);

            // Analysis of the plc objects referenced in the PLC Relation entity
            unitEntityAccess.AnalyseOnlineOfflinePLCRelationEntity(this.OfflinePlcEntity, this.OnlinePlcEntity, unitsToDownload,
                out m_plcObjectReferencingUnitsMap);

            // Rebuilt on each analysis from the referencing units map's keys.
            this.m_PLCRelations = new HashSet<string>();
            foreach (string plcObject in m_plcObjectReferencingUnitsMap.Keys)
            {
                this.m_PLCRelations.Add(plcObject);
            }

            this.AnalyseOnlineOfflineTagTableEntity(unitsToDownload, out this.m_DeletedTags, out this.m_AddedTags);

            m_OnlineOfflineAnalysed = true;
        }

        /// <summary>
        /// Analyzes the units to compil
        /// </summary>
        private void AnalyseCompile()
        {
            this.DetermineUnitsToCompile(out m_UnitNamesToCompile);
        }

        private List<ISplSwUnit> DetermineUnitsToCompile(out HashSet<string> unitNamesToCompile)
        {
            // Same caching rule as the download list: a null list is recomputed on the next
            // access, and the names set is then null too.
            if (m_UnitsToCompile == null)
            {
                // In dependency mode the compile set comes from the "DependentUnits" command
                // argument, while the download set comes from GetUnitsToDownloadFunc, so the two
                // sets can differ.
                m_UnitsToCompile = GetUnitsAccordingDownloadMode(
                    getDependentUnitsFunc: () =>
                    {
                        var dependentUnits = GetUnitsFromCommandArguments("DependentUnits");
                        if (dependentUnits == null)
                            throw new InvalidOperationException("Could not find 'DependentUnits' as command argument!");

                        return dependentUnits;
                    });

                m_UnitNamesToCompile = this.GetUnitNames(m_UnitsToCompile);
            }

            unitNamesToCompile = m_UnitNamesToCompile;
            return m_UnitsToCompile;
        }

        private List<ISplSwUnit> DetermineUnitsToDownload(IModelDiff diff, out HashSet<string> unitNamesToDownload)
        {
            // Caching on null means a null result from GetUnitsAccordingDownloadMode (no command
            // objects) is recomputed on every call.
            if (m_UnitsToDownload == null)
            {
                m_UnitsToDownload = GetUnitsAccordingDownloadMode(
                    getDependentUnitsFunc: () =>
                    {
                        // Dependency download requires GetUnitsToDownloadFunc to be set before
                        // InitializeUnitsToDownload; the other modes never use it.
                        if (m_GetUnitsToDownloadFunc == null)
                            throw new InvalidOperationException($"No idea how to get '{nameof(UnitsToDownload)}'. Func '{nameof(GetUnitsToDownloadFunc)}' not yet set.");

                        return m_GetUnitsToDownloadFunc.Invoke(LoadContext, diff).ToList();
                    });

                m_UnitNamesToDownload = this.GetUnitNames(m_UnitsToDownload);
            }

            unitNamesToDownload = m_UnitNamesToDownload;
            return m_UnitsToDownload;
        }

        private HashSet<string> GetUnitNames(List<ISplSwUnit> unitList)
        {
            if (unitList == null)
                return null;
            // The default unit is keyed by an empty string in every name set, matching the unit
            // name used by the tag table entities; a unit named in any other way would never
            // match.
            return new HashSet<string>(unitList.Select(u => u.IsDefaultUnit ? String.Empty : u.Name));
        }

        private VelvoTroEntityAllTagTables GetTagTableEntity(VelvoTroContentInfo plcEcontent)
        {
            if (plcEcontent == null) return null;
            var plcEntity = plcEcontent.GetEntity(EntityInstanceRid.TargetId);
            if (plcEntity == null) return null;
            return PlcContentFactory.GetEntityProvider<VelvoTroEntityAllTagTables>(plcEntity);
        }

        private bool GetLoadRelevantModifiedOfArea(VelvoTroContentInfo plcContent, int area, out DateTime lastModified)
        {
            lastModified = DateTime.MinValue;

            if (plcContent == null)
                return false;

            var entityInfo = plcContent.GetEntity(EntityInstanceRid.TargetId);
            if (entityInfo == null)
                return false;

            PlcPropertyContainer container = null;
            // Areas outside these codes have no container and read as having no timestamp on both
            // sides.
            switch (area)
            {
                case 1: container = entityInfo.GetPropertyValue<PlcPropertyContainer>("IArea"); break;
                case 2: container = entityInfo.GetPropertyValue<PlcPropertyContainer>("QArea"); break;
                case 3: container = entityInfo.GetPropertyValue<PlcPropertyContainer>("MArea"); break;
                case 5: container = entityInfo.GetPropertyValue<PlcPropertyContainer>("S7Counter"); break;
                case 4: container = entityInfo.GetPropertyValue<PlcPropertyContainer>("S7Timer"); break;
                // 100 is the area code used by IsConstantChangedInUnit.
                case 100: container = entityInfo.GetPropertyValue<PlcPropertyContainer>("ConstantsGlobal"); break;
            }

            if (container == null)
                return false;

            lastModified = container.GetPropertyValue<DateTime>("LastModified");

            return true;
        }

        /// <summary>
        /// Only tags of units being downloaded are collected; both outputs stay null when the
        /// matching tag table entity is missing, so callers of OnlineTagsToBeDeleted and
        /// OfflineTagsToBeAdded must expect null as well as an empty map.
        /// </summary>
        private void AnalyseOnlineOfflineTagTableEntity(HashSet<string> unitNamesToDownload, out Dictionary<int, HashSet<string>> deletedTags, out Dictionary<int, HashSet<string>> addedTags)
        {
            deletedTags = null;
            addedTags = null;

            var offlineTags = GetTagTableEntity(OfflinePlcContentInfo);
            var onlineTags = GetTagTableEntity(OnlinePlcContentInfo);

            if (onlineTags != null)
            {
                deletedTags = GetAllTagsForUnitDownload(unitNamesToDownload, onlineTags);
            }

            if (offlineTags != null)
            {
                addedTags = GetAllTagsForUnitDownload(unitNamesToDownload, offlineTags);
            }
        }

        private Dictionary<int, HashSet<string>> GetAllTagsForUnitDownload(HashSet<string> unitNamesToDownload, VelvoTroEntityAllTagTables tagTables)
        {
            var unitNames = new HashSet<string>();
            foreach (var unitTags in tagTables.UnitTagTablesEntities)
            {
                var unitName = unitTags.UnitName;
                if (unitNamesToDownload.Contains(unitName))
                {
                    unitNames.Add(unitName);
                }
                else if(!IsUnitDownload && unitName.Equals(string.Empty)) // in case of whole software download, we only handle PB unit
                {
                    unitNames.Add(unitName);
                }
            }

            var allTags = new Dictionary<int, HashSet<string>>();

            foreach (string unitName in unitNames)
            {
                var unitTags = tagTables.GetUnitTagTablesEntity(unitName);
                GetAllTagsInUnit(unitTags, ref allTags);
            }

            return allTags;
        }

        /// <summary>
        /// Tags are merged per area across tables and units; a tag name seen twice in one area is
        /// stored once, and tables with null Tags are skipped.
        /// </summary>
        private void GetAllTagsInUnit(VelvoTroTagTablesContainer tagTables, ref Dictionary<int, HashSet<string>> allTags)
        {
            foreach (var tagTable in tagTables.TagTables.Values.Where(x => x.Tags != null))
            {
                foreach (int area in tagTable.Tags.Keys)
                {
                    if (!allTags.TryGetValue(area, out HashSet<string> tagsInArea))
                    {
                        tagsInArea = new HashSet<string>();
                        allTags.Add(area, tagsInArea);
                    }

                    foreach (var tag in tagTable.Tags[area].Values)
                    {
                        tagsInArea.Add(tag.Name);
                    }
                }
            }
        }
        #endregion Private functions

        #region Private Properties
        private bool IsUnitDependencyDownload
        {
            get
            {
                // Dependency download is recognized only when the argument is exactly a List of
                // ICoreObject; GetUnitsFromCommandArguments accepts any enumerable.
                return LoadContext.Command.Arguments["UserSelectedUnits"] is List<ICoreObject>;
            }
        }
        #endregion

        #region internal DownloadModeDecoder
        /// <summary>
        /// Class to decode some properties that are true for some UnitDownloadModes
        /// </summary>
        internal class DownloadModeDecoder
        {
            #region private constants
            private const string s_DownloadBlocksConsistently = "DownloadBlocksConsistently";
            private const string s_DownloadBlocksUnitSelective = "DownloadBlocksUnitSelective";
            private const string s_DownloadBlocksUnitDependency = "DownloadBlocksUnitDependency";
            private const string s_DownloadBlocksUnitAll = "DownloadBlocksUnitAll";
            #endregion
            #region private fields
            readonly private UnitDownloadMode m_DownloadMode;
            #endregion

            #region constructors

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="unitLoadContext"><see cref="IUnitLoadContext"/></param>
            public DownloadModeDecoder(IUnitLoadContext unitLoadContext)
            {
                this.m_DownloadMode = unitLoadContext.DownloadMode;
            }
            #endregion

            #region public properties
            /// <summary>
            /// Retrieves whether unit download is supported by the <see cref="Siemens.Simatic.Lang.BlockLogic.DOL.Online.Plus"/> library
            /// <returns>
            /// True if the <c>UnitDownloadMode</c> is not <see cref="UnitDownloadMode.Unsupported"/>
            /// </returns>
            /// </summary>
            public bool IsSupportUnit
            {
                get
                {
                    return (this.m_DownloadMode != UnitDownloadMode.Unsupported);
                }
            }

            /// <summary>
            /// Gets a value indicating whether the <see cref="UnitDownloadMode"/> is <see cref="UnitDownloadMode.UnitDependency"/>, <see cref="UnitDownloadMode.UnitAll"/> or <see cref="UnitDownloadMode.UnitSelective"/>.
            /// </summary>
            public bool IsUnitDownload
            {
                get
                {
                    return
                        (this.m_DownloadMode == UnitDownloadMode.UnitAll) ||
                        (this.m_DownloadMode == UnitDownloadMode.UnitDependency) ||
                        (this.m_DownloadMode == UnitDownloadMode.UnitSelective);
                }
            }

            /// <summary>
            /// Gets a value indicating whether the <see cref="UnitDownloadMode"/> is <see cref="UnitDownloadMode.SoftwareAllOverwrite"/> or <see cref="UnitDownloadMode.SoftwareAllDelta"/>
            /// </summary>     
            public bool IsDownloadWholeSW
            {
                get
                {
                    // Unsupported is treated as whole software download, so unit queries default
                    // to true when unit handling is off.
                    return (this.m_DownloadMode == UnitDownloadMode.Unsupported ||
                        this.m_DownloadMode == UnitDownloadMode.SoftwareAllOverwrite ||
                        this.m_DownloadMode == UnitDownloadMode.SoftwareAllDelta);
                }
            }

            /// <summary>
            /// Gets a value indicating whether the <see cref="UnitDownloadMode"/> is <see cref="UnitDownloadMode.UnitAll"/>.
            /// </summary>     
            public bool IsDownloadWholeUnits
            {
                get
                {
                    return this.m_DownloadMode == UnitDownloadMode.UnitAll;
                }
            }

            /// <summary>
            /// Retrieves the name of resource identifer depending on the state
            /// </summary>
            public string DownloadCategoryResourceIdentifier
            {
                get
                {
                    // Anything other than UnitAll, UnitDependency or UnitSelective, including
                    // PLCConsistency, is reported as a consistent block download.
                    if (!(IsSupportUnit && !IsDownloadWholeSW && IsUnitDownload))
                        return DownloadModeDecoder.s_DownloadBlocksConsistently;
                    else if (m_DownloadMode == UnitDownloadMode.UnitAll)
                        return DownloadModeDecoder.s_DownloadBlocksUnitAll;
                    else if (m_DownloadMode == UnitDownloadMode.UnitDependency)
                        return DownloadModeDecoder.s_DownloadBlocksUnitDependency;

                    return DownloadModeDecoder.s_DownloadBlocksUnitSelective;
                }
            }
            #endregion
        }
        #endregion
    }
}
