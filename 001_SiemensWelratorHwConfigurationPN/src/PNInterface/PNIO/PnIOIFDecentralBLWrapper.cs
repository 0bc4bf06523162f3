using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Roles;
using AttributeNames = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeNames;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO {
    /// <summary>
    /// EditorUtility class providing functions for PN/IO Interface Submodules.
    /// </summary>
    internal class PnIOIFDecentralBLWrapper : IPnIOIFDecentralBLWrapper, IPnIOIFDecentralBLWrapperBase, IDisposable, IPnIOIFDecentralCycleTimesBLWrapper {
        #region fields
        /// <summary>
        /// The max allowed watchdog time.
        /// </summary>
        private const int m_MaxAllowedWatchdogTime = 1920; //[ms]

        /// <summary>
        /// The send clock base.
        /// </summary>
        private const float SendClockBaseInMs = 0.03125f; //[ms]

        /// <summary>
        /// The SyncDomain
        /// </summary>
        private Basics.Basics.IConfigBase m_SyncDomain = null;

        /// <summary>
        /// Null when the interface has no sync domain; ExecuteCytatoAndSlcSequence then does
        /// nothing.
        /// </summary>
        private IAcfSyncDomain m_AcfSyncDomain;

        /// <summary>
        /// The interface submodule
        /// </summary>
        private Basics.Basics.IConfigBase m_InterfaceSubmodule = null;

        /// <summary>
        /// The MRPDomain
        /// </summary>
        private Basics.Basics.IConfigBase m_MediaRedDomain = null;

        /// <summary>
        /// Null when the interface has no media redundancy domain; redundancy role validation then
        /// reports no network.
        /// </summary>
        private AcfMediaRedDomain m_AcfMediaRedDomain;

        /// <summary>
        /// The update time mode - since this is the most accessed attribute among the entire configuration, this value is cached.
        /// </summary>
        private PnUpdateTimeMode m_UpdateTimeMode;

        /// <summary>
        /// The update time - in seconds ( user adjusted update time )
        /// </summary>
        private float m_UpdateTime;

        /// <summary>
        /// send clock factor in seconds - appears in communication related dialogs
        /// </summary>
        private float m_SendClock;

        /// <summary>
        /// watch dog time - in seconds
        /// </summary>
        private float m_WatchdogTime;

        /// <summary>
        /// watch dog factor
        /// </summary>
        private long m_WatchdogFactor;

        /// <summary>
        /// Maximum length of MRP domain name.
        /// </summary>
        private const int m_MRPDomainNameMaxLength = 64;

        /// <summary>
        /// The I/O device
        /// </summary>
        private Basics.Basics.IConfigBase m_IODevice = null;

        /// <summary>
        /// Cache variable to avoid holding a reference to the underlying ConfigObject IIPersistentData
        /// </summary>
        private readonly List<IConfigObject> m_SelectedRingPortsCache;

        /// <summary>
        /// Creating the message in the Editor
        /// </summary>
        private Action<string, object[]> m_CreateMessage;

        /// <summary>
        /// For reacting to internal attribute changes.
        /// </summary>
        private Action<bool> m_RefreshGUIAfterCytatoAndSlcSequence = null;

        /// <summary>
        /// The GUIOnWatchdogFactorChanged eventhandler - used to trigger watchdog factor validation and aspect update on the GUI
        /// </summary>
        private ConfigObjectEventHandler m_GUIOnWatchdogFactorChanged = null;

        /// <summary>
        /// The GUIOnPnUpdateTimeModeChanged eventhandler - used for aspect update of the watchdog time textbox.
        /// </summary>
        private ConfigObjectEventHandler m_GUIOnPnUpdateTimeModeChanged = null;

        /// <summary>
        /// Guards Dispose against running its cleanup twice.
        /// </summary>
        private bool m_IsDisposed = false;
        #endregion fields

        #region interface properties
        /// <summary>
        /// Gets the control submodule.
        /// </summary>
        /// <value>The control submodule.</value>
        public IConfigBase ControllerSubmodule {
            get { return InterfaceSubmodule.GetControllerOfDevice(); }
        }

        /// <summary>
        /// Gets or sets the update time mode.
        /// </summary>
        /// <value>The update time mode.</value>
        public PnUpdateTimeMode UpdateTimeMode {
            get {
                return m_UpdateTimeMode;
            }
            set {
                // The model is written before the cache so both agree. Automatic mode resets the
                // ratio to 1 and the stored update time to 32 base units, which is 1.
                m_IODevice.AttributeAccess.SetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, Convert.ToByte(value));
                m_UpdateTimeMode = value;
                if( value == PnUpdateTimeMode.PnUpdateTimeModeAutomatic ) {
                    m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, 1);
                    m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, 32);
                }
            }
        }

        /// <summary>
        /// Gets the update time [s].
        /// </summary>
        /// <value>
        /// The update time.
        /// </value>
        public float UpdateTime {
            get {
                return m_UpdateTime;
            }
        }


        /// <summary>
        /// Gets the watch dog time [s].
        /// </summary>
        /// <value>The watch dog time.</value>
        public float WatchdogTime {
            get { return m_WatchdogTime; }
        }

        /// <summary>
        /// Gets the watch dog factor.
        /// </summary>
        /// <value>The watch dog factor.</value>
        public long WatchdogFactor {
            get { return m_WatchdogFactor; }
        }

        /// <summary>
        /// Gets or sets the number of external io controllers.
        /// </summary>
        /// <value>The number of external io controllers.</value>
        public uint NumberOfExternalIoControllers {
            get { return GetNumberOfExternalIoControllers(); }
        }

        /// <summary>
        /// Sets the external send clock factor in seconds.
        /// </summary>
        /// <value>The external send clock.</value>
        public float ExternalSendClock {
            get {
                if( InterfaceSubmodule == null ) {
                    return 1f;
                }
                // The default factor 32 gives 32 × 0.03125 = 1. Without an interface submodule the
                // value is also 1.
                return (InterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoExternalSendClockFactor, new AttributeAccessCode(), 32) * SendClockBaseInMs);
            }
            set {
                // For example, 2 / 0.03125 stores factor 64. Convert.ToInt64 rounds to the nearest
                // integer.
                InterfaceSubmodule.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoExternalSendClockFactor, Convert.ToInt64(value / SendClockBaseInMs));
            }
        }

        public IConfigBase SyncDomain {
            get {
                return m_SyncDomain;
            }
        }

        public IConfigBase MrpDomain {
            get {
                return m_MediaRedDomain;
            }
        }

        public IConfigBase IODevice {
            get {
                return m_IODevice;
            }
        }

        public IAcfSyncDomain AcfSyncDomain {
            get {
                return m_AcfSyncDomain;
            }
        }

        public bool MrpSupported {
            get {
                return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpSupported, new AttributeAccessCode(), false);
            }
        }

        public bool SharedDeviceSupported {
            get {
                // Shared-device mode on a CP reads the interface flag. On other devices the
                // controller interface must support assignment and the device must support shared
                // device.
                var operatingMode = (PnIoOperatingMode) InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoOperatingMode, new AttributeAccessCode(), 0);
                if( operatingMode == PnIoOperatingMode.PnIoSharedDeviceMode ) {
                    IConfigObject parentDevice = InterfaceSubmodule.LinkAccess.GetLinkedObject((int) DeviceItemData.Container);
                    if( parentDevice == null ) {
                        return false;
                    }
                    if (DeviceItemType.IsCp(parentDevice)) {
                        return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoSharedDeviceSupported,new AttributeAccessCode(),false );
                    } else {
                        var controllerInterface = InterfaceSubmodule.CoreObject.GetControllerInterfaceOfDeviceInterface();
                        bool controllerSupported = false;
                        if (controllerInterface != null) {
                            CoreAttributeAccess.GetAttribute(controllerInterface, AttributeNames.PnIoSharedDeviceAssignmentSupp, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out controllerSupported, false, true);
                        }
                        return controllerSupported && parentDevice.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoSharedDeviceSupported, new AttributeAccessCode(), false);
                    }
                    
                 }
                //there is no need to check the IO-Controller, since "Shared Device imlicitly" will become unselectable once IO-Controller is selected , 
                //since in that case the device will have a controller supplied connector -> it will not be an IO-Device
                var isSharedDeviceSelected = ( operatingMode == PnIoOperatingMode.PnIoSharedDeviceViaIController && InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoSharedDeviceSupported, new AttributeAccessCode(), false));
                // In the mode via IO controller, only the interface flag decides.
                return isSharedDeviceSelected;
            }
        }
        #endregion interface properties

        #region interface methods

        public IAcfMediaRedDomain AcfMrpDomain {
            get { return m_AcfMediaRedDomain; }
        }

        public IConfigBase InterfaceSubmodule {
            get {
                return m_InterfaceSubmodule;
            }
        }

        public bool AlternativeRedundancy {
            get {
                return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnAlternativeRedundancy, new AttributeAccessCode(), false);
            }
            set {
                InterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnAlternativeRedundancy, value);
                // Turning alternative redundancy on clears the MRP role. The role change then
                // reaches OnMrpRoleChanged, which deselects ring ports if handlers are registered.
                if( value ) {
                    InterfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(AttributeNames.PnMrpRole, Convert.ToUInt32(PnMrpRole.Empty));
                }
            }
        }

        public bool MrpDiagnosis {
            get {
                return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpDiagnosis, new AttributeAccessCode(), false);
            }
            set {
                InterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnMrpDiagnosis, value);
            }
        }

        public uint RedundancyRole {
            get { return InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnMrpRole, new AttributeAccessCode(), (uint) PnMrpRole.Empty); }
            set {
                InterfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(AttributeNames.PnMrpRole, Convert.ToUInt32(value));
            }
        }

        public ReadOnlyCollection<IConfigObject> SelectedRingPorts {
            get {
                // The wrapper views the live cache, so later cache changes show through it.
                return new ReadOnlyCollection<IConfigObject>(m_SelectedRingPortsCache);
            }
        }

        public string AutomaticUpdateTime {
            get {
                if( UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeAutomatic ) {
                    return AttributeUtilities.GetUpdateTimeFormatted(Common.Utility.GetUpdateTimeOfIODevice(m_IODevice, true));
                } else {
                    // Empty in every mode other than automatic.
                    return string.Empty;
                }
            }
        }

        public string MRPDomainName {
            get {
                if( MrpDomain != null ) {
                    return MrpDomain.AttributeAccess.GetAnyAttribute<string>(AttributeNames.Name, new AttributeAccessCode(), string.Empty);
                }
                return string.Empty;
            }
            set {
                if( value != null ) {
                    // Names longer than 64 characters are cut to 64, and null is ignored. A
                    // non-null value requires an MRP domain.
                    string domainName = value.Length > m_MRPDomainNameMaxLength ? value.Substring(0, m_MRPDomainNameMaxLength) : value;
                    MrpDomain.AttributeAccess.SetAnyAttribute<string>(AttributeNames.Name, domainName);
                }
            }
        }

        #endregion interface methods

        #region constructors
        /// <summary>Initializes a new instance of the <see cref="PnIOIFDecentralBLWrapper"/> class.</summary>
        public PnIOIFDecentralBLWrapper(Basics.Basics.IConfigBase interfaceSubmodule) {
            // Domains and their ACF objects are resolved once here. A domain without the named ACF
            // leaves that ACF field null.
            m_InterfaceSubmodule = interfaceSubmodule;

            m_SyncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);
            m_MediaRedDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
            if( m_SyncDomain != null ) {
                m_AcfSyncDomain = m_SyncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            }
            if( m_MediaRedDomain != null ) {
                m_AcfMediaRedDomain = m_MediaRedDomain.ConfigObject.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
            }
            m_IODevice = NavigationUtilities.GetIODeviceIOSystemConnector(interfaceSubmodule);
            // Holds at most two entries: index 0 is ring port 1 and index 1 is ring port 2. It
            // stays empty until filled from the model.
            m_SelectedRingPortsCache = new List<IConfigObject>(2);

            // Without an IO device the update time mode stays at its default value 0.
            if( m_IODevice != null ) {
                m_UpdateTimeMode = (PnUpdateTimeMode) m_IODevice.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, new AttributeAccessCode(), 0);
            }
        }
        #endregion constructors

        #region IPnIOIFDecentralBLWrapper members
        public void RegisterIrtEventhandlers(ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnWatchdogFactorChanged, ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged, ConfigObjectEventHandler eHOnIrtSyncRoleChanged, Action<bool> refreshGUIAfterCytatoAndSlcSequence) {
            // The business handlers are registered here as well, so the GUI callbacks stored below
            // run only after the internal caches are refreshed.
            RegisterBLEventHandlers();
            m_GUIOnWatchdogFactorChanged = eHOnWatchdogFactorChanged;
            m_GUIOnPnUpdateTimeModeChanged = eHOnPnUpdateTimeModeChanged;
            if( m_IODevice != null ) {
                m_IODevice.Events.RegisterAttributeChanged(AttributeNames.PnIoDeviceLocalReductionRatio, eHOnReductionRatioChanged);
                m_IODevice.Events.RegisterAttributeChanged(AttributeNames.PnIrtSyncRole, eHOnIrtSyncRoleChanged);
            }
            // Both registration methods set this callback; the later call wins.
            m_RefreshGUIAfterCytatoAndSlcSequence = refreshGUIAfterCytatoAndSlcSequence;
        }

        public void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged, ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved, Action<string, object[]> createMessage, Action<bool> refreshGUIAfterCytatoAndSlcSequence) {
            if( m_InterfaceSubmodule != null ) {
                m_InterfaceSubmodule.Events.RegisterAttributeChanged(AttributeNames.PnIoDeviceFSUPriority, eHOnPnIoDeviceFSUPriorityChanged);
                m_InterfaceSubmodule.Events.RegisterAttributeChanged(AttributeNames.PnMrpDomain, eHOnMrpDomainChanged);
                m_InterfaceSubmodule.Events.RegisterAttributeChanged(AttributeNames.PnMrpRole, eHOnMrpRoleChanged);
                m_InterfaceSubmodule.Events.RegisterAttributeChanged(AttributeNames.PnAlternativeRedundancy, eHOnAlternativeRedundancyChanged);

                foreach( IConfigObject cObj in m_InterfaceSubmodule.GetPortModules() ) {
                    cObj.Events.RegisterAttributeChanged(AttributeNames.PnMrpIsSelectedRingPort, eHOnSelectedRingPortChanged);
                }
            }

            if( m_IODevice != null ) {
                // The same delegate instances must be passed to UnregisterEventHandlers to detach
                // them.
                m_IODevice.LinkAccess.Events.LinkCreated += eHOnIoSystemAdded;
                m_IODevice.LinkAccess.Events.LinkDeleted += eHOnIoSystemRemoved;
            }
            m_CreateMessage = createMessage;
            m_RefreshGUIAfterCytatoAndSlcSequence = refreshGUIAfterCytatoAndSlcSequence;
        }

        public void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged, ConfigObjectEventHandler eHOnMrpDomainChanged, ConfigObjectEventHandler eHOnMrpRoleChanged, ConfigObjectEventHandler eHOnAlternativeRedundancyChanged, ConfigObjectEventHandler eHOnSelectedRingPortChanged, ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved, ConfigObjectEventHandler eHOnIrtSyncRoleChanged, Action<bool> refreshGUIAfterCytatoAndSlcSequence) {
            if( m_InterfaceSubmodule != null ) {
                m_InterfaceSubmodule.Events.UnregisterAttributeChanged(AttributeNames.PnIoDeviceFSUPriority, eHOnPnIoDeviceFSUPriorityChanged);
                m_InterfaceSubmodule.Events.UnregisterAttributeChanged(AttributeNames.PnMrpDomain, eHOnMrpDomainChanged);
                m_InterfaceSubmodule.Events.UnregisterAttributeChanged(AttributeNames.PnMrpRole, eHOnMrpRoleChanged);
                m_InterfaceSubmodule.Events.UnregisterAttributeChanged(AttributeNames.PnAlternativeRedundancy, eHOnAlternativeRedundancyChanged);

                foreach( IConfigObject cObj in m_InterfaceSubmodule.GetPortModules() ) {
                    cObj.Events.UnregisterAttributeChanged(AttributeNames.PnMrpIsSelectedRingPort, eHOnSelectedRingPortChanged);
                }
            }

            if( m_IODevice != null ) {
                // Also removes the reduction ratio and IRT sync role handlers that
                // RegisterIrtEventhandlers added.
                m_IODevice.Events.UnregisterAttributeChanged(AttributeNames.PnIoDeviceLocalReductionRatio, eHOnReductionRatioChanged);
                m_IODevice.Events.UnregisterAttributeChanged(AttributeNames.PnIrtSyncRole, eHOnIrtSyncRoleChanged);
                m_IODevice.LinkAccess.Events.LinkCreated -= eHOnIoSystemAdded;
                m_IODevice.LinkAccess.Events.LinkDeleted -= eHOnIoSystemRemoved;
            }
            // The business handlers stay attached until Dispose.
            m_RefreshGUIAfterCytatoAndSlcSequence = null;
        }

        public bool SelectedRingPortsSupportDiagnosis() {
            bool diagnosisCapable = false;
            AttributeAccessCode ac = new AttributeAccessCode();
            if( m_SelectedRingPortsCache != null ) {
                foreach( IConfigObject selectedRingPort in m_SelectedRingPortsCache ) {
                    // True as soon as any cached ring port reports a nonzero link state diagnosis
                    // capability. An empty cache gives false.
                    if( selectedRingPort.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnLinkStateDiagnosisCapability, ac.GetNew(), 0) != 0 ) {
                        diagnosisCapable = true;
                        break;
                    }
                }
            }
            return diagnosisCapable;
        }

        /// <summary>
        /// PCP 240: Specifies whether or not the specified ring port should be considered to support MRP-ring configuration
        /// eg. PnMrp should not run over Port 5 and Port 6 of a CPU (even though S7-300 supports 2 ring ports!)
        /// </summary>
        /// <param name="ringPortNumber">The ring port number whose support for MRP-ring configuration is required.</param>

        public bool PnMrpSupportsRingConfig(int ringPortNumber) {
            bool supports = true;
            // Only ring ports 1 and 2 exist.
            if( ringPortNumber < 1 || ringPortNumber > 2 ) {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 1 or 2");
            }
            if( ringPortNumber <= m_SelectedRingPortsCache.Count ) {
                supports = m_SelectedRingPortsCache[ringPortNumber - 1].AttributeAccess.GetAnyAttribute(AttributeNames.PnMrpSupportsRingConfig, new AttributeAccessCode(), false);
            }
            return supports;
        }

        public void InitUpdateTimeInNotAutomaticCase() {
            // User-adjusted mode converts stored base units. For example, 128 × 0.03125 = 4.
            // Factor-dependent mode uses ratio × factor × base, and other modes leave the cached
            // value as it is.
            if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjusted ) {
                m_UpdateTime = (float) m_IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, new AttributeAccessCode(), 0) * SendClockBaseInMs;
            } else if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjusted ) {
                List<IPnFrameData> frameDataList = m_IODevice.GetPnFrameDataListOfIODevice(true, null);
                if( frameDataList != null && frameDataList.Count > 0 ) {
                    float sendClock;
                    IPnFrameData npFrameData = GetNonSyncFrame(frameDataList);
                    sendClock = Convert.ToSingle(npFrameData.SendClockFactor);
                    m_UpdateTime = (float) npFrameData.DeviceLocalReductionRatio * sendClock * SendClockBaseInMs;
                }
            }
        }

        public List<NamedValue> GetUpdateTimes() {
            List<NamedValue> _result = new List<NamedValue>();
            List<float> possibleUpdateTimes = CheckConsistencyUtility.GetSupportedUpdateTimes(IODevice);
            foreach( float item in possibleUpdateTimes ) {
                string upTime = Basics.Utilities.AttributeUtilities.GetUpdateTimeFormatted(item);
                _result.Add(new NamedValue(upTime, upTime));
            }
            if( possibleUpdateTimes.Count > 0 ) {
                // The supported times are compared with exact float equality. An unmatched cached
                // time is reloaded from the model in user-adjusted modes, or set to the first
                // supported time when there is no IO device.
                if( !possibleUpdateTimes.Contains(m_UpdateTime) ) {
                    if( IODevice != null ) {
                        PnUpdateTimeMode updateTimeMode;
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        updateTimeMode = (PnUpdateTimeMode) IODevice.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, accessCode, 0);
                        if( updateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjusted ||
                            updateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed ) {
                            long UserAdjTime = IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, accessCode.GetNew(), 0);
                            m_UpdateTime = UserAdjTime * SendClockBaseInMs;
                            
                        }
                    } else {
                        m_UpdateTime = possibleUpdateTimes[0];
                    }
                }
            }
            return _result;
        }

        public List<NamedValue> GetWatchDogFactors(float updateTime) {
            return Common.Utility.GetWatchDogFactors(InterfaceSubmodule, null, updateTime);
        }

        public List<NamedValue> GetWatchDogFactors() {
            return GetWatchDogFactors(-1f);
        }

        /// <summary>
        /// Gets possible external IO controller numbers.
        /// </summary>
        /// <returns>List of numbers.</returns>
        public List<NamedValue> GetExternalIoControllerNumbers() {
            List<NamedValue> _result = new List<NamedValue>();
            uint maxNumOfAr = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoMaxNumberOfAR, new AttributeAccessCode(), 1);
            // Returning early keeps maxNumOfAr − 1 from wrapping around to uint.MaxValue.
            if( maxNumOfAr == 0 ) {
                return _result;
            }
            // For example, maxNumOfAr 4 offers 0, 1, 2 and 3, and the default of 1 offers only 0.
            uint maxIndex = maxNumOfAr - 1; //one of the ARs is reserved for IO device, which is not an external Io-Controller
            uint minIndex = 0;
            if( maxIndex < minIndex ) {
                maxIndex = minIndex;
            }
            for( uint controllerNumber = minIndex; controllerNumber <= maxIndex; controllerNumber++ ) {
                _result.Add(new NamedValue(controllerNumber.ToString(), controllerNumber));
            }

            return _result;
        }

        /// <summary>
        /// Gets numbers of possible AR.
        /// </summary>
        /// <returns>List of possible AR numbers.</returns>
        public List<NamedValue> GetARNumbers() {
            List<NamedValue> _result = new List<NamedValue>();
            uint minIndex = 1;
            uint maxIndex = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoMaxNumberOfAR, new AttributeAccessCode(), 1);
            // A maximum of 0 is raised to 1, so the list always contains at least "1".
            if( maxIndex < minIndex ) {
                maxIndex = minIndex;
            }
            for( uint arNumber = minIndex; arNumber <= maxIndex; arNumber++ ) {
                _result.Add(new NamedValue(arNumber.ToString(), arNumber));
            }

            return _result;
        }

        /// <summary>
        /// Gets the supported MRP roles.
        /// </summary>
        /// <returns>All possible roles of this MRP interface.</returns>
        public List<NamedValue> GetSupportedMrpRoles() {
            PnBasicIFMrpBLWrapper wrapper = new PnBasicIFMrpBLWrapper(InterfaceSubmodule.CoreObject);
            return wrapper.GetSupportedMrpRoles();
        }

        /// <summary>
        /// Gets all MRP domain names.
        /// </summary>
        /// <returns>List of MRP domain names.</returns>
        public List<NamedValue> GetMrpDomainNames() {
            List<NamedValue> _result = new List<NamedValue>();
            IConfigObject subnet = (IConfigObject)PnNavigationUtility.GetSubnetFromInterfaceSubmodule(InterfaceSubmodule);
            if( subnet == null ) {
                // Returns null when there is no subnet but an empty list when there are no MRP
                // domains, so callers must handle both.
                return null;
            }
            foreach( IConfigObject domainCobj in subnet.LinkAccess.GetObjectCollection((int) SubnetData.Domains) ) {
                PnDomainType domainType = (PnDomainType) domainCobj.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnDomainType, new AttributeAccessCode(), (byte) PnDomainType.PnSyncDomain);
                //In general interfaces can have a Sync domain
                string domainName = domainCobj.GetName();
                if( domainType == PnDomainType.PnMrpDomain ) {
                    _result.Add(new NamedValue(domainName, domainName));
                }
            }
            return _result;
        }

        public void SetDomainOnInterface(object name) {
            IConfigObject subnet = (IConfigObject)PnNavigationUtility.GetSubnetFromInterfaceSubmodule(InterfaceSubmodule);
            if( subnet == null ) {
                return;
            }
            foreach( IConfigObject domainCobj in subnet.LinkAccess.GetObjectCollection((int) SubnetData.Domains) ) {
                PnDomainType domainType = (PnDomainType) domainCobj.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnDomainType, new AttributeAccessCode(), (byte) PnDomainType.PnSyncDomain);
                // Every MRP domain of the subnet whose name equals the text of name receives the
                // interface. No match changes nothing.
                if( domainCobj.GetName() == Convert.ToString(name) && domainType == PnDomainType.PnMrpDomain ) {
                    AcfMediaRedDomain acfMediaRedDomain = domainCobj.ConfigObject.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                    if( acfMediaRedDomain != null ) {
                        acfMediaRedDomain.AddInterfaceSubmodule(InterfaceSubmodule);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a concrete ring port value.
        /// </summary>
        /// <param name="ringPortNumber">Number of ring port.</param>
        /// <param name="value">Value for ring port.</param>
        public void SetRingPortToValue(int ringPortNumber, object value) {
            if( ringPortNumber < 1 || ringPortNumber > 2 ) {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 1 or 2");
            }
            if( value == null ) {
                throw new ArgumentNullException("value");
            }

            // value is the new selected port

            string selectedPortId = value.ToString();
            string oldSelectedPortId1;
            string oldSelectedPortId2;

            if( m_SelectedRingPortsCache.Count > 0 ) {
                oldSelectedPortId1 = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id.ToString();
            } else {
                oldSelectedPortId1 = string.Empty;
            }

            if( m_SelectedRingPortsCache.Count >= 2 ) {
                oldSelectedPortId2 = m_SelectedRingPortsCache[1].ConfigObject.CoreObject.Id.ToString();
            } else if( m_SelectedRingPortsCache.Count >= 1 ) {
                // With a single cached port, slot 2 falls back to the id of slot 1. The two old
                // ids then compare equal, and that equality later suppresses the deselect step.
                oldSelectedPortId2 = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id.ToString();
            } else {
                oldSelectedPortId2 = string.Empty;
            }

            if( (ringPortNumber == 1 && selectedPortId == oldSelectedPortId1) || (ringPortNumber == 2 && selectedPortId == oldSelectedPortId2) ) {
                return; //no real change, nothing to do
            }

            // get all port modules

            IConfigObjectCollection ringPorts = InterfaceSubmodule.GetPortModules();
            IConfigObject last1 = null, last2 = null; // last1/2 is a default ring port, that didn't get selected
            IConfigObject newSelectedRingPort = null;

            // find out, which ports have to switch the status

            bool bFoundLast1 = false;
            AttributeAccessCode ac = new AttributeAccessCode();
            foreach( IConfigObject port in ringPorts ) {
                string portId = port.ConfigObject.CoreObject.Id.ToString();

                bool isDefaultRingPort = port.AttributeAccess.GetAnyAttribute(AttributeNames.PnMrpIsDefaultRingPort, ac.GetNew(), false);

                // last1 is the port currently occupying the slot being replaced.
                if( (ringPortNumber == 2 && portId == oldSelectedPortId2) || (ringPortNumber == 1 && portId == oldSelectedPortId1) ) {
                    last1 = port;
                }
                if( isDefaultRingPort ) {
                    // The default ring port sitting in the other slot is marked selected again so
                    // that replacing one slot never drops the partner port.
                    if( (ringPortNumber == 2 && portId == oldSelectedPortId1) || (ringPortNumber == 1 && portId == oldSelectedPortId2) ) {
                        // set the default ring port, you're not replacing, selected:
                        port.AttributeAccess.SetAnyAttribute(AttributeNames.PnMrpIsSelectedRingPort, true);
                        bFoundLast1 = true;
                    }
                }

                if( portId == selectedPortId ) {
                    newSelectedRingPort = port;
                }

                // Stops once the replaced port, the new port and the partner default port are all
                // found. If one of them is missing, every port is visited.
                if( last1 != null && newSelectedRingPort != null && bFoundLast1 ) {
                    break;
                }
            }

            // set the ports

            if( oldSelectedPortId1 != oldSelectedPortId2 ) {
                // Deselects the port being replaced only when the two slots held different ports.
                // With one cached port both old ids are equal, so that port stays selected and the
                // new port is added beside it.
                last1.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnMrpIsSelectedRingPort, false);
            }

            if( newSelectedRingPort != null ) {
                newSelectedRingPort.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnMrpIsSelectedRingPort, true);
            }

            // update cache list

            if( ringPortNumber == 1 ) {
                if( m_SelectedRingPortsCache.Count < 2 ) {
                    // Slot 1 with fewer than two entries is inserted at the front, so a single
                    // existing entry shifts into slot 2.
                    m_SelectedRingPortsCache.Insert(0, newSelectedRingPort);
                } else {
                    m_SelectedRingPortsCache[0] = newSelectedRingPort;
                }
            } else {
                if( m_SelectedRingPortsCache.Count == 1 ) {
                    m_SelectedRingPortsCache.Insert(1, newSelectedRingPort);
                } else if( m_SelectedRingPortsCache.Count == 0 ) {
                    // With an empty cache, a port chosen for slot 2 lands at index 0 and is
                    // therefore also returned as ring port 1.
                    m_SelectedRingPortsCache.Insert(0, newSelectedRingPort);
                } else {
                    m_SelectedRingPortsCache[1] = newSelectedRingPort;
                }
            }
        }

        /// <summary>
        /// Gets the ring port.
        /// </summary>
        /// <param name="ringPortNumber">Number of ring port.</param>
        /// <returns>The ring port.</returns>
        public IConfigObject GetRingPort(int ringPortNumber) {
            if( ringPortNumber < 1 || ringPortNumber > 2 ) {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 1 or 2");
            }
            IMethodData methodData = InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetSelectedRingPorts";
            InterfaceSubmodule.BaseActions.CallMethod(methodData);
            IConfigObjectCollection selectedRingPorts = (IConfigObjectCollection) methodData.Arguments["SelectedRingPorts"];
            if( selectedRingPorts != null ) {
                // Refresh cache
                if( selectedRingPorts.Count != m_SelectedRingPortsCache.Count ) {
                    //let the GUI be build for calculation after address validation
                    InitSelectedRingPortsCache();
                } else {
                    foreach( IConfigObject cObj in selectedRingPorts ) {
                        if( !m_SelectedRingPortsCache.Contains(cObj) ) {
                            InitSelectedRingPortsCache();
                        }
                    }
                }
            }

            if( m_SelectedRingPortsCache.Count > 0 ) {
                // Ring port 2 with only one cached port returns that port.
                if( ringPortNumber == 2 && m_SelectedRingPortsCache.Count > 1 ) {
                    return m_SelectedRingPortsCache[1];
                } else {
                    return m_SelectedRingPortsCache[0];
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// Gets all ring ports that are candidates for the MRP ring ports. All ports of the passed interface are considered, not only the selected ones.
        /// </summary>
        /// <returns>The list of ring ports.</returns>
        public List<NamedValue>[] FindRingPorts() {
            AttributeAccessCode ac = new AttributeAccessCode();
            List<NamedValue> ringPorts = new List<NamedValue>(), ringPortsList = ringPorts;
            // Rebuilt each time so that the filter below works on the current selection.
            InitSelectedRingPortsCache(); //ensure initiated again
            foreach( IConfigObject cObj in InterfaceSubmodule.GetPortModules() ) {
                bool supportsMrpRing = cObj.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpSupportsRingConfig, ac.GetNew(), false);
                bool bDefaultRingPort = cObj.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpIsDefaultRingPort, ac.GetNew(), false);
                if( supportsMrpRing || bDefaultRingPort ) {
                    // A port is offered if it supports ring config or is a default ring port. The
                    // value is its object id as a string, which SetRingPortToValue compares
                    // against.
                    ringPorts.Add(new NamedValue(Common.PortUtility.GetPortNameWithoutDeviceName(cObj.ConfigObject), cObj.CoreObject.Id.ToString()));
                }
            }
            // there is offer a filter, when the MediaRedundancyDomain is filled
            if( m_SelectedRingPortsCache.Count == 2 ) {
                bool supportMrpRing1 = m_SelectedRingPortsCache[0].AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpSupportsRingConfig, ac.GetNew(), false);
                bool supportMrpRing2 = m_SelectedRingPortsCache[1].AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpSupportsRingConfig, ac.GetNew(), false);
                if( supportMrpRing1 && !supportMrpRing2 ) {
                    ObjectId idOfPortToBeFiltered = m_SelectedRingPortsCache[1].ConfigObject.CoreObject.Id;
                    // The copy is taken before removal, so list 0 loses the second cached port (it
                    // lacks ring support) while list 1 keeps every candidate.
                    ringPortsList = new List<NamedValue>(ringPorts);
                    for( int i = 0; i < ringPorts.Count; i++ ) {
                        if( ringPorts[i].Value.ToString() == idOfPortToBeFiltered.ToString() ) {
                            ringPorts.RemoveAt(i);
                            break;
                        }
                    }
                } else if( !supportMrpRing1 && supportMrpRing2 ) {
                    ObjectId idOfPortToBeFiltered = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id;
                    // Here list 1 loses the first cached port and list 0 keeps every candidate.
                    // Both lists share the same order, so one index addresses both.
                    ringPortsList = new List<NamedValue>(ringPorts);
                    for( int i = 0; i < ringPortsList.Count; i++ ) {
                        if( ringPorts[i].Value.ToString() == idOfPortToBeFiltered.ToString() ) {
                            ringPortsList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // When both cached ports support ring config, when neither does, or when fewer than
            // two are cached, both entries are the same list instance.
            return new List<NamedValue>[] { ringPorts, ringPortsList };
        }

        /// <summary>
        /// Second level validation (conflicting values in complete device context) on ring port
        /// </summary>
        /// <param name="useNameValidation">Should be false for the validation to be performed based on GUI port id, true for the port object name string</param>
        /// <param name="ringPortNumber">Range: 1 to 2, the RPS number to be validated</param>
        /// <param name="newPortObjectId">The ObjectId of the port </param>
        /// <param name="newPortName">The name of the port </param>
        /// <returns>Returns true if address validation succeeded, else false</returns>
        public bool SecondLevelValidationRingPort(bool useNameValidation, int ringPortNumber, ObjectId newPortObjectId, string newPortName) {
            ObjectId oldSelectedPortId;
            string portName;
            bool result = false;
            if( ringPortNumber < 1 || ringPortNumber > 2 ) {
                throw new ArgumentOutOfRangeException("ringPortNumber", "ringPortNumber must be either 0 or 1");
            }
            // Ring port 2, or either slot while fewer than two ports are cached, compares against
            // cache index 0. The cache must hold at least one port, otherwise indexing throws.
            if( ringPortNumber == 2 || m_SelectedRingPortsCache.Count < 2 ) {
                oldSelectedPortId = m_SelectedRingPortsCache[0].ConfigObject.CoreObject.Id;
                portName = Common.PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPortsCache[0].ConfigObject);
            } else {
                oldSelectedPortId = m_SelectedRingPortsCache[1].ConfigObject.CoreObject.Id;
                portName = Common.PortUtility.GetPortNameWithoutDeviceName(m_SelectedRingPortsCache[1].ConfigObject);
            }

            // Matches either by object id or by port name without the device name, depending on
            // useNameValidation.
            if( ((!useNameValidation) && (newPortObjectId == oldSelectedPortId)) || (useNameValidation && (newPortName == portName)) ) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// We should alert user upon changing MRP Domain when:
        /// 1. We are configuring redundant device
        /// 2. The partner(CPU-2) is not in the same MRP Domain as the primary CPU(CPU-1), in this CPU
        /// </summary>
        public bool SecondLevelValidationDifferentMRPDomainCheck() {
            MRPDomainConsistencyChecker.MRPDomainConsistencyChecks checks = new MRPDomainConsistencyChecker.MRPDomainConsistencyChecks();
            return checks.CheckPartnerInterfaceMRPDomainOnRedundantDevice(InterfaceSubmodule.CoreObject);
        }

        /// <summary>
        /// Second level validation (conflicting values in complete device context) on redundancy role
        /// </summary>
        /// <param name="inputValue">Value to be validated</param>
        /// <param name="parameters">parameters associated with error message</param>
        /// <param name="checker">Checks if there are MRP interfaces in device (for a managerAuthOrClient which is in redundancy it's role is the ReasonForNoMrpWithManagerAuthOrClient ) </param>
        /// <returns>Validation state</returns>
        public MRPRedundancyRole SecondLevelValidationRedundancyRole(object inputValue, out string[] parameters, _Interface.IMrpWithoutRoleInRingChecker checker) {
            // Accepts an enum name or its numeric text. Anything else throws ArgumentException,
            // and a null input throws NullReferenceException.
            PnMrpRole selectedMrpRole = (PnMrpRole) Enum.Parse(typeof(PnMrpRole), inputValue.ToString());
            parameters = null;

            // An empty role needs no domain, so it is handled before the domain check.
            if( selectedMrpRole == PnMrpRole.Empty ) {
                if( checker != null && checker.IsMrpWithoutRoleInRing() ) {
                    return MRPRedundancyRole.Mrp_WithoutRoleInRing;
                } else {
                    return MRPRedundancyRole.Empty;
                }
            }

            if( AcfMrpDomain == null ) {
                return MRPRedundancyRole.Mrp_NoNetwork;
            }

            // The participant size limit is checked before role combinations, so an oversized
            // domain reports only Mrp_MaxSizeExceeded.
            DomainManagement._Interface.IMrpDomainCountOfParticipants isOneOrMoreMaxPermittedDevices = new MrpDomainCountOfParticipants(DomainManagementUtility.GetActiveMrpInstanceNum(AcfMrpDomain.Participants), selectedMrpRole);
            if( isOneOrMoreMaxPermittedDevices.IsMaxPermittedDevicesExceeded ) {
                parameters = isOneOrMoreMaxPermittedDevices.GetParameterString(MRPDomainName);
                return MRPRedundancyRole.Mrp_MaxSizeExceeded;
            }

            return RoleCountChecks(selectedMrpRole);
        }

        private MRPRedundancyRole RoleCountChecks(PnMrpRole newRoleOfInterface) {
            (int managerCount, bool nonManagerRoleExists, bool clientExists) = CalculateRoleCounts(newRoleOfInterface);

            //1. for MRP to work one interface has to be Manager (R), Manager Auth or Client, Manager with role 1 , but we support more than one
            //we allow to  have more than -1- Manager on different interfaces on the same device, even though it is in the same MRPDomain
            //2. For Client and ManagerAuth we see Manager (R), but we don't see 0 Manager Auth, because we set the same domain with PNIO
            if( managerCount > 1 && newRoleOfInterface == PnMrpRole.Manager ) {
                // Several Manager roles are tolerated unless this interface is the one becoming
                // Manager. For example, two existing Managers plus this interface proposed as
                // Client passes this check.
                return MRPRedundancyRole.Mrp_MoreThanOneManager;
            }

            // Exactly one Manager together with any Manager-Auto or Auto role is rejected, unless
            // this interface is being set to ManagerAuthOrClient.
            if( managerCount == 1 && nonManagerRoleExists && newRoleOfInterface != PnMrpRole.ManagerAuthOrClient ) {
                return MRPRedundancyRole.Mrp_ManagerAndManagerAuto;
            }

            //External manager case, read-only property - Manager with role ( read-only: information is read from PROFINET target interface )
            bool manager1Configured = m_MediaRedDomain.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpManagerOutsideProject, new AttributeAccessCode(), false);
            //we should skip the following 2 checks if we're saving an externally defined Manager (R)-Auto, because saving Manager/Client before Manager-Auto leads to temporary "Mrp_NoManager" ,
            //which results in inconsistent state when making Manager (R) - Auto stable, because "Mrp_ManagerAndManagerAuto" is the next transition ..
            if( (clientExists && managerCount == 0 && !nonManagerRoleExists) && !manager1Configured ) {
                return MRPRedundancyRole.Mrp_NoManager;
            }

            return MRPRedundancyRole.Empty;
        }

        private (int managerCount, bool nonManagerRoleExists, bool clientExists) CalculateRoleCounts(PnMrpRole newRoleOfInterface) {
            var instanceRoles = GetMrpRoles(newRoleOfInterface);

            // Counts include the role proposed for this interface in place of its stored role. For
            // example, one existing Manager plus this interface proposed as Manager gives
            // managerCount 2.
            int managerCount = instanceRoles.Count(role => role.Equals(PnMrpRole.Manager));
            bool nonManagerRoleExists = instanceRoles.Any(role => role.Equals(PnMrpRole.ManagerAuto) || role.Equals(PnMrpRole.Auto));
            bool clientExists = instanceRoles.Any(role => role.Equals(PnMrpRole.ManagerAuthOrClient));

            return (managerCount, nonManagerRoleExists, clientExists);
        }

        private ICollection<PnMrpRole> GetMrpRoles(PnMrpRole newRoleOfInterface) {
            var roles = new List<PnMrpRole>();
            foreach( IConfigObject interfaceSubmodule in AcfMrpDomain.Participants ) {
                // This interface contributes exactly one entry, the proposed role. Other
                // participants contribute one role per MRP instance they hold in this domain, so a
                // participant with two instances counts twice.
                if( interfaceSubmodule == InterfaceSubmodule ) {
                    roles.Add(newRoleOfInterface);
                } else {
                    List<int> instanceNumbers = MultipleMrpDataUtilities.GetParticipantInstanceNumbersFromDomain(m_MediaRedDomain.CoreObject, interfaceSubmodule.ConfigObject);
                    foreach( int instanceNumber in instanceNumbers ) {
                        roles.Add(MultipleMrpUtilities.GetMultipleRole(interfaceSubmodule.ConfigObject, instanceNumber));
                    }
                }
            }
            return roles;
        }

        /// <summary>
        /// Sets the update time.
        /// </summary>
        /// <param name="value">The adjustable value in seconds.</param>
        public void SetAdjustableUpdateTime(float value) {
            // Without a sync domain nothing is written, not even the cached update time.
            if( m_InterfaceSubmodule == null || m_SyncDomain == null ) {
                return;
            }
            // Cached before UpdateUserAdjustedValues, which reads m_UpdateTime to compute the
            // stored ratio and time.
            m_UpdateTime = value;
            UpdateUserAdjustedValues();//with rounding in PLC units
            m_SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_SyncDomain.CoreObject.Id.GetHashCode(), m_InterfaceSubmodule.CoreObject.Id.GetHashCode(), GuiltyPart.PnDecentralInterface, DirtyActionType.Change);
            // In fixed modes the watchdog time is based on the submodule-granular minimum update
            // time (in base units), not on the user's value. For example, factor 3 × 64 units ×
            // 0.03125 = 6.
            if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed || m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjustedFixed ) {
                m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * SubmoduleGranularGUI.GetSubmoduleGranularMinimumUpdateTime(m_IODevice, m_InterfaceSubmodule) * SendClockBaseInMs;
            } else {
                // For example, watchdog factor 3 with update time 2 gives a watchdog time of 6.
                m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * m_UpdateTime;
            }
        }

        /// <summary>
        /// Second level validation (conflicting values in complete device context) on update time
        /// </summary>
        /// <param name="inputValue">Value to be validated</param>
        /// <returns>Validation state</returns>
        public UpdateTimeError SecondLevelValidationUpdateTime(float inputValue) {
            IConfigObject ioc = NavigationUtilities.GetAssignedIODeviceConnector(InterfaceSubmodule.CoreObject.GetIODevices());
            if( ioc == null ) {
                return UpdateTimeError.ValidationErrorNoUpdateTime;
            }

            //new check - update time can be zero if no possible values by GetPossibleUpdateTimes
            List<IPnFrameData> frameDataList = ioc.GetPnFrameDataListOfIODevice(false, null);
            if( frameDataList != null && frameDataList.Count > 0 ) {
                // A device whose first frame offers no reduction ratios has no valid update time
                // at all.
                if( frameDataList[0].PossibleReductionRatios.Count == 0 ) {
                    return UpdateTimeError.ValidationErrorNoUpdateTime;
                }
            }

            //Zero or empty update time is not supported
            if( UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeAutomatic ) {
                if( string.IsNullOrEmpty(inputValue.ToString(CultureInfo.CurrentCulture)) ||
                    inputValue == 0 ) {
                    return UpdateTimeError.ValidationErrorNoUpdateTime;
                } else { //no further validations needed for Automatic mode
                    return UpdateTimeError.Empty;
                }
            } else {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                IConfigObject controller = (IConfigObject)ControllerSubmodule;
                float sendClock = 0;
                if( controller != null ) {
                    int sendClockFactor = (int) controller.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, accessCode, 0);
                    bool isochron = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsochron, accessCode.GetNew(), false);

                    sendClock = sendClockFactor * SendClockBaseInMs;
                    // Reduction ratio 0 means the update time equals the send clock. An unreadable
                    // stored time, or input equal to the stored time, is reported as not
                    // applicable.
                    if( frameDataList != null && frameDataList.Count > 0 && frameDataList[0].DeviceLocalReductionRatio == 0 ) {
                        //the send clock = Update time , and I'm not editing it, no fix needed, no validation needed
                        float updateTimeUserConfigured = (float) IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, accessCode.GetNew(), 0) * SendClockBaseInMs;
                        if( !accessCode.IsOkay || updateTimeUserConfigured == inputValue ) {
                            return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
                        }
                    }

                    //Modes 2 to 4: Controller supports isochronous mode (mandatory requirement) :
                    if( isochron && Math.Abs(inputValue - sendClock) > 0.001 ) {
                        return UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock;
                    }
                }
                //Updatetime is IR-dependent and no zero or negative value
                List<float> updateTimeValues = CheckConsistencyUtility.GetPossibleUpdateTimes(IODevice); // ascendingly sorted
                foreach( float time in updateTimeValues ) {
                    // A float tolerance of 0.001 is used instead of exact equality, since times
                    // are products of 0.03125.
                    if( Math.Abs((time - inputValue)) < 0.001 ) {
                        return UpdateTimeError.Empty;
                    }
                }
                return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
            }
        }

        /// <summary>
        /// Second level validation (conflicting values in complete device context) on modular_update time
        /// </summary>
        /// <param name="inputValue">Value to be validated</param>
        /// <returns>Validation state</returns>
        public UpdateTimeError SecondLevelValidationModularUpdateTime(float inputValue) {
            IConfigObject controller = (IConfigObject)ControllerSubmodule;
            if( controller != null ) {
                int sendClockFactor = (int) controller.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, new AttributeAccessCode(), 0);
                // The update time may not be below the controller's send clock. For example,
                // factor 64 rejects anything under 2.
                if( (sendClockFactor * SendClockBaseInMs) > inputValue ) {
                    return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
                }

                //Updatetime is IR-dependent, only IR values are allowed
                List<float> updateTimeValues = CheckConsistencyUtility.GetPossibleUpdateTimes(IODevice);
                foreach( float time in updateTimeValues ) {
                    if( Math.Abs((time - inputValue)) < 0.001 ) {
                        return UpdateTimeError.Empty;
                    }
                }
                return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
            }
            // Without a controller there is nothing to compare against, so any value passes.
            return UpdateTimeError.Empty;
        }

        /// <summary>
        /// Sets the factor dep update time.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetFactorDepUpdateTime(bool value) {
            if( value ) {
                bool skip = false;
                if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjusted ) {
                    // Switching on maps each user-adjusted mode to its factor-dependent
                    // counterpart; other modes are written back unchanged.
                    m_UpdateTimeMode = PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjusted;
                } else if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed ) {
                    m_UpdateTimeMode = PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjustedFixed;
                    // The fixed variant keeps its stored ratio and update time, so the persistent
                    // SLC variables are not rewritten.
                    skip = true;
                }
                // The mode is written before the SLC counters are raised so that the recalculation
                // sees the new mode.
                m_IODevice.AttributeAccess.SetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, Convert.ToByte(m_UpdateTimeMode));
                if( m_SyncDomain != null ) {
                    //Since Update Time may have changed due to change of Update Time Mode
                    m_SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_SyncDomain.CoreObject.Id.GetHashCode(), m_InterfaceSubmodule.CoreObject.Id.GetHashCode(), GuiltyPart.PnDecentralUpdateTimeMode, DirtyActionType.Change);
                }
                if( !skip ) {
                    //Persistent variables have to be initialized so that nothing changes during PLC-Init-Transition
                    UpdatePersistentSlcVariables();
                }
            } else {
                // Switching off maps the factor-dependent modes back to the plain user-adjusted
                // modes.
                if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjusted ) {
                    m_UpdateTimeMode = PnUpdateTimeMode.PnUpdateTimeModeUserAdjusted;
                } else if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjustedFixed ) {
                    m_UpdateTimeMode = PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed;
                }
                m_IODevice.AttributeAccess.SetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, Convert.ToByte(m_UpdateTimeMode));
            }
        }

        /// <summary>
        /// Sets the watchdog factor.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetWatchdogFactor(long value) {
            // Caches are not updated here; they follow through OnWatchdogFactorChanged once that
            // handler is registered.
            m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor, value);
            if( m_SyncDomain != null ) {
                m_SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_SyncDomain.CoreObject.Id.GetHashCode(), m_InterfaceSubmodule.CoreObject.Id.GetHashCode(), GuiltyPart.PnDecentralWatchdogFactor, DirtyActionType.Change);
            }
        }

        /// <summary>
        /// Second level validation (conflicting values in complete device context) on watchdog factor
        /// </summary>
        /// <param name="inputValue">Value to be validated</param>
        /// <returns>Empty string if success, else error message</returns>
        public string SecondLevelValidationWatchdogFactor(object inputValue) {
            if( inputValue == null ) {
                throw new ArgumentNullException("inputValue");
            }

            IConfigObject ioDo = InterfaceSubmodule.LinkAccess.GetLinkedObject((int) DeviceItemData.Container);
            // Convert.ToInt64 rounds the update time half to even, so 2.5 becomes 2. The watchdog
            // limit is checked against the exact update time, not this rounded value.
            float exactUpdateTime = GetUpdateTime(InterfaceSubmodule);
            long updateTime = Convert.ToInt64(exactUpdateTime);
            // Non-numeric input throws FormatException and is not reported as a message.
            long watchdogFactor = long.Parse(inputValue.ToString());
            // The product of update time and factor must not exceed 1920. For example, update time
            // 4 with factor 480 gives exactly 1920 and passes, while factor 481 fails.
            if( (exactUpdateTime * watchdogFactor) > m_MaxAllowedWatchdogTime ) {
                return string.Format(PNFunctions.Msg_MAX_WATCHDOGTIME, AttributeUtilities.GetName(ioDo), m_MaxAllowedWatchdogTime);
            }
            if( ControllerSubmodule != null ) {
                PnMrpRole role = (PnMrpRole) ControllerSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnMrpRole, new AttributeAccessCode(), 0);

                IWatchdogFactorConsistencyRoleExtended watchDogRole = new WatchdogFactorConsistencyRole(InterfaceSubmodule.CoreObject, InterfaceSubmodule.HwcnBasicsFacade, role, updateTime, watchdogFactor, (ITypedModelObjectPNInterface) null);
                // The extra minimum factor check applies only when the controller's role yields a
                // redundant plus master.
                if( watchDogRole.HasRedundantPlusMaster ) {
                    IWatchdogFactorConsistencyServicePlus redundantConsistencyService = new WatchdogFactorConsistencyServiceRedundantPlusCase();
                    if( !redundantConsistencyService.IsWatchdogFactorValid(watchDogRole) ) {
                        return string.Format(PNFunctions.Msg_InvalidWatchdogFactor_S2, watchDogRole.MinimumWatchdogFactor, watchDogRole.WatchdogFactor);
                    }
                }
            }
            return string.Empty;
        }

        public void SetNumberOfExternalIoControllers(uint value) {
            m_InterfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(AttributeNames.PnIoNumberOfAR, value);
            // Forced so the address containers are recalculated at once.
            ExecuteCytatoAndSlcSequence(true);
        }

        public uint GetNumberOfExternalIoControllers() {
            if( m_InterfaceSubmodule == null ) {
                return 0;
            }
            return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoNumberOfAR, new AttributeAccessCode(), 0);
        }

        public string SecondLevelValidationNumberOfExternalIoControllers(object inputValue) {
            if( inputValue == null ) {
                throw new ArgumentNullException("inputValue");
            }
            IConfigObject ioDo = InterfaceSubmodule.LinkAccess.GetLinkedObject((int) DeviceItemData.Container);
            uint number = uint.Parse(inputValue.ToString());
            uint maxNumOfAr = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoMaxNumberOfAR, new AttributeAccessCode(), 1);
            // One AR is kept for the device itself, so external controllers range from 0 to
            // maxNumOfAr − 1. For example, maxNumOfAr 4 allows 0 to 3.
            if( number >= maxNumOfAr ) {
                return string.Format(PNFunctions.Msg_MAX_NUMBEROFAR, AttributeUtilities.GetName(ioDo), (maxNumOfAr - 1));
            }
            return string.Empty;
        }

        public string SecondLevelValidationControllersWithAccess(object inputValue) {
            if( inputValue == null ) {
                throw new ArgumentNullException("inputValue");
            }
            uint number = uint.Parse(inputValue.ToString());
            uint maxNumOfAr = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoMaxNumberOfAR, new AttributeAccessCode(), 1);
            // Controllers with access range from 1 to maxNumOfAr inclusive. uint.Parse throws for
            // negative or non-numeric text.
            if( number < 1 || number > maxNumOfAr ) {
                return string.Format(PNFunctions.Msg_ControllersWithAccess, InterfaceSubmodule.GetName(), maxNumOfAr);
            }
            return string.Empty;
        }

        public bool IsFixedUpdateTimeModeDisabled() {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            //PP option disables IoDevice transition, true - no fixed update time mode
            if( InterfaceSubmodule != null ) {
                uint parametrizationDecentral = InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnPdevParametrizationDecentral, accessCode, 0);
                // With decentral parametrization off, a shared-input interface disables the fixed
                // update time mode.
                if( accessCode.IsOkay && parametrizationDecentral == 0 ) {
                    PnIoOperatingMode operatingMode = (PnIoOperatingMode) InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoOperatingMode, accessCode.GetNew(), 0);
                    if( accessCode.IsOkay && ((operatingMode & PnIoOperatingMode.PnIoSharedInputMode) == PnIoOperatingMode.PnIoSharedInputMode) ) {
                        return true;
                    }
                }
            }
            if( IODevice != null ) {
                PnIoFrameClass frameClass = (PnIoFrameClass) IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoFrameClass, accessCode.GetNew(), 0);
                // A single supported send clock factor leaves nothing to fix, so the fixed mode is
                // disabled.
                if( Common.PnAttributeUtility.GetSupportedSendClockFactorList(InterfaceSubmodule, frameClass).Count == 1 ) {
                    return true;
                }
            }
            return false;
        }

        public bool IsPisdUseCase {
            get { return false; }
        }
        #endregion IPnIOIFDecentralBLWrapper members

        #region IDisposable members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // Repeated calls do nothing.
            if( m_IsDisposed ) {
                return;
            }

            if( disposing ) {
                // Handlers are removed before the fields are nulled, because unregistering needs
                // the submodule and the device.
                UnregisterBLEventHandlers();
                m_GUIOnPnUpdateTimeModeChanged = null;
                m_GUIOnWatchdogFactorChanged = null;
                m_RefreshGUIAfterCytatoAndSlcSequence = null;
                m_CreateMessage = null;
                m_AcfMediaRedDomain = null;
                m_AcfSyncDomain = null;
                // After disposal, members that dereference these fields throw
                // NullReferenceException.
                m_InterfaceSubmodule = null;
                m_IODevice = null;
                m_MediaRedDomain = null;
                m_SyncDomain = null;
            }

            m_IsDisposed = true;
        }
        #endregion IDisposable members

        #region virtual methods

        /// <summary>
        /// Executes the cytato and slc sequence. the GUI must be updated when the cytato and slc sequence takes place.
        /// </summary>
        /// <param name="force">If <c>true</c>, the cytato sequence is started by calling slc variables of
        /// address containers directly. Otherwise the cytato sequence is started by using an event.</param>
        /// <remarks>Virtual to allow derived class to use its own machine validation status check</remarks>
        public virtual void ExecuteCytatoAndSlcSequence(bool force) {
            //In between -> DLC wrapper changes will change the content of the nIOCR and therefore will re-trigger the Cytato-Slc-Sequence
            if( m_AcfSyncDomain != null ) {
                // Forced mode raises the address container counters directly. Otherwise the
                // sequence runs through the sync domain with a valid machine status.
                if( force ) {
                    m_SyncDomain.IncreaseSLCCountersOfAddressContainersInSyncDomain();
                } else {
                    m_AcfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, (byte) PnMachineValidationStatus.MachineValidationValid);
                }
                // Caches are refreshed after the sequence and before the GUI callback, so the GUI
                // reads the new values.
                UpdateIoCycleVariables();

                //Refresh all fields.
                m_RefreshGUIAfterCytatoAndSlcSequence?.Invoke(force);
            }
        }

        /// <summary>
        /// Updates the io cycle variables.
        /// </summary>
        /// <remarks>Virtual to allow derived class to access the variables directly</remarks>
        public virtual void UpdateIoCycleVariables() {
            //Refresh UpdateTimeMode
            m_UpdateTimeMode = (PnUpdateTimeMode) m_IODevice.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, new AttributeAccessCode(), 0);

            //Refresh UpdateTime
            float iOldUpdateTime = m_UpdateTime;
            m_UpdateTime = Common.Utility.GetUpdateTimeOfIODevice(m_IODevice, true);
            // In fixed modes the stored user-adjusted time replaces the device's computed update
            // time. For example, 128 units gives 4.
            if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed || m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjustedFixed ) {
                m_UpdateTime = m_IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, new AttributeAccessCode(), 0) * SendClockBaseInMs;
            }

            //don't create CI message on decentral interface
            InitUpdateTimeInNotAutomaticCase();
            // The cached time is 0 until the first refresh after construction, so that refresh
            // creates no message.
            if( iOldUpdateTime != 0 ) {
                if( iOldUpdateTime != m_UpdateTime ) {
                    object[] paramArray = new object[2];
                    paramArray[0] = iOldUpdateTime;
                    paramArray[1] = m_UpdateTime;
                    m_CreateMessage?.Invoke("CC_INFO_UPDATE_TIME_MODIFIED", paramArray);
                }
            }
            // Read after the update time, since the watchdog time needs both.
            m_WatchdogFactor = m_IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoWatchdogFactor, new AttributeAccessCode(), 0);

            //Refresh WatchdogTime
            if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed || m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjustedFixed ) {
                m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * SubmoduleGranularGUI.GetSubmoduleGranularMinimumUpdateTime(m_IODevice, m_InterfaceSubmodule) * SendClockBaseInMs;
            } else {
                m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * m_UpdateTime;
            }
        }

        protected virtual float GetUpdateTime(IConfigBase interfaceSubmodule) {
            if( m_IODevice == null ) { return 0; }

            List<IPnFrameData> frameDataList = m_IODevice.GetPnFrameDataListOfIODevice(false, null);

            // A leading sync frame is skipped because its values do not describe the cyclic IO
            // frame.
            if( frameDataList != null && frameDataList.Count > 0 ) { // In SharedInput/DeviceMode, first frame can be SynFrame which will contain incorrect L2 costs and cons
                IPnFrameData non_syncFrame = GetNonSyncFrame(frameDataList);
                m_SendClock = (non_syncFrame.SendClockFactor * SendClockBaseInMs);
                // Also caches the send clock as a side effect. For example, factor 64 gives 2, and
                // with ratio 2 the result is 4.
                return Convert.ToSingle(m_SendClock * non_syncFrame.DeviceLocalReductionRatio);
            }
            return 0f;
        }

        public virtual bool IsFastStartUpEnabled() {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            IConfigObject parentDevice = InterfaceSubmodule.LinkAccess.GetLinkedObject((int) DeviceItemData.Container);
            // A device with startup mode disabled never allows fast startup.
            if( parentDevice != null && parentDevice.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoStartupModeDisabled, accessCode, false) ) {
                return false;
            }

            bool isPnCpSelected = false;
            //required to update the State of "Fast Startup" Check Box when the IO controller is changed, while the Syn Domain is selected ..
            IConfigObject controller = (IConfigObject)ControllerSubmodule;
            if( controller != null ) {
                accessCode.Reset();
                uint data = controller.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoSuppStartupModes, accessCode, 0);
                //it can be either startupMode 0x0,0x1 or 0x2 - so don't check for the exact value of startupMode, for values other than 0, it indicates CP
                if( data != 0 ) {
                    isPnCpSelected = true;
                }
            }
            return isPnCpSelected;
        }

        protected virtual void UpdatePersistentSlcVariables() {
            var frameDataList = m_IODevice.GetPnFrameDataListOfIODevice(false, null);
            long duration = 0;
            long ratio = 0;

            if( frameDataList != null && frameDataList.Count > 0 ) {
                var non_syncFrame = GetNonSyncFrame(frameDataList);
                ratio = non_syncFrame.DeviceLocalReductionRatio;
                duration = non_syncFrame.SendClockFactor;
            }
            // Update time is stored in send clock base units. For example, factor 32 with ratio 4
            // stores 128.
            long updateTime = duration * ratio;
            if( updateTime == 0 ) {
                // When no frame yields a time, the controller's send clock factor (default 32) is
                // used with ratio 1. This branch requires a controller submodule.
                updateTime = ControllerSubmodule.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoSendClockFactor, new AttributeAccessCode(), 32L);
                ratio = 1;
            }
            m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, ratio);
            m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, updateTime);
        }

        protected virtual void UpdateTransientPnDeviceLocalReductionRatio() {
            var frameDataList = m_IODevice.GetPnFrameDataListOfIODevice(true, null);
            if( frameDataList != null ) {
                long reductionRatio = m_IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, new AttributeAccessCode(), 0);

                foreach( IPnFrameData frameData in frameDataList ) {
                    // The persisted ratio is copied to every transient frame, sync frames
                    // included.
                    frameData.DeviceLocalReductionRatio = reductionRatio;
                }
            }
        }

        protected virtual void UpdateUserAdjustedValues() {
            float guiSendClock = 32f;
            var frameDataList = m_IODevice.GetPnFrameDataListOfIODevice(true, null);
            if( frameDataList != null && frameDataList.Count > 0 ) {
                // CheckTransientVariableAlreadyExistingInModel returns all profisafe frames, otherwise this if can be avoided
                guiSendClock = Convert.ToSingle(GetNonSyncFrame(frameDataList).SendClockFactor);
            }
            // A missing or zero send clock factor falls back to 32, which is 1 at the 0.03125
            // base.
            if( guiSendClock == 0 ) {
                guiSendClock = 32f;
            }
            // Derives the reduction ratio from the cached update time. For example, an update time
            // of 4 with send clock factor 32 gives 4 / (32 × 0.03125) = 4, and the stored update
            // time is then 4 × 32 = 128 base units.
            float ratioFloat = (m_UpdateTime / (guiSendClock * SendClockBaseInMs));
            if( ratioFloat == 0 ) {
                // A zero update time is stored as ratio 1, so the model never receives ratio 0
                // from this method.
                ratioFloat = 1;
            }
            float savedupdateTime = ratioFloat * guiSendClock;
            // Convert.ToInt64 rounds to the nearest integer, with halves going to the even
            // neighbour.
            long ratio = Convert.ToInt64(ratioFloat);
            long updateTime = Convert.ToInt64(savedupdateTime);
            m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoUserAdjustedUpdTime, updateTime);
            m_IODevice.AttributeAccess.SetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, ratio);
        }

        public virtual void UpdateUserAdjustedValuesDuringUndo() {
            // Requires a sync domain, a device and an interface submodule; unlike
            // SetAdjustableUpdateTime there is no null guard.
            m_SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_SyncDomain.CoreObject.Id.GetHashCode(), m_InterfaceSubmodule.CoreObject.Id.GetHashCode(), GuiltyPart.PnDecentralInterface, DirtyActionType.Change);
            long ratio = m_IODevice.AttributeAccess.GetAnyAttribute<long>(AttributeNames.PnIoDeviceLocalReductionRatio, new AttributeAccessCode(), 0);
            float sendClock = 32f;
            var frameDataList = m_IODevice.GetPnFrameDataListOfIODevice(true, null);
            if( frameDataList != null && frameDataList.Count > 0 ) {
                sendClock = Convert.ToSingle(GetNonSyncFrame(frameDataList).SendClockFactor);
            }
            if( sendClock == 0 ) {
                sendClock = 32f;
            }
            if( m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjustedFixed || m_UpdateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjustedFixed ) {
                m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * SubmoduleGranularGUI.GetSubmoduleGranularMinimumUpdateTime(m_IODevice, m_InterfaceSubmodule) * SendClockBaseInMs;
            } else {
                // Recomputes the update time from the stored ratio with the send clock factor of
                // the non-sync frame, or 32 when none is available. For example, ratio 4 with
                // factor 32 gives 4 × 32 × 0.03125 = 4. In fixed modes the
                // cached update time is left as it is.
                m_UpdateTime = ratio * sendClock * SendClockBaseInMs;
                m_WatchdogTime = Convert.ToSingle(m_WatchdogFactor) * m_UpdateTime;
            }
        }

        #endregion virtual methods

        #region private methods

        /// <summary>
        /// Gets the non sync frame out of a list of IPnFrameData objects
        /// </summary>
        /// <param name="frameDataList">containing multiple IPnFrameData objects</param>
        /// <returns>an IPnFrameData representing either  normal class 0x0 , class 1( RT Class1 , IRT Class 1) or profisafe frame</returns>
        private IPnFrameData GetNonSyncFrame(IList<IPnFrameData> frameDataList) {
            int index = 0;
            // Skips leading sync frames and returns the first frame of another type. The caller
            // must pass a list holding at least one non-sync frame, otherwise indexing runs past
            // the end and throws ArgumentOutOfRangeException.
            for( ; frameDataList[index].FrameType == FrameType.SyncFrame; index++ );
            return frameDataList[index];
        }

        /// <summary>
        /// Refreshes the selected ring ports cache.
        /// </summary>
        private void InitSelectedRingPortsCache() {
            // Cleared first, so a null result from the model leaves the cache empty.
            m_SelectedRingPortsCache.Clear();
            IMethodData methodData = InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetSelectedRingPorts";
            InterfaceSubmodule.BaseActions.CallMethod(methodData);
            IConfigObjectCollection selectedRingPorts = (IConfigObjectCollection) methodData.Arguments["SelectedRingPorts"];
            if( selectedRingPorts != null ) {
                foreach( IConfigObject cObj in selectedRingPorts ) {
                    m_SelectedRingPortsCache.Add(cObj);
                }
            }
        }
        #endregion private methods

        public void RegisterBLEventHandlers() {
            if( m_InterfaceSubmodule != null ) {
                m_InterfaceSubmodule.Events.RegisterAttributeChanged(AttributeNames.PnMrpRole, OnMrpRoleChanged);
            }
            if( m_IODevice != null ) {
                m_IODevice.Events.RegisterAttributeChanged(AttributeNames.PnIoWatchdogFactor, OnWatchdogFactorChanged);
                m_IODevice.Events.RegisterAttributeChanged(AttributeNames.PnUpdateTimeMode, OnPnUpdateTimeModeChanged);
                m_IODevice.Events.RegisterAttributeChanged(AttributeNames.PnIrtSyncRole, OnIrtSyncRoleChanged);
            }
        }

        private void UnregisterBLEventHandlers() {
            if( m_InterfaceSubmodule != null ) {
                m_InterfaceSubmodule.Events.UnregisterAttributeChanged(AttributeNames.PnMrpRole, OnMrpRoleChanged);
            }
            if( m_IODevice != null ) {
                m_IODevice.Events.UnregisterAttributeChanged(AttributeNames.PnIoWatchdogFactor, OnWatchdogFactorChanged);
                m_IODevice.Events.UnregisterAttributeChanged(AttributeNames.PnUpdateTimeMode, OnPnUpdateTimeModeChanged);
                m_IODevice.Events.UnregisterAttributeChanged(AttributeNames.PnIrtSyncRole, OnIrtSyncRoleChanged);
            }
        }

        private void OnMrpRoleChanged(object sender, ConfigObjectEventArgs eventArgs) {
            if( eventArgs == null ) {
                return;
            }

            //if the attribute is not changed during Undo / Redo
            if( !eventArgs.CreatedDuringUndo ) {
                var role = (PnMrpRole) RedundancyRole; //get the latest role from the model data
                //it's possible that the MRPPort is not yet selected , but there is IO-D connected ( we've PnMrpRole selection, that will switch PNMRPDomain -> update ports required )
                if( m_IODevice != null ) {
                    // An empty role clears the selected flag on every port of the interface. Any
                    // other role re-marks the cached ring ports.
                    if( role == PnMrpRole.Empty ) {
                        //Remove MRPRingPorts when MRP Role is removed - GUI Fix 342420 because :
                        //No MRP ring port should possibly exist from Redundancy to not-Redundancy:
                        foreach( IConfigObject cObj in InterfaceSubmodule.GetPortModules() ) {
                            cObj.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnMrpIsSelectedRingPort, false);
                        }
                    } else {
                        //bug 509345 - Order of actions should not be important as long as it yields correct results. 
                        //in MRP context, changing either updatetimemode or mrpdomain / role , will lead to a change in MRP ring ports
                        EnsurePnMrpIsSelectedRingPortAttributeSet();
                    }
                }
            }
        }

        private void EnsurePnMrpIsSelectedRingPortAttributeSet() {
            if( m_SelectedRingPortsCache != null ) {
                AttributeAccessCode ac = new AttributeAccessCode();
                foreach( IConfigObject selectedPort in m_SelectedRingPortsCache.Where(selectedPort => {
                         bool isSetMrpRingPort = selectedPort.AttributeAccess.GetAnyAttribute(AttributeNames.PnMrpIsSelectedRingPort, ac, false);
                         // Only ports whose flag could be read and is currently false are written,
                         // so the cache itself is neither added to nor shortened.
                         return (ac.IsOkay && !isSetMrpRingPort);
                     }) ) {//this ensure that there is no change in number of entries in the cache ..
                    selectedPort.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnMrpIsSelectedRingPort, true);
                }
            }
        }

        private void OnIrtSyncRoleChanged(object sender, ConfigObjectEventArgs e) {
            if( !e.CreatedDuringUndo ) {
                //for timing objects following update time setting is dependent upon IRT sync role
        	    UpdateIoCycleVariables();
        	}
        }

        private void OnPnUpdateTimeModeChanged(object sender, ConfigObjectEventArgs eventArgs) {
            if( eventArgs == null ) {
                return;
            }
            // if the attribute is not changed during Undo/Redo
            if( !eventArgs.CreatedDuringUndo ) {
                // update user adjusted values in mode USER_ADJUSTED and PN_UPDATE_TIME_MODE
                var updateTimeMode = (PnUpdateTimeMode) m_IODevice.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnUpdateTimeMode, new AttributeAccessCode(), 0);
                if( updateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeUserAdjusted || updateTimeMode == PnUpdateTimeMode.PnUpdateTimeModeFactorDepUserAdjusted ) {
                    // Rewrites ratio and stored time from the cached update time in the
                    // user-adjusted modes.
                    this.SetAdjustableUpdateTime(Convert.ToSingle(m_UpdateTime));
                }
            }
            // update editor variables, CYTATO and SLC sequence
            ExecuteCytatoAndSlcSequence(true);
            // Called after the caches are refreshed so the GUI sees current values.
            m_GUIOnPnUpdateTimeModeChanged?.Invoke(sender, eventArgs);
        }

        private void OnWatchdogFactorChanged(object sender, ConfigObjectEventArgs eventArgs) {
            // Caches are refreshed before the GUI handler runs.
            UpdateIoCycleVariables();
            m_GUIOnWatchdogFactorChanged?.Invoke(sender, eventArgs);
        }
    }
}
