/*
 * Wraps one controller target, or none for system-library use, and lazily derives and caches what
 * block logic asks about it: version info, compatibility version, feature sets, folders,
 * redundancy role, environment, support state and ad-hoc services. The constructor and UpdateData
 * load target data from an offline target-info provider. UpdateData, target deletion, device
 * changes and Dispose all go through ResetCachedTargetData, which drops the cached support state,
 * redundancy role, MDD service and registered services. Most target-dependent members return
 * neutral values while ControllerTarget is null. It also attaches and replaces package containers
 * on objects under the same target for release management.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Interfaces = Siemens.Welrator.Lang.MC7plus.External;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.Objects;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Logic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.Utilities.Extensions.LinqExtensions;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.LMODE;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [DebuggerDisplay("{ToDebuggerString(),nq}")]
    internal sealed partial class TargetInfoContainer : ITargetVersionPackageUpdater, ITargetInfoContainerInternal
    {
        #region Construction

        /// <summary>
        /// target may be null, which gives a container without ControllerTarget and with
        /// environment NA. Both services are mandatory and are checked first, so a failed check
        /// leaves no event subscription behind.
        /// </summary>
        public TargetInfoContainer(ITargetInfoCacheInternal cacheDlc, [System.Diagnostics.CodeAnalysis.AllowNull] ICoreObject target,
                                   ICoreExtensionServiceFacade coreServiceFacade)
        {
            if (cacheDlc == null)
            {
                throw new ArgumentNullException("cacheDlc");
            }

            if (coreServiceFacade == null)
            {
                throw new ArgumentNullException("coreServiceFacade");
            }

            this.m_CoreServiceFacade = coreServiceFacade;

            this.m_CacheDlc = cacheDlc;
            if (target != null)
            {
                // DlcLocater is get-only, so it is set here or never; a container built with a
                // null target has none, and Services and GetHSystem rely on it.
                DlcLocater = CoreExtensions.DlcLocater(target);

                ITargetInfoDataProvider targetInfoDataProvider = OfflineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(target);
                // UpdateData sets ControllerTarget from the provider, so the checks below test the
                // provider's controller rather than the raw argument. It also raises
                // TargetInfoChanged, but no handler can be attached yet at this point.
                UpdateData(targetInfoDataProvider);
                if (ControllerTarget != null)
                {
                    // Rejects anything that is neither a controller nor a card reader before the
                    // environment is derived from its working context.
                    InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(ControllerTarget, "target");

                    // m_TargetEnvironment is readonly, so the environment fixed here stays for the
                    // container's lifetime even when UpdateData later changes ControllerTarget. If
                    // the provider gave no controller, the field keeps its default value.
                    this.m_TargetEnvironment = DeterminateEnvironment(ControllerTarget);
                }
                // Only targets that raise core object events are subscribed; the reference is kept
                // so Dispose can detach the same handler.
                var omsTarget = target as ICoreObjectEvents;
                if (omsTarget != null)
                {
                    omsTarget.ObjectDeletedEvent += OnTargetDeleted;
                    this.m_OmsTarget = omsTarget;
                }
                // Captures a target that was already deleted when the container was built, since
                // the deletion event would not fire for it afterwards.
                IsTargetDeleted = target.IsDeleted;
            }
            else
            {
                // With NA, SupportsUnits is false, and IsOnline and IsOffline follow from the
                // position of NA in TargetEnvironment.
                m_TargetEnvironment = TargetEnvironment.NA;
            }
        }

        #endregion

        #region IDisposable overrides
        /// <summary>
        /// Releases cached data and services, drops the feature set provider and detaches the
        /// deletion handler. A second call finds m_MDD, m_Services and m_OmsTarget already null and
        /// does nothing more.
        /// </summary>
        public void Dispose()
        {
            ResetCachedTargetData();
            this.m_FeatureSetProvider = null;
            if (this.m_OmsTarget != null)
            {
                this.m_OmsTarget.ObjectDeletedEvent -= OnTargetDeleted;
                this.m_OmsTarget = null;
            }
        }
        #endregion

        /// <summary>
        /// Clears what is derived from the current target state so the next access recomputes it:
        /// support state and reason, the redundancy role (Undefined makes the HSystem getter call
        /// GetHSystem again), the MDD service and every registered service. Version info,
        /// compatibility version and cached folders are not touched here; UpdateData and
        /// UpdateAfterDeviceChange reset version info themselves.
        /// </summary>
        private void ResetCachedTargetData()
        {
            this.m_ProhibitedActions = null;
            this.m_ProhibitedReason = null;
            this.m_HSystem = HSystem.Undefined;

            if (this.m_MDD != null)
            {
                // The instance is dropped before unregistering with the cookie returned at
                // creation; the MDD getter creates and registers a fresh one on the next access.
                this.m_MDD = null;
                this.m_MDDFactory.UnRegisterSpecificMDDServiceInstance(this.m_MDDCookie);
            }

            if(this.m_Services != null)
            {
                // Only services implementing IDisposable are disposed, but all entries are
                // discarded below, so services added through AddService do not survive an
                // UpdateData, device change, deletion or Dispose.
                foreach (IDisposable? serviceToDispose in this.m_Services.Values.OfType<IDisposable>())
                {
                    serviceToDispose.Dispose();
                }
            }

            this.m_Services = null;
        }

        /// <summary>
        /// Handler for the target's ObjectDeletedEvent. Besides resetting caches it drops the
        /// feature set provider, so a later FeatureSetProvider access builds a new one, and it sets
        /// IsTargetDeleted for callers to check.
        /// </summary>
        private void OnTargetDeleted(object sender, CoreObjectEventArgs e)
        {
            ResetCachedTargetData();

            this.m_FeatureSetProvider = null;
            IsTargetDeleted = true;
        }

        #region ITargetInfoContainer

        private readonly ICoreExtensionServiceFacade m_CoreServiceFacade;
        private readonly ITargetInfoCacheInternal m_CacheDlc;
        private readonly TargetEnvironment m_TargetEnvironment;
        private ICoreObjectEvents? m_OmsTarget;
        /// <summary>
        /// Ad-hoc services keyed by the static type argument used in AddService; created on the
        /// first add and discarded by ResetCachedTargetData.
        /// </summary>
        private PEDictionary<Type, object>? m_Services;
        /// <summary>
        /// Supported version range from the data provider; CheckOnlineVersion rejects online
        /// compatibility versions outside it.
        /// </summary>
        private ProjectVersion m_MinimalSupportedVersion;
        private ProjectVersion m_MaximalSupportedVersion;
        private IMDDService m_MDD;
        private IMDDServiceFactory m_MDDFactory;
        /// <summary>
        /// Registration cookie from CreateSpecificMDDServiceInstance, needed to unregister that
        /// instance in ResetCachedTargetData.
        /// </summary>
        private int m_MDDCookie;
        private VelvoTroVersionInfo m_VersionInfo;

        private VelvoTroLibTargetAccess? m_LibraryAccessor;
        private IFeatureSetProvider? m_FeatureSetProvider;
        private ICoreObject? m_ProgramBlocksFolder;
        private ICoreObject? m_ProgramInfo;
        /// <summary>
        /// Cached compatibility version; the CompatibilityVersion getter treats
        /// c_InvalidProjectVersion and ProjectVersion.None as not yet loaded.
        /// </summary>
        private ProjectVersion m_CompatibilityVersion;
        /// <summary>
        /// Undefined means not yet computed; the HSystem getter fills it lazily.
        /// </summary>
        private HSystem m_HSystem;
        /// <summary>
        /// Null until GetSupportState computes it; m_ProhibitedReason holds the matching message,
        /// if there is one.
        /// </summary>
        private ProhibitedActions? m_ProhibitedActions;
        private IMessageCell? m_ProhibitedReason;

        private DlcLocater DlcLocater { get; }

        public ICoreObject? ControllerTarget { get; private set; }

        public bool IsSupported => CheckIsSupported();

        /// <summary>
        /// A missing target counts as writable.
        /// </summary>
        public bool IsReadonly => ControllerTarget != null && ControllerTarget.IsReadOnly;

        /// <summary>
        /// IsClassicPLC and IsPlusPLC are both false when version info is unavailable, so one is
        /// not simply the negation of the other.
        /// </summary>
        public bool IsClassicPLC => this.VersionInfo != null && this.VersionInfo.IsClassicPLC;

        public bool IsPlusPLC => this.VersionInfo != null && !this.VersionInfo.IsClassicPLC;

        public PlcScope PlcScope => this.VersionInfo?.PlcScope ?? PlcScope.None;

        public string Name
        {
            get
            {
                //TargetInfoContainer might have ControllerTarget==null, if not set to a real controller
                if (ControllerTarget != null)
                {
                    return ControllerTarget.GetName();
                }
                else
                {
                    return " <SystemLibrary>";
                }
            }
        }

        /// <summary>
        /// Lazily builds version info from the target's hardware-configuration PLC info. When none
        /// is available the result stays null and the provider is queried again on each access;
        /// with no controller it returns null without caching anything.
        /// </summary>
        public VelvoTroVersionInfo VersionInfo
        {
            get
            {
                if (ControllerTarget == null)
                {
                    return null;
                }

                if (m_VersionInfo == null)
                {
                    ITargetInfoDataProvider targetInfoDataProvider = OfflineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(ControllerTarget);
                    PlcHwcnInfo plcInfo;
                    m_VersionInfo = targetInfoDataProvider.TryGetPlcHwcnInfo(out plcInfo) ? new PlcVersionInfo(ControllerTarget, plcInfo) : null;
                }

                return m_VersionInfo;
            }
            // Lets internal callers inject version info directly, bypassing the lazy load.
            internal set  
            {
                m_VersionInfo = value;
            }
        }

        public string? SubType => this.ControllerTarget?.GetCoreSubtype();

        #region Feature Set

        /// <summary>
        /// Delegates to FeatureSetProvider, so with no controller a fresh default provider answers
        /// each call.
        /// </summary>
        public TFeatureSet GetFeatureSet<TFeatureSet>() where TFeatureSet : class, IFeatureSet => this.FeatureSetProvider.GetFeatureSet<TFeatureSet>();

        #endregion

        public VelvoTroLibTargetAccess PlcLibrary
        {
            get
            {
                // Caches the accessor only when it is non-null; with no controller the expression
                // yields null and is evaluated again on the next access.
                return m_LibraryAccessor ?? (m_LibraryAccessor = this.ControllerTarget == null ? null : m_CoreServiceFacade.GetCommonService<VELVOTROLibraryServiceInternal>(this.ControllerTarget).CreateTargetAccessor(this));
            }
        }

        /// <summary>
        /// Creates and registers a target-specific MDD instance on first use, keeping the factory
        /// and cookie for the unregistration in ResetCachedTargetData.
        /// </summary>
        public IMDDService MDD
        {
            get
            {
                if (m_MDD == null)
                {
                    m_MDDFactory = m_CoreServiceFacade.GetCommonService<IMDDServiceFactory>(ControllerTarget);
                    m_MDD = m_MDDFactory.CreateSpecificMDDServiceInstance(ControllerTarget, out m_MDDCookie);
                }
                return m_MDD;
            }
        }

        /// <summary>
        /// Factory, Lookup and Services each return a new wrapper on every access; none of them is
        /// cached.
        /// </summary>
        public IBlockFactory Factory => new BlockCreator(this);

        public IBlockLookup Lookup => new Siemens.Welrator.Lang.Blocks.DOL.BlockLookup(this);

        public ICommonServices Services => new Siemens.Welrator.Lang.Blocks.DOL.CommonServices(DlcLocater);

        /// <summary>
        /// Services are keyed by typeof(T), the static type argument rather than the runtime type:
        /// AddService&lt;IFoo&gt;(impl) is found by TryGetService&lt;IFoo&gt;() but not by
        /// TryGetService of the concrete class. Null is rejected. Disposable services are disposed
        /// by the container when caches are reset or the service is removed.
        /// </summary>
        public void AddService<T>(T service) where T : class
        {
            if(service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            if(this.m_Services == null)
            {
                this.m_Services = new PEDictionary<Type, object>();
            }

            this.m_Services.Add(typeof(T), service);
        }

        public T? TryGetService<T>() where T : class
        {
            if (this.m_Services == null)
            {
                return null;
            }

            this.m_Services.TryGetValue(typeof(T), out object? svc);
            // The cast holds because AddService stores only values of T under typeof(T); a missing
            // entry leaves svc null and null is returned.
            return (T?)svc;
        }

        /// <summary>
        /// Disposes the service first if it implements IDisposable, then removes the entry; with no
        /// registered services this is a no-op.
        /// </summary>
        public void RemoveService<T>() where T : class
        {
            if (this.m_Services == null)
            {
                return;
            }

            if (TryGetService<T>() is IDisposable disp)
            {
                disp.Dispose();
            }

            this.m_Services.Remove(typeof(T));
        }

        /// <summary>
        /// With no controller a new default provider is returned on every call and not cached;
        /// otherwise one target-bound provider is cached until UpdateData or target deletion clears
        /// it.
        /// </summary>
        public IFeatureSetProvider FeatureSetProvider
        {
            get
            {
                if (ControllerTarget == null)
                {
                    return new FeatureSetProvider();
                }

                return m_FeatureSetProvider ?? (this.m_FeatureSetProvider = this.ControllerTarget == null ? new FeatureSetProvider() : new FeatureSetProvider(this.ControllerTarget));
            }
        }

        /// <summary>
        /// The system folder of the given kind below the controller target, or below the given software unit; null where
        /// there is none. The system resources (system blocks) lie in the program blocks folder, the system library blocks
        /// (program resources) in them, and the system data types in the data types folder.
        /// </summary>
        public ICoreObject GetFolder(SplFolder folder, ISwUnit belowUnit = null)
        {
            // Folders are resolved below the software unit's core object when a unit is given,
            // otherwise below the controller target; a unit that yields no ICoreObject service
            // gives null as well.
            ICoreObject folderParent = belowUnit == null ? ControllerTarget : belowUnit.GetService(typeof(ICoreObject)) as ICoreObject;
            if (folderParent == null)
            {
                return null;
            }
            // The first four kinds are direct folder lookups. The last three recurse to their
            // parent folder and search its aggregated elements by subtype, so a missing level
            // anywhere in the chain yields null; SystemLibraryBlocks, for example, goes
            // ProgramBlocks, then SystemBlocksFolder below it, then ProgramResourcesFolder below
            // that.
            switch (folder)
            {
                case SplFolder.ProgramBlocks:
                    return folderParent.GetIepclFolder("ProgramBlocksFolder", false);
                case SplFolder.DataTypes:
                    return folderParent.GetIepclFolder("ControllerDataTypeFolder", false);
                case SplFolder.TechnologicalObjects:
                    return folderParent.GetIepclFolder("TechnologicalParamFolder", false);
                case SplFolder.Units:
                    return folderParent.GetIepclFolder("ProgramUnitsFolder", false);
                case SplFolder.SystemResources:
                    return GetFolder(SplFolder.ProgramBlocks, belowUnit)?.FindBySubType(FolderData.AggregatedElements, "SystemBlocksFolder");
                case SplFolder.SystemLibraryBlocks:
                    return GetFolder(SplFolder.SystemResources, belowUnit)?.FindBySubType(FolderData.AggregatedElements, "ProgramResourcesFolder");
                case SplFolder.SystemResourcesDatatypes:
                    return GetFolder(SplFolder.DataTypes, belowUnit)?.FindBySubType(FolderData.AggregatedElements, "SystemDataTypeFolder");
                default:
                    throw new ArgumentOutOfRangeException(nameof(folder));
            }
        }

        /// <summary>
        /// Cached once found; a null lookup is repeated on the next access.
        /// </summary>
        public ICoreObject? ProgramBlocksFolder => m_ProgramBlocksFolder ?? (m_ProgramBlocksFolder = GetFolder(SplFolder.ProgramBlocks, null));

        /// <summary>
        /// Takes the first object linked from the program blocks folder through the
        /// program-information relation; null if the folder or link is missing, and retried on the
        /// next access.
        /// </summary>
        public ICoreObject? ProgramInfo => m_ProgramInfo ?? (this.m_ProgramInfo = this.ProgramBlocksFolder?.GetFirstLinkedObject(ProgramInformationSourceData.InRelations.FolderData2ProgramInformationSourceData));

        public ProjectVersion CompatibilityVersion
        {
            get
            {
                // Reloads from the offline provider when the cached value is the invalid sentinel
                // or None. Without a controller the sentinel itself is returned and nothing is
                // cached.
                if ((int) m_CompatibilityVersion == c_InvalidProjectVersion || m_CompatibilityVersion == ProjectVersion.None)
                {
                    if (ControllerTarget == null)
                    {
                        return unchecked((ProjectVersion)c_InvalidProjectVersion);
                    }

                    ITargetInfoDataProvider targetInfoDataProvider = OfflineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(ControllerTarget);
                    m_CompatibilityVersion = targetInfoDataProvider.GetCompatibilityVersion();
                }

                return m_CompatibilityVersion;
            }
        }

        /// <summary>
        /// Fixed to c_CurrentProjectVersion and independent of the target, unlike
        /// CompatibilityVersion, which is read from the target.
        /// </summary>
        public ProjectVersion ProjectVersion => c_CurrentProjectVersion;

        /// <summary>
        /// A safety PLC must be in the classifier's domain; classic PLCs need nothing more, while
        /// other PLCs must also have the PlcSupported domain property.
        /// </summary>
        public bool IsSafetyPlc
        {
            get
            {
                IClassifier classifier = this.m_CoreServiceFacade.GetCommonService<IClassifier>(this.ControllerTarget);
                return classifier.IsInDomain(this.ControllerTarget) == ClassifierResult.Yes && (this.IsClassicPLC || classifier.HasDomainProperty(this.ControllerTarget, "PlcSupported") == ClassifierResult.Yes);
            }
        }

        /// <summary>
        /// False when no SPL software target is found for the controller.
        /// </summary>
        public bool IsVPlc => DomainEntityAccess.Instance.TryGetSplSwTarget(this.ControllerTarget)?.IsVPlc ?? false;

        /// <summary>
        /// Cached after the first computation; ResetCachedTargetData puts it back to Undefined.
        /// </summary>
        public HSystem HSystem
        {
            get
            {
                if (m_HSystem == HSystem.Undefined)
                {
                    m_HSystem = GetHSystem();
                }
                return m_HSystem;
            }
        }

        /// <summary>
        /// Asks the hardware-configuration DLC whether the target belongs to an H-system. A member
        /// with redundancy id 1 is the standby controller and any other id the system controller;
        /// ids 1 and 2 give StandbyController and SystemController respectively.
        /// </summary>
        private HSystem GetHSystem()
        {
            IHSystemInformation hSystemInformation = DlcLocater.LoadDlc<IHSystemInformation>("Siemens.Welrator.HwConfiguration.BusinessLogic.HSystemInformation");

            if (!hSystemInformation.IsHSystem(ControllerTarget))
            {
                return HSystem.NoRedundancy;
            }

            return hSystemInformation.GetRedundancyId(ControllerTarget) == 1 ? HSystem.StandbyController : HSystem.SystemController;
        }

        /// <summary>
        /// Classic PLCs get no unit manager; for other PLCs it comes from the unit service and may
        /// still be null.
        /// </summary>
        public ISwUnitManager UnitManager => this.IsClassicPLC ? null : this.m_CoreServiceFacade.GetUnitService<ISplSwUnitManager>(ControllerTarget);

        /// <summary>
        /// An NA environment (no target, or a Library scope that matched no other case) rules units
        /// out, as does a missing unit manager.
        /// </summary>
        public bool SupportsUnits => this.m_TargetEnvironment != TargetEnvironment.NA && UnitManager != null;

        /// <summary>
        /// The short-circuit ensures UnitManager was non-null when checked; the getter is evaluated
        /// again for GetUnits.
        /// </summary>
        public bool HasUnits => this.SupportsUnits && UnitManager.GetUnits(true).Count != 0;

        /// <summary>
        /// Any environment whose enum value is at or above OnlineProject counts as online, so the
        /// declaration order of TargetEnvironment decides which environments are online.
        /// </summary>
        public bool IsOnline => Environment >= TargetEnvironment.OnlineProject;

        public bool IsOffline => !IsOnline;

        public TargetEnvironment Environment => m_TargetEnvironment;

        /// <summary>
        /// Only card reader environments are classified; everything else returns None without
        /// inspecting the target.
        /// </summary>
        public CardReaderType GetCardReaderType()
        {
            return (Environment == TargetEnvironment.CardReader) ? GetCardReaderType(ControllerTarget) : CardReaderType.None;
        }

        /// <summary>
        /// Classifies a card reader slot first by its core subtype and, failing that, by the prefix
        /// of its object scope path. Objects that are not card reader slots return None; a subtype
        /// such as BlockFileSystem.MMC maps directly to MicroMemoryCard.
        /// </summary>
        public static CardReaderType GetCardReaderType(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (!controllerTarget.IsTypeOf(typeof(CardReaderSlotData).FullName))
            {
                return CardReaderType.None;
            }

            string subtype = controllerTarget.GetCoreSubtype()!;

            if (subtype == "WindowsFileSystem")
            {
                return CardReaderType.SdCard;
            }
            if (subtype == "BlockFileSystem.MC")
            {
                return CardReaderType.MemoryCard;
            }
            if (subtype == "BlockFileSystem.MMC")
            {
                return CardReaderType.MicroMemoryCard;
            }

            // from here on old workers comes in use
            IObjectScopeProvider? access = controllerTarget.GetCoreService(typeof(IObjectScopeProvider)) as IObjectScopeProvider;
            // Without a scope provider or scope path the card type cannot be told and None is
            // returned.
            var scope = access?.ScopePath;
            if (scope == null)
            {
                return CardReaderType.None;
            }

            // Scope prefixes are tested in the order SD card, micro memory card, memory card, and
            // the first match wins; a path matching none of them returns None.
            if (scope.StartsWithScopeTypes(s_SdCardScopes))
            {
                return CardReaderType.SdCard;
            }

            // For MMC card we add specific subpath for distinction
            if (scope.StartsWithScopeTypes(s_MicroMemoryCardScope))
            {
                return CardReaderType.MicroMemoryCard;
            }

            if (scope.StartsWithScopeTypes(s_MemoryCardScope))
            {
                return CardReaderType.MemoryCard;
            }

            return CardReaderType.None;
        }

        #endregion

        #region ITargetInfoContainerInternal

        public bool IsTargetDeleted { get; private set; }

        /// <summary>
        /// Raised by FireTargetInfoContainerChanged at the end of every UpdateData.
        /// </summary>
        public event TargetInfoChanged? TargetInfoChanged;

        /// <summary>
        /// Replaces the target data from the provider: controller, compatibility version, supported
        /// version range and version info. The feature set provider is dropped and
        /// ResetCachedTargetData clears support state, redundancy role, MDD and services before
        /// listeners are notified, so handlers already see the new values. The readonly environment
        /// is not derived again.
        /// </summary>
        public void UpdateData([System.Diagnostics.CodeAnalysis.AllowNull] ITargetInfoDataProvider dataProvider)
        {
            ControllerTarget = dataProvider.ControllerTarget;
            m_CompatibilityVersion = dataProvider.GetCompatibilityVersion();
            m_MinimalSupportedVersion = dataProvider.GetMinimalSupportedVersion();
            m_MaximalSupportedVersion = dataProvider.GetMaximalSupportedVersion();
            m_FeatureSetProvider = null;
            PlcHwcnInfo plcInfo;
            m_VersionInfo = dataProvider.TryGetPlcHwcnInfo(out plcInfo) ? new PlcVersionInfo(ControllerTarget, plcInfo) : null;

            ResetCachedTargetData();
            FireTargetInfoContainerChanged();
        }

        #endregion

        #region Support

        /// <summary>
        /// Decision order: no controller counts as supported; the system controller of an H-system
        /// is supported only online; a target flagged IECPLDisabled is unsupported; otherwise
        /// version info must exist with a PlcScope other than None. GetHSystem is called directly
        /// here, not through the cached HSystem property.
        /// </summary>
        public bool CheckIsSupported()
        {
            ICoreObject? target = this.ControllerTarget;
            if (target == null)
            {
                return true; //  Check is skipped in case controller is not set
            }

            if (GetHSystem() == HSystem.SystemController)
            {  // if the target is a redundant plc and if we are offline then the compile should be prohibeted
                return !IsOffline;
            }

            if (target.GetExpandoAttribute<bool>("IECPLDisabled"))
            {   // important if the target is a standby, this flag is set to a member of a redundancy.
                // it means compile is only allowed after the controller has been added to a redundancy.
                return false;
            }

            return this.VersionInfo != null && this.VersionInfo.PlcScope != PlcScope.None;
        }

        /// <summary>
        /// For an offline system controller of an H-system, deletes every folder linked to the
        /// target and sets the IECPLDisabled flag that CheckIsSupported reads. Online or
        /// non-redundant targets are left untouched.
        /// </summary>
        public void RemoveAllFoldersAndDisableSplIfPlcIsRedundant()
        {
            ICoreObject? target = this.ControllerTarget;
            if (target == null)
            {
                return;
            }

            if (GetHSystem() == HSystem.SystemController && IsOffline)
            {
                RemoveAllFoldersFromPlc(target);
                target.SetExpandoAttribute("IECPLDisabled", true);
            }
        }

        private static void RemoveAllFoldersFromPlc(ICoreObject controllerTarget)
        {
            // Collects linked folders without failing when none exist; ToArray copies them so the
            // deletion does not run over the live collection, and the using block disposes that
            // collection.
            using (var folders = controllerTarget.GetLinkedObjects(FolderParentData.Folders, GetLinkedObjectsFlags.NoErrorIfNotFound))
            {
                controllerTarget.Context.DeleteObjects(folders.ToArray());
            }
        }

        /// <summary>
        /// Computes the prohibited actions once and caches them until ResetCachedTargetData. The
        /// reason is handed out as a fresh copy on each call, so callers never hold the cached
        /// message cell.
        /// </summary>
        public ProhibitedActions GetSupportState(out IMessageCell? reason)
        {
            if(false == m_ProhibitedActions.HasValue)
            {
                m_ProhibitedActions = UpdateSupportState();
            }
            ProhibitedActions prohibit = m_ProhibitedActions.Value;
            reason = this.CloneReason();
            return prohibit;
        }

        private ProhibitedActions UpdateSupportState()
        {
            // Missing products prohibit every action, and the online version check is not reached.
            if (this.VersionInfo != null && !this.VersionInfo.IsPlcSupported)
            {
                this.m_ProhibitedReason = ReleaseManagementUtils.CreateMissingProductsMessageCell(this);
                return ProhibitedActions.All;
            }

            if (this.IsPlusPLC && this.IsOnline)
            {
                // The out argument writes straight into m_ProhibitedReason, so the reason is
                // cached together with the result; when the version is in range the field ends up
                // null.
                ProhibitedActions probhibitedActions = CheckOnlineVersion(this.CompatibilityVersion, out this.m_ProhibitedReason);
                if(probhibitedActions != ProhibitedActions.None)
                {
                    return probhibitedActions;
                }
            }

            this.m_ProhibitedReason = null;
            return ProhibitedActions.None;
        }

        /// <summary>
        /// Builds a new message cell with the same ids, title, location and parameters through the
        /// feedback service; null when there is no reason or no feedback service.
        /// </summary>
        private IMessageCell? CloneReason()
        {
            if(m_ProhibitedReason == null)
            {
                return null;
            }
            MessageCellParameters messageCellParameters = new MessageCellParameters(this.m_ProhibitedReason.LocationNavigator, this.m_ProhibitedReason.DynamicParameters);
            return this.Services.Feedback?.CreateMessageCell(this.m_ProhibitedReason.Id.ServiceId, this.m_ProhibitedReason.Id.MessageId, this.m_ProhibitedReason.Title, messageCellParameters);
        }

        /// <summary>
        /// Prohibits all actions when the online version lies outside the inclusive range from
        /// m_MinimalSupportedVersion to m_MaximalSupportedVersion, so a version equal to either
        /// bound is accepted. The feedback message reports the maximal version.
        /// </summary>
        private ProhibitedActions CheckOnlineVersion(ProjectVersion onlineVersion, out IMessageCell? reason)
        {
            if(onlineVersion < this.m_MinimalSupportedVersion || onlineVersion > this.m_MaximalSupportedVersion)
            {
                OnlineCompatibility.CreateInvalidVersionFeedbackMessageCell(this, onlineVersion, this.m_MaximalSupportedVersion, out reason);
                return ProhibitedActions.All;
            }

            reason = null;
            return ProhibitedActions.None;
        }

        #endregion

        #region ITargetVersionPackageUpdater
        /// <summary>
        /// PackageContainerService and ReleaseManagementService are resolved on each access for the
        /// current controller and are null without one; the methods below reach them only after
        /// checking ControllerTarget.
        /// </summary>
        private IPackageContainerService PackageContainerService
        {
            get
            {
                return this.ControllerTarget != null
                    ? this.m_CoreServiceFacade.GetCommonService<IPackageContainerService>(this.ControllerTarget)
                    : null;
            }
        }

        private IReleaseManagementService ReleaseManagementService
        {
            get
            {
                return this.ControllerTarget != null
                    ? this.m_CoreServiceFacade.GetCommonService<IReleaseManagementService>(this.ControllerTarget)
                    : null;
            }
        }

        /// <summary>
        /// Attaches the language package container matching the project's compatibility version and
        /// this PLC's scope to the controller itself, at package version 2.0.0.0.0. Does nothing
        /// without a controller.
        /// </summary>
        void ITargetVersionPackageUpdater.UpdateVersionPackage()
        {
            if (ControllerTarget == null)
            {
                return;
            }

            // Here the controller itself must accept package containers, whereas the methods below
            // check the related object.
            if (m_CoreServiceFacade.GetService<IPackageContainerSupport>(this.ControllerTarget) == null)
            {
                throw new InvalidOperationException();
            }

            string pcName = ReleaseManagementUtils.CalculatePackageContainer(BlockLogic.FeatureSetProvider.GetProjectCompatibilityFeatureSet(ControllerTarget.GetWorkingContext()).ProjectVersion(), this.VersionInfo!.PlcScope);

            ((ITargetVersionPackageUpdater)this).AddPackageContainer(ControllerTarget, pcName, new PackageVersion("2.0.0.0.0"));
        }

        /// <summary>
        /// Adds the named container to an object under this controller and refreshes product
        /// versions for that object. The object must lie under the same target and support
        /// containers, and the container definition must exist, otherwise InvalidOperationException
        /// is thrown.
        /// </summary>
        void ITargetVersionPackageUpdater.AddPackageContainer(ICoreObject relatedObject, string pcName, PackageVersion pcVersion)
        {
            if (ControllerTarget == null)
            {
                return;
            }

            if (ControllerTarget != relatedObject.GetTarget())
            {
                throw new InvalidOperationException("Invalid operation: related object resides under different target!");
            }

            IPackageContainerSupport packageContainerSupport = m_CoreServiceFacade.GetService<IPackageContainerSupport>(relatedObject);
            if (packageContainerSupport == null)
            {
                throw new InvalidOperationException("Invalid operation: related object doesn't support package container");
            }

            IPackageContainer? packageContainer = null;
            if (this.PackageContainerService.PackageContainerExists(pcName, pcVersion))
            {
                packageContainer = PackageContainerService.GetPackageContainer(pcName, pcVersion);
            }

            if (packageContainer == null)
            {
                throw new InvalidOperationException("Missing package container definition for " + pcName);
            }

            packageContainerSupport.Add(packageContainer);
            ReleaseManagementService.UpdateProductVersions(new[] { relatedObject });
        }

        /// <summary>
        /// Validates like AddPackageContainer, but first detaches every attached container whose
        /// name has the language-package prefix and differs from pcName, so other versions of that
        /// package family give way to the requested one.
        /// </summary>
        void ITargetVersionPackageUpdater.UpdatePackageContainer(
            ICoreObject relatedObject, string pcName, PackageVersion pcVersion)
        {
            if (ControllerTarget == null)
            {
                return;
            }

            if (ControllerTarget != relatedObject.GetTarget())
            {
                throw new InvalidOperationException("Invalid operation: related object resides under different target!");
            }

            IPackageContainerSupport packageContainerSupport = m_CoreServiceFacade.GetService<IPackageContainerSupport>(relatedObject);
            if (packageContainerSupport == null)
            {
                throw new InvalidOperationException("Invalid operation: related object doesn't support package container");
            }

            IPackageContainer? packageContainer = null;
            if (this.PackageContainerService.PackageContainerExists(pcName, pcVersion))
            {
                packageContainer = PackageContainerService.GetPackageContainer(pcName, pcVersion);
            }

            if (packageContainer == null)
            {
                throw new InvalidOperationException("Missing package container definition for " + pcName);
            }

            //  Remove all existing Siemens.Welrator.Lang.x.y.z package containers
            IEnumerable<IPackageContainer> toRemove = packageContainerSupport.Where(attachedPc => attachedPc.Name.StartsWith("Siemens.Welrator.Lang.")).Where(attachedPc => !attachedPc.Name.Equals(pcName)).ToList();
            // toRemove was materialized with ToList, so removing entries here does not alter the
            // sequence being iterated.
            foreach (IPackageContainer package in toRemove)
            {
                packageContainerSupport.Remove(package);
            }

            //  Add the new package container
            packageContainerSupport.Add(packageContainer);
            ReleaseManagementService.UpdateProductVersions(new[] { relatedObject });
        }

        /// <summary>
        /// Validates like the other package methods, so a missing definition throws instead of
        /// returning. Returns true only when no attached container has pcName, compared
        /// case-insensitively; the version is not compared.
        /// </summary>
        bool ITargetVersionPackageUpdater.NeedsUpdatePackageContainer(ICoreObject relatedObject, string pcName, PackageVersion pcVersion)
        {
            if (ControllerTarget == null)
            {
                return false;
            }

            if (ControllerTarget != relatedObject.GetTarget())
            {
                throw new InvalidOperationException("Invalid operation: related object resides under different target!");
            }

            IPackageContainerSupport packageContainerSupport = m_CoreServiceFacade.GetService<IPackageContainerSupport>(relatedObject);
            if (packageContainerSupport == null)
            {
                throw new InvalidOperationException("Invalid operation: related object doesn't support package container");
            }

            IPackageContainer? packageContainer = null;
            if (this.PackageContainerService.PackageContainerExists(pcName, pcVersion))
            {
                packageContainer = PackageContainerService.GetPackageContainer(pcName, pcVersion);
            }

            if (packageContainer == null)
            {
                throw new InvalidOperationException("Missing package container definition for " + pcName);
            }

            return !packageContainerSupport.Where(attachedPc => attachedPc.Name.Equals(pcName, StringComparison.InvariantCultureIgnoreCase)).Any();
        }

        #endregion

        /// <summary>
        /// Clears caches and version info so both are rebuilt on the next access. The existing
        /// feature set provider is updated in place rather than discarded, so holders of that
        /// instance see the new device data; the cast expects the concrete FeatureSetProvider.
        /// </summary>
        internal void UpdateAfterDeviceChange()
        {
            ResetCachedTargetData();
            this.m_VersionInfo = null;

            if (null != this.m_FeatureSetProvider && null!=this.ControllerTarget)
            {
                ((FeatureSetProvider)this.m_FeatureSetProvider).Update(this.ControllerTarget);
            }
        }

        /// <summary>
        /// Maps the working-context scope to an environment. Offline scopes are refined by the
        /// target's environment object: none or a project gives Development, a copy-version block,
        /// type or document gives OfflineLibrary, and a library master copy (environment or target)
        /// gives LibraryMasterCopy. Anything else is NA in a Library scope and
        /// NotSupportedException otherwise; OnlineProject maps directly to OnlineProject and
        /// LifeList to OnlineScratchPad.
        /// </summary>
        internal static TargetEnvironment DeterminateEnvironment(ICoreObject target)
        {
            IWorkingContext workingContext = target.GetWorkingContext();
            switch (workingContext.Scope)
            {
                case "Project":
                case "Library":
                case "InvisibleProject":
                case "Hwcn/Temporary":
                case "Conversion":
                    ICoreObject env = target.GetEnvironment();
                    if (env == null)
                    {
                        return TargetEnvironment.Development;
                    }

                    IObjectTypeInfo ot = env.GetObjectType();
                    if (ot.IsTypeOf(ProjectData.FullName))
                    {
                        return TargetEnvironment.Development;
                    }

                    if (ot.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName) || ot.IsTypeOf(UserTypeDataByCopyVersionObject.FullName) || ot.IsTypeOf(DocumentDataByCopyVersionObject.FullName))
                    {
                        return TargetEnvironment.OfflineLibrary;
                    }

                    if (ot.IsTypeOf(Siemens.Automation.DomainModel.LibraryMasterCopyData.FullName) || target.IsTypeOf(Siemens.Automation.DomainModel.LibraryMasterCopyData.FullName))
                    {
                        return TargetEnvironment.LibraryMasterCopy;
                    }

                    // This branch is a workaround for a bug in Hwcn that creates the PCG nodes not with a Library working context, but with the project working context.
                    if (ot.IsTypeOf("Siemens.Welrator.PlcLanguages.Model.CodeBlockDataByCopyVersionObject")
                        || ot.IsTypeOf("Siemens.Welrator.PlcLanguages.Model.UserTypeDataByCopyVersionObject"))
                    {
                        return TargetEnvironment.OfflineLibrary;
                    }

                    if (workingContext.Scope == "Library")
                    {
                        return TargetEnvironment.NA;
                    }

                    throw new NotSupportedException($"WorkingContext scope {workingContext.Scope} is not supported for type '{ot.FullName}'");

                case "OnlineProject":
                    return TargetEnvironment.OnlineProject;
                case "CardReader":
                    return TargetEnvironment.CardReader;
                case "LifeList":
                    return TargetEnvironment.OnlineScratchPad;
                default:
                    throw new NotSupportedException($"WorkingContext scope {workingContext.Scope} is not supported");
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null check so a handler removed between check
        /// and call cannot cause a null invocation.
        /// </summary>
        internal void FireTargetInfoContainerChanged()
        {
            var handler = this.TargetInfoChanged;
            handler?.Invoke();
        }

        /// <summary>
        /// Feeds the DebuggerDisplay attribute with the name and environment.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private string ToDebuggerString()
        {
            return $"{this.Name}  [{this.Environment}]";
        }

        /// <summary>
        /// Calls are compiled only in DEBUG builds because of the Conditional attribute; each
        /// message is prefixed with the class name.
        /// </summary>
        [Conditional("DEBUG")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Trace(string format, params object[] args)
        {
            Debug.WriteLine(string.Format("TargetInfoContainer: {0}", string.Format(format, args)));
        }


        #region Private constants

        // Private constants

        private const string c_Persistence = "Persistence";

        /// <summary>
        /// Sentinel for an unknown compatibility version; see CompatibilityVersion.
        /// </summary>
        private const int c_InvalidProjectVersion = -257;

        /// <summary>
        /// Value reported by the ProjectVersion property.
        /// </summary>
        private const ProjectVersion c_CurrentProjectVersion = ProjectVersion.V21_00;

        /// <summary>
        /// Scope-path prefixes used by GetCardReaderType when the subtype did not identify the card
        /// type.
        /// </summary>
        private static readonly string[] s_SdCardScopes =
        {
            "Persistence", "CardReader", "WindowsFileSystem"
        };

        private static readonly string[] s_MicroMemoryCardScope =
        {
         //  CardReader       BlockFileSystem.MMC for micro memory card
            "Persistence", "CardReader", "MicroMemoryCard"
        };

        private static readonly string[] s_MemoryCardScope =
        {
            //  CardReader       BlockFileSystem.MC for memory card
            "Persistence", "CardReader", "MemoryCard"
        };

        #endregion
    }
}
