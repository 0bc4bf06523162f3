/*
 * Presents the business logic of one interface submodule to a UI client. Cycle-time members are
 * forwarded to the current default IO connector wrapper, while MRP domain, ring port, shared
 * device and AR count members read and write attributes on the submodule, its container, its ports
 * and its subnet domains. The constructor builds one wrapper per IO connector, with a null-object
 * wrapper as fallback, and resolves the sync and media-redundancy domain ACFs lazily. Client
 * handlers never reach the model directly: the model calls ClientEventHandler's Invoke methods,
 * and a reference count and a flag keep repeated registrations from subscribing twice. Link
 * changes and master-system notifications can swap the default connector, which raises
 * OnDefaultConnectorChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Model.Application;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.IntItf.IntItf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MRPDomainConsistencyChecker;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "<Pending>")]
    internal partial class PnIOIFDecentralBLWrapperPoc : IPnIOIFDecentralBLWrapper, IPnIOIFDecentralBLWrapperBase, IDisposable, IPnIOIFDecentralCycleTimesBLWrapper, INewPnIOIFDecentralBLWrapper
    {
        /// <summary>
        /// Assigned only in the constructor and set to null in Dispose.
        /// </summary>
        private IConfigBase m_SyncDomain;
        /// <summary>
        /// The ACF lookup runs on first use. Dispose sets this field to null, and
        /// ExecuteCytatoAndSlcSequence checks for that before doing anything.
        /// </summary>
        private Lazy<IAcfSyncDomain> m_AcfSyncDomain;
        private readonly IConfigBase m_InterfaceSubmodule;
        /// <summary>
        /// The media-redundancy domain found at construction. It is null when the interface has
        /// none, in which case MRPDomainName reads as empty.
        /// </summary>
        private IConfigBase m_MediaRedDomain;
        /// <summary>
        /// Lazily resolved ACF of the media-redundancy domain. It yields null when the interface
        /// has no such domain, which SecondLevelValidationRedundancyRole reports as no network.
        /// </summary>
        private Lazy<AcfMediaRedDomain> m_AcfMediaRedDomain;
        /// <summary>
        /// Names written through MRPDomainName are cut to this many characters, which is 64.
        /// </summary>
        private const int m_MRPDomainNameMaxLength = 0x40;

        /// <summary>
        /// Read in RegisterBLEventHandlers to decide whether only the default connector wrapper or
        /// every connector wrapper subscribes to business-logic events.
        /// </summary>
        private Lazy<bool> m_BelongsToPisdCapableDevice;
        /// <summary>
        /// All cycle-time members forward to this wrapper. It is never null after construction,
        /// because a null-object wrapper stands in when no default connector exists.
        /// ChangeDefaultConnector replaces it.
        /// </summary>
        private IPnIOIFDecentralIOConnectorBLWrapperInternal m_DefaultIOConnectorWrapper;
        /// <summary>
        /// Every connector wrapper this instance created, including the default. Wrappers are
        /// appended but never removed here, and Dispose disposes them all.
        /// </summary>
        private List<IPnIOIFDecentralIOConnectorBLWrapperInternal> m_IOConnectorWrappers;
        /// <summary>
        /// Computed by CalcAssignedConnectors. Caching stays off until RegisterBLEventHandlers
        /// runs; from then on the Notify methods invalidate the cached list.
        /// </summary>
        private ValueCache<List<IPnIOIFDecentralIOConnectorBLWrapperInternal>> m_AssignedConnectors;
        /// <summary>
        /// Holds at most two entries: index 0 is ring port 1 and index 1 is ring port 2.
        /// InitSelectedRingPortsCache reloads it from the model, and SetRingPortToValue edits it in
        /// place.
        /// </summary>
        private readonly List<IConfigObject> m_SelectedRingPortsCache;

        private bool m_IsDisposed;
        private bool m_BlEventsRegistered;
        private ClientEventHandler m_ClientHandler;
        /// <summary>
        /// Counts client calls of the five-argument RegisterEventHandlers. Attribute subscriptions
        /// are made when the count reaches 1 and removed when it drops from 1.
        /// </summary>
        private int m_ClientInterfaceEventRegistrations;

        /// <summary>
        /// Cached result for IsDevicePisdCapable, computed on first read and kept for the lifetime
        /// of the instance.
        /// </summary>
        private bool? m_IsDevicePisdCapable;

        public PnIOIFDecentralBLWrapperPoc(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            m_InterfaceSubmodule = interfaceSubmodule;
            // The domains are looked up once here. The ACF lookups below are deferred and use ?.,
            // so an interface without a domain simply gets a null ACF.
            m_SyncDomain = interfaceSubmodule.GetSyncDomainOfInterface();
            m_MediaRedDomain = interfaceSubmodule.GetMediaRedundancyDomainOfInterface();
            m_AcfSyncDomain = new Lazy<IAcfSyncDomain>(() => m_SyncDomain?.ConfigObject.AcfManager.GetAcfByName(nameof(AcfSyncDomain)) as IAcfSyncDomain);
            m_AcfMediaRedDomain = new Lazy<AcfMediaRedDomain>(() => m_MediaRedDomain?.ConfigObject.AcfManager.GetAcfByName(nameof(AcfMediaRedDomain)) as AcfMediaRedDomain);
            m_ClientHandler = new ClientEventHandler();

            m_IOConnectorWrappers = new List<IPnIOIFDecentralIOConnectorBLWrapperInternal>();
            // Every connector gets a wrapper, and the one whose core id matches the default
            // connector becomes the default. Example: connectors A and B with default B give two
            // wrappers, and the default field points to B's wrapper.
            var allConnectors = GetAllConnectors(interfaceSubmodule, out var defaultConnector);
            foreach (var connector in allConnectors)
            {
                var nioiodBLWrapper = new PnIOIFDecentralIoConnectorBlWrapper(this, connector.ConfigObject);
                m_IOConnectorWrappers.Add(nioiodBLWrapper);

                if (connector.ConfigObject.CoreObject.Id == defaultConnector?.ConfigObject.CoreObject.Id)
                    m_DefaultIOConnectorWrapper = nioiodBLWrapper;
            }

            // When no connector matched, a null-object wrapper is added so that forwarding members
            // need no null check.
            if (m_DefaultIOConnectorWrapper == null)
            {
                m_DefaultIOConnectorWrapper = new _Interface.NullPnIOIFDecentralIoConnectorBlWrapper(this);
                m_IOConnectorWrappers.Add(m_DefaultIOConnectorWrapper);
            }

            m_SelectedRingPortsCache = new List<IConfigObject>(2);

            m_BelongsToPisdCapableDevice = new Lazy<bool>(() => IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(m_InterfaceSubmodule.CoreObject));
            // With caching disabled, every read of AssignedConnectors recomputes the list until
            // RegisterBLEventHandlers switches caching on.
            m_AssignedConnectors = new ValueCache<List<IPnIOIFDecentralIOConnectorBLWrapperInternal>>(CalcAssignedConnectors, true)
            {
                CachingEnabled = false,
            };
        }

        /// <summary>
        /// Returns the submodule's IO devices plus the default connector when it is not already
        /// among them, so the constructor always builds a wrapper for the default. The existing
        /// comment below explains why that connector may be missing.
        /// </summary>
        private static List<IConfigObject> GetAllConnectors(IConfigBase interfaceSubmodule,
            out IConfigBase defaultConnector)
        {
            var allConnectors = interfaceSubmodule.GetIODevices();
            defaultConnector = FindDefaultConnector(interfaceSubmodule);

            // ObjectId.Null is used only when there is no default connector, and in that case the
            // condition below short-circuits before comparing ids.
            var defaultConnectorId = defaultConnector?.ConfigObject.CoreObject.Id ?? ObjectId.Null;
            if (defaultConnector != null  &&
                allConnectors.FirstOrDefault(a => a.ConfigObject.CoreObject.Id == defaultConnectorId) == null)
            {
                // either at time of wrapper creation we are still lagging behind with connection handling or this is a non controller scenario.
                // For non controller to display the Device Item properties, we must create a Wrapper Object.
                // So, if we lag behind with connector handling, we create a wrapper object under assumption that the connection will be established anyway lateron
                // or this connector is responsible for a deactivated connector (in the object manager)
                allConnectors.Add(defaultConnector);
            }

            return allConnectors;
        }

        /// <summary>
        /// Prefers the IO device returned for a null argument and falls back to the IO system
        /// connector of the submodule's config object. The result can still be null.
        /// </summary>
        private static IConfigBase FindDefaultConnector(IConfigBase interfaceSubmodule)
        {
            var defaultConnector = interfaceSubmodule.GetIODevice(null);
            if (defaultConnector == null)
            {
                defaultConnector = interfaceSubmodule.ConfigObject.GetIODeviceIOSystemConnector();
            }

            return defaultConnector;
        }

        /// <summary>
        /// The members down to SetAdjustableUpdateTime are plain forwards to the current default
        /// wrapper, so they follow it when ChangeDefaultConnector swaps it.
        /// </summary>
        public IConfigBase ControllerSubmodule => m_DefaultIOConnectorWrapper.ControllerSubmodule;

        public PnUpdateTimeMode UpdateTimeMode
        {
            get => m_DefaultIOConnectorWrapper.UpdateTimeMode;
            set => m_DefaultIOConnectorWrapper.UpdateTimeMode = value;
        }

        public string AutomaticUpdateTime => m_DefaultIOConnectorWrapper.AutomaticUpdateTime;

        public float UpdateTime => m_DefaultIOConnectorWrapper.UpdateTime;

        public float WatchdogTime => m_DefaultIOConnectorWrapper.WatchdogTime;

        public long WatchdogFactor => m_DefaultIOConnectorWrapper.WatchdogFactor;

        public IConfigBase IODevice => m_DefaultIOConnectorWrapper.IOConnector;

        public void InitUpdateTimeInNotAutomaticCase()
        {
            m_DefaultIOConnectorWrapper.InitUpdateTimeInNotAutomaticCase();
        }

        public List<NamedValue> GetUpdateTimes()
        {
            return m_DefaultIOConnectorWrapper.GetUpdateTimes();
        }

        protected virtual void UpdatePersistentSlcVariables()
        {
            //NOTE: does only exist within the base interfaces; otherwise the base gets called with this
            m_DefaultIOConnectorWrapper.UpdatePersistentSlcVariables();
        }

        public UpdateTimeError SecondLevelValidationModularUpdateTime(float inputValue)
        {
            return m_DefaultIOConnectorWrapper.SecondLevelValidationModularUpdateTime(inputValue);
        }

        public void SetFactorDepUpdateTime(bool value)
        {
            m_DefaultIOConnectorWrapper.SetFactorDepUpdateTime(value);
        }

        public void SetWatchdogFactor(long value)
        {
            m_DefaultIOConnectorWrapper.SetWatchdogFactor(value);
        }

        public string SecondLevelValidationWatchdogFactor(object inputValue)
        {
            return m_DefaultIOConnectorWrapper.SecondLevelValidationWatchdogFactor(inputValue);
        }

        public void UpdateUserAdjustedValuesDuringUndo()
        {
            m_DefaultIOConnectorWrapper.UpdateUserAdjustedValuesDuringUndo();
        }

        public void SetAdjustableUpdateTime(float value)
        {
            m_DefaultIOConnectorWrapper.SetAdjustableUpdateTime(value);
        }

        /// <summary>
        /// Removes the given delegates from the handler fields, then detaches the Invoke methods
        /// from the current default connector wrapper. The five MRP-related handlers go through the
        /// five-argument overload so that its registration count is decremented.
        /// </summary>
        public void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged,
            ConfigObjectEventHandler eHOnMrpDomainChanged,
            ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
            ConfigObjectEventHandler eHOnSelectedRingPortChanged,
            ConfigObjectEventHandler eHOnReductionRatioChanged,
            ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved,
            ConfigObjectEventHandler eHOnIrtSyncRoleChanged,
            Action<bool> refreshGUIAfterCytatoAndSlcSequence)
        {
            UnregisterEventHandlers(eHOnPnIoDeviceFSUPriorityChanged, eHOnMrpDomainChanged,
                eHOnMrpRoleChanged, eHOnAlternativeRedundancyChanged, eHOnSelectedRingPortChanged);

            m_ClientHandler.ReductionRatioChangedHandler -= eHOnReductionRatioChanged;
            m_ClientHandler.IoConnectorConnectionAddedHandler -= eHOnIoSystemAdded;
            m_ClientHandler.IoConnectorConnectionDeletedHandler -= eHOnIoSystemRemoved;
            m_ClientHandler.IrtSyncRoleChangedHandler -= eHOnIrtSyncRoleChanged;
            m_ClientHandler.AfterCytatoAndSlcSequenceHandler -= refreshGUIAfterCytatoAndSlcSequence;

            m_DefaultIOConnectorWrapper.UnregisterEventHandlers(
                m_ClientHandler.InvokeReductionRatioChangedHandler,
                m_ClientHandler.InvokeConnectionAddedHandler,
                m_ClientHandler.InvokeConnectionDeletedHandler,
                m_ClientHandler.InvokeIrtSyncRoleChangedHandler);
        }

        /// <summary>
        /// Makes sure BL events are registered first. It then stores the client delegates and gives
        /// the default connector wrapper the Invoke methods rather than the client delegates, so
        /// later client changes need no re-registration there.
        /// </summary>
        public void RegisterIrtEventhandlers(ConfigObjectEventHandler eHOnReductionRatioChanged,
            ConfigObjectEventHandler eHOnWatchdogFactorChanged,
            ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged,
            ConfigObjectEventHandler eHOnIrtSyncRoleChanged,
            Action<bool> refreshGUIAfterCytatoAndSlcSequence)
        {
            RegisterBLEventHandlers();

            m_ClientHandler.ReductionRatioChangedHandler += eHOnReductionRatioChanged;
            m_ClientHandler.WatchdogFactorChangedHandler += eHOnWatchdogFactorChanged;
            m_ClientHandler.IrtSyncRoleChangedHandler += eHOnIrtSyncRoleChanged;
            m_ClientHandler.PnUpdateTimeModeChangedHandler += eHOnPnUpdateTimeModeChanged;

            m_DefaultIOConnectorWrapper.RegisterIrtEventhandlers(
                m_ClientHandler.InvokeReductionRatioChangedHandler,
                m_ClientHandler.InvokeWatchdogFactorChangedHandler,
                m_ClientHandler.InvokePnUpdateTimeModeChangedHandler,
                m_ClientHandler.InvokeIrtSyncRoleChangedHandler);

            m_ClientHandler.AfterCytatoAndSlcSequenceHandler += refreshGUIAfterCytatoAndSlcSequence;
        }

        /// <summary>
        /// Combines the five-argument interface registration, which drives the reference count,
        /// with the connection and message handlers that the default connector wrapper raises.
        /// </summary>
        public void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged,
            ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
            ConfigObjectEventHandler eHOnSelectedRingPortChanged,
            ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved,
            Action<string, object[]> createMessage, Action<bool> refreshGUIAfterCytatoAndSlcSequence)
        {
            RegisterEventHandlers(eHOnPnIoDeviceFSUPriorityChanged, eHOnMrpDomainChanged,
                eHOnMrpRoleChanged, eHOnAlternativeRedundancyChanged, eHOnSelectedRingPortChanged);

            m_ClientHandler.IoConnectorConnectionDeletedHandler += eHOnIoSystemRemoved;
            m_ClientHandler.IoConnectorConnectionAddedHandler += eHOnIoSystemAdded;
            m_ClientHandler.CreateMessageHandler += createMessage;

            m_DefaultIOConnectorWrapper.RegisterEventHandlers(m_ClientHandler.InvokeConnectionAddedHandler, m_ClientHandler.InvokeConnectionDeletedHandler,
                m_ClientHandler.InvokeCreateMessageHandler);

            m_ClientHandler.AfterCytatoAndSlcSequenceHandler += refreshGUIAfterCytatoAndSlcSequence;
        }

        public uint NumberOfExternalIoControllers => GetNumberOfExternalIoControllers();

        /// <summary>
        /// Stored as an integer factor in steps of 0.03125: the default factor 32 reads as 1.0, and
        /// setting 2.0 writes 64. Convert.ToInt64 rounds halves to even, so 0.046875 gives the
        /// quotient 1.5 and stores 2.
        /// </summary>
        public float ExternalSendClock
        {
            get
            {
                return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoExternalSendClockFactor",
                           new AttributeAccessCode(), 32L) *
                       0.03125f;
            }
            set
            {
                InterfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIoExternalSendClockFactor",
                    Convert.ToInt64(value / 0.03125f));
            }
        }

        public IConfigBase SyncDomain => m_SyncDomain;

        public IConfigBase MrpDomain => m_MediaRedDomain;

        public IAcfSyncDomain AcfSyncDomain => m_AcfSyncDomain?.Value;

        public bool MrpSupported => InterfaceSubmodule.GetAnyAttribute("PnMrpSupported", false);

        /// <summary>
        /// Only the controller and device operating modes can report support; every other mode
        /// returns false.
        /// </summary>
        public bool SharedDeviceSupported
        {
            get
            {
                var operatingModeOfInterface = (PnIoOperatingMode)InterfaceSubmodule.GetAnyAttribute("PnIoOperatingMode", 0U);

                // In controller mode, a Sinamics interface reads its own shared-capable flag and a
                // CP container reads the interface's PnIoSharedDeviceSupported. Any other
                // container needs both the controller interface's assignment support and its own
                // PnIoSharedDeviceSupported.
                if (operatingModeOfInterface == PnIoOperatingMode.PnIoOperatingModeIoController)
                {
                    if (IsSinamicsDrive())
                        return InterfaceSubmodule.GetAnyAttribute("PnIoIDeviceSharedCapable", false);
                    var container = InterfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                    if (container == null)
                        return false;

                    if (DeviceItemType.IsCp(container))
                        return InterfaceSubmodule.GetAnyAttribute("PnIoSharedDeviceSupported", false);

                    var interFaceCore =
                        NavigationUtilities.GetControllerInterfaceOfDeviceInterface(InterfaceSubmodule.CoreObject);
                    // When no controller interface is found, this flag stays false and the result
                    // is false.
                    var sharedDeviceAssignSupported = false;
                    if (interFaceCore != null)
                        CoreAttributeAccess.GetAttribute(interFaceCore, "PnIoSharedDeviceAssignmentSupp", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out sharedDeviceAssignSupported, false, true);
                    return sharedDeviceAssignSupported &&
                           container.AttributeAccess.GetAnyAttribute("PnIoSharedDeviceSupported", new AttributeAccessCode(), false);
                }
                else if (operatingModeOfInterface == PnIoOperatingMode.PnIoOperatingModeIoDevice)
                {
                    return InterfaceSubmodule.GetAnyAttribute("PnIoSharedDeviceSupported", false);
                }

                return false;
            }
        }

        /// <summary>
        /// Matches a substring of the Subtype attribute, so an empty or missing Subtype gives
        /// false.
        /// </summary>
        private bool IsSinamicsDrive()
        {
            var tag = InterfaceSubmodule.GetAnyAttribute("Subtype", "");
            var isSinamicsEquipment = tag.Contains("Sinamics.CU.Interface");
            return isSinamicsEquipment;
        }

        public IAcfMediaRedDomain AcfMrpDomain => m_AcfMediaRedDomain.Value;

        public IConfigBase InterfaceSubmodule => m_InterfaceSubmodule;

        public bool AlternativeRedundancy
        {
            get => InterfaceSubmodule.GetAnyAttribute("PnAlternativeRedundancy", false);
            // Turning the flag on also resets PnMrpRole to Undefined, which reaches
            // OnMrpRoleChanged once BL events are registered. Turning it off leaves the role as it
            // is.
            set
            {
                InterfaceSubmodule.SetAnyAttribute("PnAlternativeRedundancy", value);
                if (value)
                {
                    InterfaceSubmodule.SetAnyAttribute("PnMrpRole", Convert.ToUInt32(PnMrpRole.Undefined));
                }
            }
        }

        public bool MrpDiagnosis
        {
            get => InterfaceSubmodule.GetAnyAttribute("PnMrpDiagnosis", false);
            set => InterfaceSubmodule.SetAnyAttribute("PnMrpDiagnosis", value);
        }

        public uint RedundancyRole
        {
            get => InterfaceSubmodule.GetAnyAttribute("PnMrpRole", 0U);
            set => InterfaceSubmodule.SetAnyAttribute("PnMrpRole", Convert.ToUInt32(value));
        }

        /// <summary>
        /// A read-only view over the live cache, so later edits to the cache show through an
        /// instance already handed out.
        /// </summary>
        public ReadOnlyCollection<IConfigObject> SelectedRingPorts => new ReadOnlyCollection<IConfigObject>(m_SelectedRingPortsCache);

        public string MRPDomainName
        {
            get
            {
                if (MrpDomain == null)
                {
                    return string.Empty;
                }

                return MrpDomain.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);
            }
            // A null value is ignored. Longer names are truncated, so a 70-character name keeps
            // its first 64 characters.
            set
            {
                if (value != null)
                {
                    var truncateName = value.Length > m_MRPDomainNameMaxLength ? value.Substring(0, m_MRPDomainNameMaxLength) : value;
                    MrpDomain.AttributeAccess.SetAnyAttribute("Name", truncateName);
                }
            }
        }

        /// <summary>
        ///     Register the client eventhandlers on the interface attributes
        ///     to be able to unregister them once the observer changes.
        /// </summary>
        /// <param name="eHOnPnIoDeviceFSUPriorityChanged"></param>
        /// <param name="eHOnMrpDomainChanged"></param>
        public void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged,
            ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
            ConfigObjectEventHandler eHOnSelectedRingPortChanged)
        {
            m_ClientHandler.PnIoDeviceFSUPriorityChangedHandler += eHOnPnIoDeviceFSUPriorityChanged;
            m_ClientHandler.MrpDomainChangedHandler += eHOnMrpDomainChanged;
            m_ClientHandler.MrpRoleChangedHandler += eHOnMrpRoleChanged;
            m_ClientHandler.AlternativeRedundancyChangedHandler += eHOnAlternativeRedundancyChanged;
            m_ClientHandler.SelectedRingPortChangedHandler += eHOnSelectedRingPortChanged;

            NotifyClientRegisteredInterfaceEvents();
        }

        public void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged,
            ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged)
        {
            m_ClientHandler.PnIoDeviceFSUPriorityChangedHandler -= eHOnPnIoDeviceFSUPriorityChanged;
            m_ClientHandler.MrpDomainChangedHandler -= eHOnMrpDomainChanged;
            m_ClientHandler.MrpRoleChangedHandler -= eHOnMrpRoleChanged;
            m_ClientHandler.AlternativeRedundancyChangedHandler -= eHOnAlternativeRedundancyChanged;
            m_ClientHandler.SelectedRingPortChangedHandler -= eHOnSelectedRingPortChanged;

            NotifyClientDeRegisteredInterfaceEvents();
        }

        /// <summary>
        /// Subscribing goes straight to the handler field and, unlike the two events below, does
        /// not register BL events.
        /// </summary>
        public event EventHandler<CytatoExecutedEventArgs> OnCytatoAndSlcSequenceExecuted
        {
            add => m_ClientHandler.CytatoAndSlcSequenceExecutedHandler += value;
            remove => m_ClientHandler.CytatoAndSlcSequenceExecutedHandler -= value;
        }

        /// <summary>
        /// Adding a subscriber registers BL events once, because the assigned-connector
        /// notifications depend on them. Removing a subscriber does not unregister them.
        /// </summary>
        public event EventHandler OnAssignedConnectorsChanged
        {
            add
            {
                m_ClientHandler.AssignedConnectorsChangedHandler += value;
                EnsureBLEventsRegistered();
            }
            remove => m_ClientHandler.AssignedConnectorsChangedHandler -= value;
        }

        public IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> Connectors => m_IOConnectorWrappers;
        public IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> AssignedConnectors => m_AssignedConnectors.Value;

        /// <summary>
        /// True only for a Pisd-capable device with more than one assigned connector; with one or
        /// no assigned connector it is false.
        /// </summary>
        public bool IsPisdUseCase => IsDevicePisdCapable && AssignedConnectors.Count() > 1;

        private bool IsDevicePisdCapable
        {
            get
            {
                if (!m_IsDevicePisdCapable.HasValue)
                {
                    m_IsDevicePisdCapable = InterfaceSubmodule != null
                                            && IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(InterfaceSubmodule.CoreObject);
                }

                return m_IsDevicePisdCapable.Value;
            }
        }

        /// <summary>
        /// Maps the connectors reported as assigned by IntegratedSharedIAndIoDeviceService back to
        /// this instance's wrappers by core id. Connectors without a wrapper are skipped, so the
        /// result can be shorter than the service's list.
        /// </summary>
        private List<IPnIOIFDecentralIOConnectorBLWrapperInternal> CalcAssignedConnectors()
        {
            var assignedConnectors = new List<IPnIOIFDecentralIOConnectorBLWrapperInternal>(1);

            var allConnectors = InterfaceSubmodule.CoreObject.GetIODevices();
            foreach (var connector in IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(allConnectors))
            {
                var connectorWrapper = GetConnectorBL(connector.Id);
                if (connectorWrapper != null)
                {
                    assignedConnectors.Add(connectorWrapper);
                }
            }

            return assignedConnectors;
        }

        public IPnIOIFDecentralIOConnectorBLWrapper DefaultConnector => m_DefaultIOConnectorWrapper;

        public event EventHandler OnDefaultConnectorChanged
        {
            add
            {
                m_ClientHandler.DefaultConnectorChangedHandler += value;
                EnsureBLEventsRegistered();
            }
            remove => m_ClientHandler.DefaultConnectorChangedHandler -= value;
        }

        IPnIOIFDecentralIOConnectorBLWrapper INewPnIOIFDecentralBLWrapper.GetConnectorBL(ObjectId id)
        {
            return GetConnectorBL(id);
        }

        /// <summary>
        /// Find the io Connector business logic corresponding to the configuration object, defined by its unique core Object Id.
        /// Please note, that the core object could be an Io System (master system case) or an Io Device(IO case). In the latter case, the connector is just the io device itself.
        /// </summary>
        /// <param name="id">unique core object id which belongs to an io device or an io system connector</param>
        /// <returns></returns>
        private IPnIOIFDecentralIOConnectorBLWrapperInternal GetConnectorBL(ObjectId id)
        {
            // A linear search by core id that returns null when no wrapper exists for that id.
            return m_IOConnectorWrappers.FirstOrDefault(a => a.IOConnector.CoreObject.Id == id);
        }

        public bool IsFastStartUpEnabled()
        {
            return m_DefaultIOConnectorWrapper.IsFastStartUpEnabled();
        }

        /// <summary>
        /// Sets needsConnectorCheck to true on every path. It returns false only when the container
        /// has the startup mode disabled, and true otherwise, including when there is no container.
        /// </summary>
        internal virtual bool IsFastStartUpEnabledOnInterface(out bool needsConnectorCheck)
        {
            needsConnectorCheck = true;

            var ac = new AttributeAccessCode();
            var container = InterfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);

            if (container != null && container.AttributeAccess.GetAnyAttribute("PnIoStartupModeDisabled", ac, false))
            {
                // If startup mode is disabled, then irt role on interface must be overruled.
                return false;
            }

            return true;
        }

        /// <summary>
        /// True as soon as any cached ring port reports a nonzero PnLinkStateDiagnosisCapability.
        /// An empty cache gives false.
        /// </summary>
        public bool SelectedRingPortsSupportDiagnosis()
        {
            var diagnosisSupported = false;

            var ac = new AttributeAccessCode();

            if (m_SelectedRingPortsCache != null)
            {
                foreach (var selectedPort in m_SelectedRingPortsCache)
                {
                    var capability = selectedPort.AttributeAccess.GetAnyAttribute("PnLinkStateDiagnosisCapability", ac.GetNew(), 0U);
                    if (capability != 0)
                    {
                        diagnosisSupported = true;
                        break;
                    }
                }
            }

            return diagnosisSupported;
        }

        /// <summary>
        /// Returns true when the requested ring port is not yet in the cache, for example ring port
        /// 2 while only one port is cached.
        /// </summary>
        public bool PnMrpSupportsRingConfig(int ringPortNumber)
        {
            var supported = true;

            if (ringPortNumber < 1 || ringPortNumber > 2)
            {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 1 or 2");
            }

            if (ringPortNumber <= m_SelectedRingPortsCache.Count)
            {
                supported = m_SelectedRingPortsCache[ringPortNumber - 1].AttributeAccess.GetAnyAttribute("PnMrpSupportsRingConfig", new AttributeAccessCode(), false);
            }

            return supported;
        }

        public List<NamedValue> GetWatchDogFactors(float updateTime)
        {
            return ((IPnIOIFDecentralCycleTimesBLWrapper)m_DefaultIOConnectorWrapper).GetWatchDogFactors(updateTime);
        }

        public List<NamedValue> GetWatchDogFactors()
        {
            return ((IPnIOIFDecentralCycleTimesBLWrapper)m_DefaultIOConnectorWrapper).GetWatchDogFactors();
        }

        /// <summary>
        /// Offers the values 0 through the maximum minus the internal ARs, inclusive. Example:
        /// PnIoMaxNumberOfAR 4 with 1 internal AR gives 0, 1, 2, 3. When internal ARs exceed the
        /// maximum only 0 is offered, and a maximum of 0 gives an empty list.
        /// </summary>
        public List<NamedValue> GetExternalIoControllerNumbers()
        {
            var numbers = new List<NamedValue>();

            var availableIoControllers = InterfaceSubmodule.GetAnyAttribute("PnIoMaxNumberOfAR", 1U);
            if (availableIoControllers == 0)
            {
                return numbers;
            }

            var currentlyUsedIOControllers = InterfaceSubmodule.GetAnyAttribute("PnIoNumberOfInternalARs",
                0U);

            uint maxExternalIoControllers = availableIoControllers >= currentlyUsedIOControllers
                ? availableIoControllers - currentlyUsedIOControllers
                : 0U;

            for (uint i = 0; i <= maxExternalIoControllers; ++i)
            {
                numbers.Add(new NamedValue(i.ToString(), i));
            }

            return numbers;
        }

        /// <summary>
        /// Offers the values from the use-case minimum up to the maximum minus the internal ARs,
        /// raised to the minimum when smaller. Example: minimum 2, maximum 4 and 3 internal ARs
        /// give 1, which is raised to 2, so the list holds only 2.
        /// </summary>
        public List<NamedValue> GetARNumbers()
        {
            var numbers = new List<NamedValue>();
            var minARNumberBasedOnUseCase = (uint)SharedIDeviceUiHelper.GetMinNumberOfARNumbersBasedOnUseCase(InterfaceSubmodule);

            var currentlyUsedIOControllers =
                InterfaceSubmodule.GetAnyAttribute("PnIoNumberOfInternalARs", 0U);

            var maxNumberOfAR = InterfaceSubmodule.GetAnyAttribute("PnIoMaxNumberOfAR", 1U);

            var finalNumberOfAR = maxNumberOfAR >= currentlyUsedIOControllers
                ? maxNumberOfAR - currentlyUsedIOControllers
                : 0U;

            if (finalNumberOfAR < minARNumberBasedOnUseCase)
                finalNumberOfAR = minARNumberBasedOnUseCase;

            for (uint i = minARNumberBasedOnUseCase; i <= finalNumberOfAR; ++i)
            {
                numbers.Add(new NamedValue(i.ToString(), i));
            }

            return numbers;
        }

        public List<NamedValue> GetSupportedMrpRoles()
        {
            var mrpBLWrapper = new PnBasicIFMrpBLWrapper(InterfaceSubmodule.CoreObject);
            return mrpBLWrapper.GetSupportedMrpRoles();
        }

        /// <summary>
        /// Returns null rather than an empty list when the interface has no subnet. Otherwise it
        /// returns name-to-name pairs for the subnet's domains of MRP type.
        /// </summary>
        public List<NamedValue> GetMrpDomainNames()
        {
            var mrpElements = new List<NamedValue>();
            var subNet = InterfaceSubmodule.GetSubnetFromInterfaceSubmodule();
            if (subNet == null)
            {
                return null;
            }

            var domainsInSubnet = subNet.LinkAccess.GetObjectCollection((int)SubnetData.Domains);
            foreach (var domain in domainsInSubnet)
            {
                var domainType =
                    domain.AttributeAccess.GetAnyAttribute("PnDomainType", new AttributeAccessCode(),
                        (byte)PnDomainType.Undefined);

                var domainName = domain.GetName();
                if (domainType == (byte)PnDomainType.Mrp)
                    mrpElements.Add(new NamedValue(domainName, domainName));
            }

            return mrpElements;
        }

        /// <summary>
        /// Matches domains by name and by MRP type, and logs a change only when the domain's ACF
        /// accepts the submodule. The loop keeps going after a match, so every MRP domain with that
        /// name is tried.
        /// </summary>
        public void SetDomainOnInterface(object name)
        {
            var subNet = InterfaceSubmodule.GetSubnetFromInterfaceSubmodule();
            if (subNet == null)
            {
                return;
            }

            var domainsInSubnet = subNet.LinkAccess.GetObjectCollection((int)SubnetData.Domains);
            foreach (var domain in domainsInSubnet)
            {
                var domainType =
                    domain.AttributeAccess.GetAnyAttribute("PnDomainType", new AttributeAccessCode(),
                        (byte)PnDomainType.Undefined);

                var domainName = domain.GetName();
                if (domainName != Convert.ToString(name) || domainType != (byte)PnDomainType.Mrp)
                    continue;

                var acf = domain.AcfManager.GetAcfByName(nameof(AcfMediaRedDomain)) as AcfMediaRedDomain;
                if (acf == null || !acf.AddInterfaceSubmodule(InterfaceSubmodule))
                    continue;

                MrpEventSource.Logger.GetDeviceLoggingData(InterfaceSubmodule.CoreObject, out var projectGuid, out var invariantName, out var orderNumber);

                MrpEventSource.Logger.MrpDomainChanged(projectGuid, invariantName, orderNumber, InterfaceSubmodule.CoreObject.Id.ToString(),
                    domain.ConfigObject.CoreObject.Id.ToString());
            }
        }

        public void SetRingPortToValue(int ringPortNumber, object value)
        {
            if (ringPortNumber < 1 || ringPortNumber > 2)
            {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 1 or 2");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var newPortId = value.ToString();

            string currentlySelectedPortId;
            string otherPortId;

            // With one cached port, both ids refer to that port, so either ring port number sees
            // it as its current port.
            if (m_SelectedRingPortsCache.Count > 0)
            {
                currentlySelectedPortId = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id.ToString();
                otherPortId = (m_SelectedRingPortsCache.Count < 2) ? m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id.ToString() : m_SelectedRingPortsCache[1].ConfigObject.CoreObject.Id.ToString();
            }
            else
            {
                currentlySelectedPortId = string.Empty;
                otherPortId = string.Empty;
            }

            // adapt config variables only if the content of a selection box has changed
            if ((ringPortNumber == 1 && newPortId == currentlySelectedPortId) || (ringPortNumber == 2 && newPortId == otherPortId))
            {
                return;
            }

            var portModules = InterfaceSubmodule.GetPortModules();

            IConfigObject selected1 = null, selected2 = null;
            var otherSelected = false;

            var ac = new AttributeAccessCode();

            // A single pass over the ports. selected1 becomes the port being replaced and
            // selected2 the newly chosen port. A default ring port held by the other ring port
            // number is marked selected again. The loop stops once all three are found.
            foreach (var port in portModules)
            {
                var foundId = port.ConfigObject.CoreObject.Id.ToString();

                var defaultRingPort = port.AttributeAccess.GetAnyAttribute("PnMrpIsDefaultRingPort", ac.GetNew(), false);

                if (ringPortNumber == 2 && foundId == otherPortId || ringPortNumber == 1 && foundId == currentlySelectedPortId)
                {
                    selected1 = port;
                }

                if (defaultRingPort)
                {
                    if ((ringPortNumber == 2 && foundId == currentlySelectedPortId) || (ringPortNumber == 1 && foundId == otherPortId))
                    {
                        port.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", true);
                        otherSelected = true;
                    }
                }

                if (foundId == newPortId)
                {
                    selected2 = port;
                }

                if (selected1 != null && selected2 != null && otherSelected)
                {
                    break;
                }
            }

            // The old port is deselected only when two distinct ports were cached. With one cached
            // port both ids are equal, so that port keeps its flag.
            if (currentlySelectedPortId != otherPortId)
            {
                selected1.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", false);
            }

            if (selected2 != null)
            {
                selected2.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", true);
            }

            // Ring port 1 goes to index 0, inserted while fewer than two ports are cached; ring
            // port 2 goes to index 1, or to index 0 when the cache is empty. Examples: cache [P1]
            // with ring port 2 set to P3 becomes [P1, P3], and cache [P1] with ring port 1 set to
            // P2 becomes [P2, P1].
            if (ringPortNumber == 1)
            {
                if (m_SelectedRingPortsCache.Count < 2)
                {
                    m_SelectedRingPortsCache.Insert(0, selected2);
                }
                else
                {
                    m_SelectedRingPortsCache[0] = selected2;
                }
            }
            else
            {
                if (m_SelectedRingPortsCache.Count == 1)
                {
                    m_SelectedRingPortsCache.Insert(1, selected2);
                }
                else if (m_SelectedRingPortsCache.Count == 0)
                {
                    m_SelectedRingPortsCache.Insert(0, selected2);
                }
                else
                {
                    m_SelectedRingPortsCache[1] = selected2;
                }
            }
        }

        /// <summary>
        /// Queries the model for the selected ring ports and rebuilds the cache when their count
        /// differs or a port is missing from it. Ring port 2 falls back to index 0 when only one
        /// port is cached, and an empty cache returns null.
        /// </summary>
        public IConfigObject GetRingPort(int ringPortNumber)
        {
            if (ringPortNumber < 1 || ringPortNumber > 2)
            {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 1 or 2");
            }

            var data = InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            data.Name = "GetSelectedRingPorts";
            InterfaceSubmodule.BaseActions.CallMethod(data);

            // When the model result is not a collection, the cache is used unchanged.
            if (data.Arguments["SelectedRingPorts"] is IConfigObjectCollection selectedPorts)
            {
                if (selectedPorts.Count != m_SelectedRingPortsCache.Count)
                {
                    InitSelectedRingPortsCache();
                }
                else
                {
                    foreach (var p in selectedPorts)
                    {
                        // One missing port triggers a rebuild. The loop then continues over the
                        // remaining ports, checking them against the rebuilt cache.
                        if (!m_SelectedRingPortsCache.Contains(p))
                        {
                            InitSelectedRingPortsCache();
                        }
                    }
                }
            }

            if (m_SelectedRingPortsCache.Count > 0)
            {
                return ringPortNumber == 2 && m_SelectedRingPortsCache.Count > 1
                    ? m_SelectedRingPortsCache[1]
                    : m_SelectedRingPortsCache[0];
            }

            return null;
        }

        /// <summary>
        /// Returns two option lists, one per ring port selector, built from ports that support ring
        /// config or are default ring ports. The cache is reloaded first so the check below sees
        /// the model's current selection.
        /// </summary>
        public List<NamedValue>[] FindRingPorts()
        {
            var ac = new AttributeAccessCode();

            var both = new List<NamedValue>();

            // Both array entries refer to the same list unless the split below makes a copy.
            var both2 = both;

            // refresh from core
            InitSelectedRingPortsCache();

            foreach (var port in InterfaceSubmodule.GetPortModules())
            {
                var supportsRingConfig = port.AttributeAccess.GetAnyAttribute("PnMrpSupportsRingConfig", ac.GetNew(), false);
                var isDefaultRingPort = port.AttributeAccess.GetAnyAttribute("PnMrpIsDefaultRingPort", ac.GetNew(), false);

                if (supportsRingConfig || isDefaultRingPort)
                {
                    both.Add(new NamedValue(port.ConfigObject.GetPortNameWithoutDeviceName(), port.CoreObject.Id.ToString()));
                }
            }

            // in case a port was disabled after it was selected
            if (m_SelectedRingPortsCache.Count == 2)
            {
                var p1SupportsRingConfig = m_SelectedRingPortsCache[0].AttributeAccess.GetAnyAttribute("PnMrpSupportsRingConfig", ac.GetNew(), false);
                var p2SupportsRingConfig = m_SelectedRingPortsCache[1].AttributeAccess.GetAnyAttribute("PnMrpSupportsRingConfig", ac.GetNew(), false);

                if (p1SupportsRingConfig && !p2SupportsRingConfig)
                {
                    var p = m_SelectedRingPortsCache[1].ConfigObject.CoreObject.Id;
                    both2 = new List<NamedValue>(both);

                    both.RemoveAll(a => a.Value.ToString() == p.ToString());
                }
                else if (!p1SupportsRingConfig && p2SupportsRingConfig)
                {
                    var p = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id;
                    both2 = new List<NamedValue>(both);

                    both2.RemoveAll(a => a.Value.ToString() == p.ToString());
                }
            }

            return new[] { both, both2 };
        }

        /// <summary>
        /// Returns true when the proposed port equals the port selected for the other ring port,
        /// compared by id or by name depending on useNameValidation. With one cached port that port
        /// is the target for either ring port number, and an empty cache gives false.
        /// </summary>
        public bool SecondLevelValidationRingPort(bool useNameValidation, int ringPortNumber, ObjectId newPortObjectId, string newPortName)
        {
            if (ringPortNumber < 1 || ringPortNumber > 2)
            {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 0 or 1");
            }

            if (m_SelectedRingPortsCache.Count == 0)
            {
                return false;
            }

            ObjectId other;
            string otherName;
            if (ringPortNumber == 2 || m_SelectedRingPortsCache.Count < 2)
            {
                other = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id;
                otherName = m_SelectedRingPortsCache[0].ConfigObject.GetPortNameWithoutDeviceName();
            }
            else
            {
                other = m_SelectedRingPortsCache[1].ConfigObject.CoreObject.Id;
                otherName = m_SelectedRingPortsCache[1].ConfigObject.GetPortNameWithoutDeviceName();
            }

            var valExecuted = false;

            if ((!useNameValidation && newPortObjectId == other) || (useNameValidation && newPortName == otherName))
            {
                valExecuted = true;
            }

            return valExecuted;
        }

        public bool SecondLevelValidationDifferentMRPDomainCheck()
        {
            var mrpDomainConsistencyChecks = new MRPDomainConsistencyChecks();
            return mrpDomainConsistencyChecks.CheckPartnerInterfaceMRPDomainOnRedundantDevice(InterfaceSubmodule.CoreObject);
        }

        /// <summary>
        /// Enum.Parse accepts a PnMrpRole name or number and throws for unknown text. Undefined
        /// becomes WithoutRoleInRing or Empty depending on the checker; without an MRP domain ACF
        /// the result is NoNetwork. The size limit is checked before the role counts, and
        /// parameters is filled only for MaxSizeExceeded.
        /// </summary>
        public MRPRedundancyRole SecondLevelValidationRedundancyRole(object inputValue, out string[] parameters, IMrpWithoutRoleInRingChecker checker)
        {
            var newRoleOfInterface = (PnMrpRole)Enum.Parse(typeof(PnMrpRole), inputValue.ToString());

            parameters = null;
            if (newRoleOfInterface == PnMrpRole.Undefined)
            {
                // According to the GSD standard the new SPAC role (MrpWithoutRoleInRing)
                // must be written instead of Undefined if there are only SPAC devices in the MRP domain
                // Otherwise the projecting of a SPAC is not possible as an error occurs when
                // reoaded because the new role state was checked on save.
                if (checker != null && checker.IsMrpWithoutRoleInRing())
                {
                    return MRPRedundancyRole.Mrp_WithoutRoleInRing;
                }

                return MRPRedundancyRole.Empty;
            }

            if (AcfMrpDomain == null)
                return MRPRedundancyRole.Mrp_NoNetwork;

            // MrpDomainCountOfParticipants judges the size limit from the active instance count of
            // the domain participants together with the proposed role.
            IMrpDomainCountOfParticipants count = new MrpDomainCountOfParticipants(DomainManagementUtility.GetActiveMrpInstanceNum(AcfMrpDomain.Participants), newRoleOfInterface);

            if (count.IsMaxPermittedDevicesExceeded)
            {
                parameters = count.GetParameterString(MRPDomainName);
                return MRPRedundancyRole.Mrp_MaxSizeExceeded;
            }

            return RoleCountChecks(newRoleOfInterface);
        }

        /// <summary>
        /// The checks run in order and the first match wins. Example: one existing ManagerRole plus
        /// a new ManagerRole gives a count of 2, so the result is MoreThanOneManager. One
        /// ManagerAuto plus a new ManagerRole gives a count of 1 with aManager set, so the result
        /// is ManagerAndManagerAuto.
        /// </summary>
        private MRPRedundancyRole RoleCountChecks(PnMrpRole newRoleOfInterface)
        {
            var (managerCount, aManager, aClient) = CalculateRoleCounts(newRoleOfInterface);

            if (managerCount > 1 && newRoleOfInterface == PnMrpRole.ManagerRole)
                return MRPRedundancyRole.Mrp_MoreThanOneManager;

            if (managerCount == 1 && aManager && newRoleOfInterface != PnMrpRole.ClientRole)
                return MRPRedundancyRole.Mrp_ManagerAndManagerAuto;

            //if it is the MrpDomain on a remote Instance we don't want to show this warning
            var isRemoteMrpDomain = MrpDomain.AttributeAccess.GetAnyAttribute("PnMrpManagerOutsideProject", new AttributeAccessCode(), false);
            // The no-manager warning needs at least one client and no manager of either kind.
            if (aClient && managerCount == 0 && !aManager && !isRemoteMrpDomain)
                return MRPRedundancyRole.Mrp_NoManager;

            return MRPRedundancyRole.Empty;
        }

        public UpdateTimeError SecondLevelValidationUpdateTime(float inputValue)
        {
            return m_DefaultIOConnectorWrapper.SecondLevelValidationUpdateTime(inputValue);
        }

        /// <summary>
        /// Writes PnIoNumberOfAR and then forces the sequence, which increases the SLC counters
        /// instead of running the ACF sequence.
        /// </summary>
        public void SetNumberOfExternalIoControllers(uint value)
        {
            m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIoNumberOfAR", value);

            ExecuteCytatoAndSlcSequence(true);
        }

        /// <summary>
        /// Reads the attribute behind NumberOfExternalIoControllers, with 0 when it is unset.
        /// </summary>
        public uint GetNumberOfExternalIoControllers()
        {
            return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoNumberOfAR", new AttributeAccessCode(), 0U);
        }

        /// <summary>
        /// Valid values run from 0 to the maximum minus 1. Example: with PnIoMaxNumberOfAR 4, a
        /// request of 4 returns the message naming 3. uint.Parse throws for negative or non-numeric
        /// text.
        /// </summary>
        public string SecondLevelValidationNumberOfExternalIoControllers(object inputValue)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }

            var container = InterfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);

            var numberReq = uint.Parse(inputValue.ToString());
            var maxAllowedNumberOfAR = InterfaceSubmodule.GetAnyAttribute("PnIoMaxNumberOfAR", 1U);

            if (numberReq >= maxAllowedNumberOfAR)
            {
                //Invalid value for field: {0}.\n\nEnter a value between 0 and {1}.
                return string.Format(PNFunctions.Msg_MAX_NUMBEROFAR, container.GetName(), maxAllowedNumberOfAR - 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the check above, the upper bound is inclusive and the lower bound is the use-case
        /// minimum: with minimum 1 and maximum 4, the values 1 to 4 pass.
        /// </summary>
        public string SecondLevelValidationControllersWithAccess(object inputValue)
        {
            if (inputValue == null)
            {
                throw new ArgumentNullException("inputValue");
            }

            var numberReq = uint.Parse(inputValue.ToString());
            var minARNumberBasedOnUseCase = (uint)SharedIDeviceUiHelper.GetMinNumberOfARNumbersBasedOnUseCase(InterfaceSubmodule);
            var maxAllowedNumberOfAR = InterfaceSubmodule.GetAnyAttribute("PnIoMaxNumberOfAR", 1U);

            if (numberReq < minARNumberBasedOnUseCase || numberReq > maxAllowedNumberOfAR)
            {
                return string.Format(PNFunctions.Msg_ControllersWithAccess, InterfaceSubmodule.GetName(), maxAllowedNumberOfAR);
            }

            return string.Empty;
        }

        public bool IsFixedUpdateTimeModeDisabled()
        {
            return m_DefaultIOConnectorWrapper.IsFixedUpdateTimeModeDisabled();
        }

        /// <summary>
        ///     Execute Cytatos and Slc Sequence
        /// </summary>
        public void ExecuteCytatoAndSlcSequence(bool force)
        {
            // After Dispose the lazy field is null, so the whole call does nothing.
            if (m_AcfSyncDomain != null)
            {
                if (force) // force is set for Set Number of External IO Controllers, MRP change and IO System deletion
                {
                    m_SyncDomain.IncreaseSLCCountersOfAddressContainersInSyncDomain();
                }
                else
                {
                    // Without a sync domain the ACF resolves to null and the sequence is skipped,
                    // but the update and refresh steps below still run.
                    var acfSyncDomain = m_AcfSyncDomain.Value;
                    acfSyncDomain?.ExecuteCytatoAndSlcSequence("", 31);
                }

                // Runs on both paths. Every connector refreshes its cycle variables, then the page
                // is told, first through the refresh action and then through
                // OnCytatoAndSlcSequenceExecuted.
                UpdateIoCycleVariables();
                RefreshGUIAfterCytatoAndSlcSequence(force);
            }
        }

        /// <summary>
        /// Call this method only when a connector/controller was assigned/un-assigned (which is true for a SPS+Spd scenario)
        /// </summary>
        public void UpdateIoCycleVariables()
        {
            // Iterates every wrapper this instance holds, not only the assigned ones.
            foreach (var connectorWrapper in m_IOConnectorWrappers)
            {
                connectorWrapper.UpdateIoCycleVariables();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by m_IsDisposed, so a second call does nothing. Subscriptions are removed before
        /// the handler holder is cleared, because unregistering needs the same Invoke method groups
        /// that were registered.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                UnregisterBLEventHandlers();
                UnregisterClientInterfaceEvents();
                m_IOConnectorWrappers.ForEach(a => a.Dispose());
                m_DefaultIOConnectorWrapper?.Dispose();
                m_ClientHandler.Clear();
                // A fresh holder keeps later registration calls from hitting a cleared holder.
                m_ClientHandler = new ClientEventHandler();
                m_AcfMediaRedDomain = null;
                m_AcfSyncDomain = null;
                m_MediaRedDomain = null;
                m_SyncDomain = null;
            }

            m_IsDisposed = true;
        }

        private void InitSelectedRingPortsCache()
        {
            m_SelectedRingPortsCache.Clear();
            // When multiple instances are available, instance 1 is queried and its port list is
            // copied into a new collection. Otherwise the returned collection is taken as it is. A
            // null result leaves the cache empty.
            var areMultipleInstancesAvailable = InterfaceSubmodule.AreMultipleInstancesAvailable();
            var data = InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();

            IConfigObjectCollection selectedPorts = null;
            if (areMultipleInstancesAvailable)
            {
                data.Name = "GetSelectedRingPortsOfInstance";
                data.Arguments["InstanceNumber"] = 1;
            }
            else
            {
                data.Name = "GetSelectedRingPorts";
            }

            InterfaceSubmodule.BaseActions.CallMethod(data);

            if (areMultipleInstancesAvailable)
            {
                selectedPorts = InterfaceSubmodule.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
                // if one cast is not possible, this code breaks.
                ((List<IConfigBase>)data.Arguments["SelectedRingPorts"])
                    .ForEach(port => selectedPorts.Add(port));
            }
            else
            {
                selectedPorts = (IConfigObjectCollection)data.Arguments["SelectedRingPorts"];
            }

            if (selectedPorts != null)
            {
                foreach (var port in selectedPorts)
                {
                    m_SelectedRingPortsCache.Add(port);
                }
            }
        }


        /// <summary>
        ///     Register Hwcn business logic event handlers
        /// </summary>
        public void RegisterBLEventHandlers()
        {
            // Does nothing after Dispose or when already registered, so repeated calls subscribe
            // only once.
            if (m_IsDisposed)
            {
                return;
            }

            if (m_BlEventsRegistered)
            {
                return;
            }

            m_InterfaceSubmodule.Events.RegisterAttributeChanged("PnMrpRole", OnMrpRoleChanged);
            m_InterfaceSubmodule.LinkAccess.Events.LinkCreated += OnInterfaceSubmoduleLinkChanged;
            m_InterfaceSubmodule.LinkAccess.Events.LinkDeleted += OnInterfaceSubmoduleLinkChanged;

            // On a Pisd-capable device every connector wrapper subscribes; otherwise only the
            // default one does.
            if (!m_BelongsToPisdCapableDevice.Value)
                m_DefaultIOConnectorWrapper.RegisterBLEventHandlers();
            else
            {
                m_IOConnectorWrappers.ForEach(a => a.RegisterBLEventHandlers());
            }

            // From here on the Notify methods invalidate the assigned-connector list, so caching
            // can be switched on.
            m_AssignedConnectors.CachingEnabled = true;
            m_BlEventsRegistered = true;
        }

        private void EnsureBLEventsRegistered()
        {
            if (!m_BlEventsRegistered)
            {
                RegisterBLEventHandlers();
            }
        }

        private void OnInterfaceSubmoduleLinkChanged(object sender, ConfigObjectEventArgs e)
        {
            // Reacts only to links of the DeviceItemToAssignedArTwo relation.
            if (GetRelationId(e) == DeviceItemBaseData.DeviceItemToAssignedArTwo)
            {
                CheckDefaultConnectorChanged();
            }
        }

        private void CheckDefaultConnectorChanged()
        {
            // When no default connector is found, the current wrapper is kept; a different core id
            // swaps it.
            var newDefaultConnector = FindDefaultConnector(m_InterfaceSubmodule);
            if (newDefaultConnector == null)
            {
                return;
            }

            if (newDefaultConnector.CoreObject.Id != m_DefaultIOConnectorWrapper.IOConnector.CoreObject.Id)
            {
                ChangeDefaultConnector(newDefaultConnector);
            }
        }

        private void ChangeDefaultConnector(IConfigBase newDefaultConnector)
        {
            // The previous default wrapper stays in the wrapper list. OnDefaultConnectorChanged is
            // raised after the swap, with this object as the sender.
            m_DefaultIOConnectorWrapper = GetConnectorBL(newDefaultConnector.CoreObject.Id);
            if (m_DefaultIOConnectorWrapper == null)
            {
                // The connector might lag behind default connector handling.
                // So, we just create the connector wrapper to ensure that OnConnectionCreated gets called
                m_DefaultIOConnectorWrapper = new PnIOIFDecentralIoConnectorBlWrapper(this, newDefaultConnector.ConfigObject);
                m_IOConnectorWrappers.Add(m_DefaultIOConnectorWrapper);
            }

            m_ClientHandler.InvokeDefaultConnectorChangedHandler(this, EventArgs.Empty);
        }

        private static RelationId GetRelationId(ConfigObjectEventArgs e)
        {
            var linkCreatedMultiArgs = e as LinkCreatedEventArgs;
            if (linkCreatedMultiArgs != null)
                return linkCreatedMultiArgs.Relation.Id;
            var linkDeletedMultiArgs = e as LinkDeletedEventArgs;
            if (linkDeletedMultiArgs != null)
                return linkDeletedMultiArgs.Relation.Id;
            // Any other event args type yields RelationId.InvalidId.
            return RelationId.InvalidId;
        }

        /// <summary>
        /// Unregister Hwcn business logic event handlers
        /// </summary>
        private void UnregisterBLEventHandlers()
        {
            if (m_IsDisposed)
            {
                return;
            }

            if (!m_BlEventsRegistered)
            {
                return;
            }

            // Removes the attribute and link subscriptions made in RegisterBLEventHandlers and
            // clears the flag, so a later call can subscribe again.
            m_InterfaceSubmodule.Events.UnregisterAttributeChanged("PnMrpRole", OnMrpRoleChanged);
            m_InterfaceSubmodule.LinkAccess.Events.LinkCreated -= OnInterfaceSubmoduleLinkChanged;
            m_InterfaceSubmodule.LinkAccess.Events.LinkDeleted -= OnInterfaceSubmoduleLinkChanged;

            m_BlEventsRegistered = false;
        }

        private void OnMrpRoleChanged(object sender, ConfigObjectEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                return;
            }

            // Changes replayed during undo are skipped. An Undefined role clears the selected flag
            // on every port. Any other role reloads the cache from the model and sets the flag on
            // cached ports that lack it.
            if (!eventArgs.CreatedDuringUndo)
            {
                if (RedundancyRole == (uint) PnMrpRole.Undefined)
                {
                    foreach (var port in m_InterfaceSubmodule.GetPortModules())
                    {
                        port.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", false);
                    }
                }
                else
                {
                    InitSelectedRingPortsCache();
                    EnsurePnMrpIsSelectedRingPortAttributeSet();
                }
            }
        }

        internal void NotifyMastersystemConnectionDeleted(IPnIOIFDecentralIOConnectorBLWrapper connector)
        {
            // Invalidating first lets subscribers that read AssignedConnectors inside the event
            // see the new assignment. The default connector check also runs before the event.
            m_AssignedConnectors.Invalidate();

            // In non-controller case in which a single io device is attached, the default connector
            // provided by the implementation always belongs to the ioSystem of the io device, even in NC case,
            // so OnConnectorDeleted() of PnIOIFDecentralIoBLWrapperIo does not notify the NC-GUI ( in io device case, the io device itself
            // is not part of a datalink). That is why we raise the event here in IFBL for the case that we are IO and master sys was deleted
            // as a result of io device removal completely from the configuration.
            CheckDefaultConnectorChanged();

            m_ClientHandler.InvokeAssignedConnectorsChangedHandler(connector, EventArgs.Empty);
        }

        internal void NotifyMasterConnectionCreated(IPnIOIFDecentralIOConnectorBLWrapper connector)
        {
            m_AssignedConnectors.Invalidate();

            // see comment in NotifyMastersystemConnectionDeleted
            CheckDefaultConnectorChanged();

            m_ClientHandler.InvokeAssignedConnectorsChangedHandler(connector, EventArgs.Empty);
        }


        private void EnsurePnMrpIsSelectedRingPortAttributeSet()
        {
            if (m_SelectedRingPortsCache != null)
            {
                // One AttributeAccessCode is reused for every port. Ports whose read does not
                // succeed are left untouched.
                var ac = new AttributeAccessCode();
                foreach (var selectedPort in m_SelectedRingPortsCache.Where(selectedPort =>
                {
                    var isSelected =
                        selectedPort.AttributeAccess.GetAnyAttribute("PnMrpIsSelectedRingPort",
                            ac, false);
                    return ac.IsOkay && !isSelected;
                }))
                {
                    selectedPort.AttributeAccess.SetAnyAttribute("PnMrpIsSelectedRingPort", true);
                }
            }
        }

        private void RefreshGUIAfterCytatoAndSlcSequence(bool force)
        {
            // The refresh action runs before the event, and both receive the same force flag.
            m_ClientHandler.InvokeRefreshGUIAfterCytatoAndSlcSequenceHandler(force);
            m_ClientHandler.InvokeCytatoAndSlcSequenceExecutedHandler(this, new CytatoExecutedEventArgs(force));
        }

        /// <summary>
        /// Example: the roles [Manager, ManagerAuto, Client] give (1, true, true).
        /// </summary>
        private (int, bool, bool) CalculateRoleCounts(PnMrpRole newRoleOfInterface)
        {
            var allroles = GetMrpRoles(newRoleOfInterface);
            var managerCount = allroles.Count(role => role.Equals(PnMrpRole.ManagerRole));
            var manager = allroles.Any(role => role.Equals(PnMrpRole.ManagerAutoRole) || role.Equals(PnMrpRole.ManagerAutoWithoutClientRole));
            var client = allroles.Any(role => role.Equals(PnMrpRole.ClientRole));

            return (managerCount, manager, client);
        }

        /// <summary>
        /// Checks the appropriate roles, which could also be atttributed to snmrp instances.
        /// </summary>
        private ICollection<PnMrpRole> GetMrpRoles(PnMrpRole newRoleOfInterface)
        {
            var mrpRoles = new List<PnMrpRole>();
            // The interface itself contributes the proposed role instead of its stored one. Every
            // other participant contributes one role per instance number it has in this domain, so
            // a participant with two instances adds two entries.
            foreach (IConfigObject participantIf in AcfMrpDomain.Participants)
            {
                if (participantIf == InterfaceSubmodule)
                {
                    //using the newRoleOfInterface to know the count of roles in progress of change.
                    mrpRoles.Add(newRoleOfInterface);
                    continue;
                }

                var mrpRolesPerSnmrpInstance =
                    MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(m_MediaRedDomain.CoreObject,
                        participantIf.ConfigObject);

                foreach (int instanceNumber in mrpRolesPerSnmrpInstance)
                {
                    mrpRoles.Add(MultipleMrpUtilities.GetMultipleRole(participantIf.ConfigObject, instanceNumber));
                }
            }

            return mrpRoles;
        }


        /// <summary>
        /// Same check as EnsureBLEventsRegistered, but reachable from other types in the assembly.
        /// </summary>
        internal void EnsureBlEventsRegistered()
        {
            if (!m_BlEventsRegistered)
            {
                RegisterBLEventHandlers();
            }
        }

        private void NotifyClientRegisteredInterfaceEvents()
        {
            if (m_IsDisposed)
            {
                return;
            }

            // Only the first registration subscribes the Invoke methods. If three clients
            // register, the model still sees one subscription per attribute and per port.
            m_ClientInterfaceEventRegistrations++;
            if (m_ClientInterfaceEventRegistrations != 1)
            {
                return;
            }

            m_InterfaceSubmodule.Events.RegisterAttributeChanged("PnIoDeviceFSUPriority",
                m_ClientHandler.InvokePnIoDeviceFSUPriorityChangedHandler);
            m_InterfaceSubmodule.Events.RegisterAttributeChanged("PnMrpDomain",
                m_ClientHandler.InvokeMrpDomainChangedHandler);
            m_InterfaceSubmodule.Events.RegisterAttributeChanged("PnMrpRole",
                m_ClientHandler.InvokeMrpRoleChangedHandler);
            m_InterfaceSubmodule.Events.RegisterAttributeChanged(
                "PnAlternativeRedundancy",
                m_ClientHandler.InvokeAlternativeRedundancyChangedHandler);
            foreach (var port in m_InterfaceSubmodule.GetPortModules())
            {
                port.Events.RegisterAttributeChanged("PnMrpIsSelectedRingPort",
                    m_ClientHandler.InvokeSelectedRingPortChangedHandler);
            }
        }

        private void NotifyClientDeRegisteredInterfaceEvents()
        {
            if (m_IsDisposed)
            {
                return;
            }

            // Unsubscribes when the last client leaves, then decrements the count without letting
            // it go below 0.
            if (1 == m_ClientInterfaceEventRegistrations)
                UnregisterClientInterfaceEvents();

            if (m_ClientInterfaceEventRegistrations > 0)
            {
                m_ClientInterfaceEventRegistrations--;
            }
        }

        private void UnregisterClientInterfaceEvents()
        {
            // Dispose also calls this directly. The guard skips it when no client registration is
            // active.
            if (m_ClientInterfaceEventRegistrations <= 0)
            {
                return;
            }

            m_InterfaceSubmodule.Events.UnregisterAttributeChanged("PnIoDeviceFSUPriority",
                m_ClientHandler.InvokePnIoDeviceFSUPriorityChangedHandler);
            m_InterfaceSubmodule.Events.UnregisterAttributeChanged("PnMrpDomain",
                m_ClientHandler.InvokeMrpDomainChangedHandler);
            m_InterfaceSubmodule.Events.UnregisterAttributeChanged("PnMrpRole",
                m_ClientHandler.InvokeMrpRoleChangedHandler);
            m_InterfaceSubmodule.Events.UnregisterAttributeChanged(
                "PnAlternativeRedundancy",
                m_ClientHandler.InvokeAlternativeRedundancyChangedHandler);
            foreach (var port in m_InterfaceSubmodule.GetPortModules())
            {
                port.Events.UnregisterAttributeChanged("PnMrpIsSelectedRingPort",
                    m_ClientHandler.InvokeSelectedRingPortChangedHandler);
            }
        }
    }
}
