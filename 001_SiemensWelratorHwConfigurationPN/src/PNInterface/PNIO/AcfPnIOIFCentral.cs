/*
 * Adds IO-controller behaviour to the PROFINET IO interface ACF for a central interface submodule.
 * InitAcf wires it into the object's actions and events, and PrepareRemove takes that wiring down
 * again through CloseActions. The wiring covers named generic methods for SLC send-clock and
 * reduction-phase calculation, SDB 2002 blocks, PDSyncData and send-clock parameter blocks, plus
 * multicast consistency and subnet-change handlers. Device exchange runs through
 * ProcessExchangeAction: the Check helpers log lost or gained features while only checking, and
 * when executing they change attributes or queue callbacks for step 6000. The send clock factor is
 * kept in a persisted attribute and in a transient copy, and readers prefer the transient one. A
 * nested helper encodes and decodes the resource partitioning block byte by byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using _BA = Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using _BU = Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.UI.Controls.Sobject.Valueblock;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.UI;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks;
using PNLogging = Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Behaviors;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Welrator.HwConfiguration.PvcHelpers;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.DC;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	/// This ACF must be loaded by all of the interfac submodules, which support PROFINET IO Base functionalities. 
	/// This ACF is derived from AcfPnIOIF and extends it with specifically IO-Controller specific called Central InterfaceSubmodule features.
	/// </summary>
    [HwcnInfo("This ACF must be loaded by all of the interfac submodules, which support PROFINET IO Base functionalities. This ACF is derived from AcfPnIOIF and extends it with specifically IO-Controller specific called Central InterfaceSubmodule features.", "Siemens AG", "I IA AS RD DH N")]
	[HwcnAction(HwcnActionType.Copy, null, new int[] { 5000, 9000 }, "Deletes the copied IOSystem at ActionStep.CopyMain if the masternode is not connected to a subnet. When a subnet is deleted, the IOSystem which is built on the subnet is also deleted.")]
    [HwcnAction(HwcnActionType.Move, null, new int[] { 9000 }, "When a subnet is deleted, the IOSystem which is built on the subnet is also deleted.")]
    [HwcnAction(HwcnActionType.Delete, null, new int[] { 1000 }, "Unsubscribe from the ObjectRemoved event of the Subnet Node link.")]
    [HwcnAction(HwcnActionType.Exchange, null, new int[] { }, "Provides PN device exchange specifics. TODO: it must be proved, how must exchange be supported at Base level!")]
    [HwcnMethod("CalculateSLCScf", HwcnMethodType.Generic, null, null, null, 0, typeof(void), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Creates the imput Xml for SLC, calls the 'StartScfCalculation' from unmanaged 'Siemens.Welrator.Hwcn.PNFunctions.Extensions.dll', and calculates the possible send clock factors.")]
    [HwcnMethod("CalculateSLCReductionPhase", HwcnMethodType.Generic, new string[] { "Mode", "ConsistencyCheckData", "RTBandwidth", "IRTBandwidth", "BreakExecution" }, new Type[] { typeof(int), typeof(ICheckConsistencyMethodData), typeof(long), typeof(long), typeof(bool) }, new HwcnDirections[] { HwcnDirections.In, HwcnDirections.In, HwcnDirections.Out, HwcnDirections.Out, HwcnDirections.Out }, 0, typeof(void), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Calls the SLC 'StartReductionPhaseCalculation' from unmanaged 'Siemens.Welrator.Hwcn.PNFunctions.Extensions.dll', in order to calculate reduction ratio, phase for the SLC frames. Bandwith for the subnet is calculated as well.")]
    [HwcnMethod("GetPnFrameDataListOfController", HwcnMethodType.Generic, new string[] { "CoreId", "PnFrameDataList" }, new Type[] { typeof(string), typeof(IPnFrameData) }, new HwcnDirections[] { HwcnDirections.In, HwcnDirections.Out }, 0, typeof(void), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Gets the PnFrameDataList for the IOController.")]
    [HwcnMethod("GetSdb2002ResourcePartitioningBlock", HwcnMethodType.Generic, new string[] { "SdbVersion", "SdbBlock" }, new Type[] { typeof(int), typeof(byte[]) }, new HwcnDirections[] { HwcnDirections.In, HwcnDirections.Out }, 0, typeof(bool), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Delivers the ResourcePartition Block of Sdb2002.")]
    [HwcnMethod("GetPdSyncDataParameters", HwcnMethodType.Generic, new string[] { "PdSyncDataStructEntry" }, new Type[] { typeof(byte[]) }, new HwcnDirections[] { HwcnDirections.Out }, 0, typeof(bool), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Delivers the PDSyncDataStruct 0x802D. Fills the data struct with the attributes of the Sync-Domain and the synchronization parameters of the Controller InterfaceSubmodule.")]
    [HwcnMethod("GetSdb2002Pdev1ABlock", HwcnMethodType.Generic, new string[] { "SdbVersion", "SelectedDataset", "SdbBlock" }, new Type[] { typeof(int), typeof(int), typeof(byte[]) }, new HwcnDirections[] { HwcnDirections.In, HwcnDirections.In, HwcnDirections.Out }, 0, typeof(bool), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Delivers data sets for the PDEV 1A block of SDB 2002. Supported datasets: 0x802C, 0x8051-PDInterfaceMrpDataCheck, 0x8052-PDInterfaceMrpDataAdjust, 0x8070.")]
    [HwcnMethod("GenerateArUuidDevicesOfController", HwcnMethodType.Generic, null, null, null, 0, typeof(void), HwcnMethodAccessTypes.Public, new string[] { "Self" }, "Generates a new ArUuid 'PnIoArUuid' for each devices assigned to the controller.")]
    [Acf("AcfPnIOIFCentral", 10, 5, 0, 0)]
	public class AcfPnIOIFCentral : AcfPnIOIF, IBandwidthContainer
	{
        #region ------------------------------------ data

        // Multiplier between a send clock factor and the SendClock word of the resource
        // partitioning block. A factor divisible by 4 is stored as factor × 31.25, so 32 becomes
        // 1000, and the set path divides by the same constant, so 1000 becomes 32 again.
        private const float m_PNTimeBaseNS = 31.25f;
        // Value of the transient send clock factor that makes SendClockEventLogger fall back to
        // the persisted PnIoSendClockFactor attribute.
        private const int m_SendClockFactorErrorValue = -1;
        // Resource keys looked up in ResourceManager when printing: the realtime settings heading,
        // plus the IO communication and realtime options sub-sections placed under it.
        protected const string s_RealtimeSettingsResourceEntry = "Heading_RealtimeSettings";
        protected const string s_IoCycleResourceEntry = "Heading_IoCommunication";
        protected const string s_SynchronizationResourceEntry = "Heading_Synchronization";
        protected const string s_RealtimeOptionsResourceEntry = "Heading_RealtimeOptions";
        // Base name of the resource set that m_ResourceManager loads, on first use, from the
        // assembly defining PNFunctions.
        protected const string s_ResourceManagerPnFunctions = "Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions";
        // Message IDs logged under the system redundancy feedback service, one by the R1 ring
        // check and one by the same-MRP-domain-name check.
        private const string s_R1BigRingPlcErrorMessageID = "CC_ERROR_SYSRED_R1_ONE_BIG_RING_PROHIBITED_PLC";
        private const string s_SameMrpDomainNameInDifferentSubnetMessageId = "CC_ERROR_SYSRED_SAME_MRP_DOMAINNAME_IN_DIFFERENT_SUBNET";

        // Subnet link of this interface's PN node, cached on the first read of SubnetNodeLink.
        // CloseActions and OnPreDelete set it back to null, so a later read resolves it again. Its
        // ObjectRemoved event drives OnSubnetRemoved.
        private IObjectLink m_SubnetNodeLink;
        // Bandwidths changed only through GenericMethodCalculateSLCReductionPhase, which passes
        // them by ref to Utility.ReadRTAndIRTBandwidths. Both stay 0 until that method has run,
        // and ConsistencyCheckIOIFCentral hands them to the cyclic bandwidth check.
        private long m_rtBandwidth;
        private long m_irtBandwidth;
        // SLC helpers created lazily by the matching properties below and bound to this ACF's
        // config object. They are kept after a run, because results such as calculated bandwidths
        // and frame lists are read from them right after each call.
        private SLCClient.SlcScfCalculation m_SlcScfCalculator;
        private SLCClient.SlcReductionPhaseCalculation m_SlcReductionPhaseCalculator;
        private SLCClient.PnFrameGeneration.FrameGeneration m_FrameGenerator;
        // Created on first use through the ResourceManager property; only the print paths read it.
        private readonly System.Lazy<System.Resources.ResourceManager> m_ResourceManager;

        #endregion

        #region ------------------------------------ properties

        // Scans the Domains link collection of this interface and returns the first domain whose
        // PnDomainType equals Synchronization. It returns null when the collection is missing or
        // holds no such domain. GetSyncDomainOfInterface does the same scan for any interface.
        protected IConfigBase SyncDomain
        {
            get
            {
                IConfigObjectCollection coll = ((IConfigObject)this.AcfManager.ConfigObject).LinkAccess.GetObjectCollection((int)DeviceItemData.Domains);
                if (coll != null)
                {
                    foreach (IConfigBase syncDomain in coll)
                    {
                        if (syncDomain.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnDomainType, new AttributeAccessCode(), 0) == Convert.ToByte(AttributeValues.PnDomainType.Synchronization))
                        {
                            return syncDomain;
                        }
                    }
                }
                return null;
            }
        }

        // Resolves and caches the Subnet link of this interface's PN node. If no PN node is found
        // the field stays null and the lookup is tried again on the next read, so every caller
        // checks for null.
        private IObjectLink SubnetNodeLink
        {
            get
            {
                if (m_SubnetNodeLink == null)
                {
                    IConfigBase pnNode = PnNavigationUtility.GetPNNode(this.AcfManager.ConfigObject);
                    if (pnNode != null)
                    {
                        m_SubnetNodeLink = pnNode.LinkAccess.GetObjectLink((int)NodeData.Subnet);
                    }
                }
                return m_SubnetNodeLink;
            }
        }

        // Return the bandwidths stored by the last reduction phase calculation for
        // IBandwidthContainer and for the consistency check; both are 0 before any calculation.
        public long RTBandwidth
        {
            get
            {
                return m_rtBandwidth;
            }
        }

        public long IRTBandwidth
        {
            get
            {
                return m_irtBandwidth;
            }
        }

        // Created on first use and then reused for every CalculateSLCScf call made on this ACF.
        private SLCClient.SlcScfCalculation SlcScfCalculator
        {
            get
            {
                if (m_SlcScfCalculator == null)
                {
                    m_SlcScfCalculator = new SLCClient.SlcScfCalculation(this.AcfManager.ConfigObject);
                }
                return m_SlcScfCalculator;
            }
        }

        // Created on first use. Its CalculatedRtBandwidth, CalculatedIrtBandwidth, BreakExecution
        // and SharedPnFrames are read back right after ExecuteSlcCalculation.
        private SLCClient.SlcReductionPhaseCalculation SlcReductionPhaseCalculator
        {
            get
            {
                if (m_SlcReductionPhaseCalculator == null)
                {
                    m_SlcReductionPhaseCalculator = new SLCClient.SlcReductionPhaseCalculation(this.AcfManager.ConfigObject);
                }
                return m_SlcReductionPhaseCalculator;
            }
        }

        // Created on first use. MethodPrepareForSLCScf fills its FrameLengthColl and
        // PnFrameDataList, which GenericMethodPrepareForSLCScf then hands back to the caller.
        private SLCClient.PnFrameGeneration.FrameGeneration FrameGenerator
        {
            get
            {
                if (m_FrameGenerator == null)
                {
                    m_FrameGenerator = new SLCClient.PnFrameGeneration.FrameGeneration(this.AcfManager.ConfigObject);
                }
                return m_FrameGenerator;
            }
        }

        // Builds a new provider on every read. The RsiProtocolActive adapter factory is added only
        // when the RSI feature flag is on and the PnIoUseRsiProtocol attribute exists on this
        // object. Otherwise the provider gets an empty factory map.
        private DynamicEomPropertyInfra OpennessPropertiesProvider
        {
            get
            {
                Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>> factories = new Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>>();
                AttributeAccessCode code = new AttributeAccessCode();
                // The value read here is discarded; only the access code is used, to test whether
                // the attribute exists at all, true or false.
                ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIoUseRsiProtocol", code, false);
                if (code.IsOkay && FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
                {
                    // The factory runs later, once per edit item, and builds the adapter for that
                    // item's current core object rather than for this ACF's object.
                    factories["RsiProtocolActive"] = item =>
                    {
                        ICoreObject coreObject = item.ActionData.CurrentObject.CoreObject;
                        IUseRsiProtocolEomPropertyAdapterComponent component = new UseRsiProtocolEomPropertyAdapterComponent(coreObject);
                        return new UseRsiProtocolEomPropertyAdapterFactory(coreObject, component);
                    };
                }
                return new DynamicEomPropertyInfra(factories);
            }
        }

        protected System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return m_ResourceManager.Value;
            }
        }

        #endregion

        #region ------------------------------------ methods

        #region Constructor

		// Only prepares the lazy resource manager. Method and event wiring waits for InitAcf,
		// because it needs the ACF manager's config object.
		public AcfPnIOIFCentral(IAcfInfo acfInfo)
            : base(acfInfo)
		{
            m_ResourceManager = new System.Lazy<System.Resources.ResourceManager>(() => new ResourceManager(s_ResourceManagerPnFunctions, typeof(PNFunctions).Assembly));
		}

        #endregion

        #region Abstract methods and hooks

        // A null manager throws before anything is registered. base.InitAcf runs first, then
        // InitActions wires methods and events, then InitAttributes seeds the transient send clock
        // factor, and the Eom adapter factory is replaced last.
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new System.ArgumentNullException("mgr");
            }
            base.InitAcf(mgr);
            InitActions();
            InitAttributes();
            EomPropertyAdapterFactory = new PnIOIFCentralEomPropertyAdapterFactory(mgr.ConfigObject);
        }

        // Unregisters the handlers added in InitActions before the base removal runs.
        public override void PrepareRemove()
        {
            CloseActions();
            base.PrepareRemove();
        }

        // Builds the property view controls for the controller dialog. When several MRP instances
        // are available, media redundancy gets its own multiple-instance PVC; otherwise it is one
        // more page of the main PVC. Null data or data that is not edit data returns at once.
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }
            IEditActionData dataItem = data as IEditActionData;
            if (dataItem == null)
            {
                return;
            }
            // only for the first item - this is the clicked object
            IServiceProvider workingContext = (IServiceProvider)dataItem.CustomArguments["WorkingContextProvider"];
            // The realtime settings and interface options pages are always added to the main PVC;
            // the media redundancy page is added only in the single-instance case below.
            IList<string> additionalPages = new List<string>();
            additionalPages.Add("ParameterRealtimeSettingsMenu");
            additionalPages.Add("ParameterInterfaceOptionsMenu");
            if (MultipleMrpUtilities.AreMultipleInstancesAvailable(ConfigObject))
            {
                IList<string> mrpMenuAttributes = new List<string>();
                mrpMenuAttributes.Add("ParameterMediaRedundancyMenu");
                PnMrpMultipleInstancePVC multiMrpPvc = new PnMrpMultipleInstancePVC(workingContext, data.CurrentObject, "PN_Device_Dialog", mrpMenuAttributes);
                multiMrpPvc.Initialize(dataItem);
            }
            else
            {
                additionalPages.Add("ParameterMediaRedundancyMenu");
            }
            // The page extensions come from whatever handles GetPnIOIFPvcExtension on this object;
            // see GetPvcExtensions.
            IEnumerable<IPvcPageExtension> pvcExtensions = GetPvcExtensions();
            PnIOIFCentralPvc pvc = PnIOIFCentralPvcFactory.GetPnIOIFCentralPvc(dataItem.CurrentObject, s_ControllerDialogName, additionalPages, workingContext, pvcExtensions);
            pvc.Initialize(dataItem);
            // In SelectedProperties mode, only the adapter names requested for this object's
            // ControllerOwnInterface item are served. SendclockComboBox is the one name turned
            // into an adapter here.
            if (dataItem.EditMode == "SelectedProperties")
            {
                IConfigBase currentObject = dataItem.CurrentObject;
                IActionDataEditItem ei = dataItem.GetFirstItem(currentObject, ActionObjectRoles.ControllerOwnInterface) as IActionDataEditItem;
                PropertyAdapterBase result = null;
                if (ei?.AdapterNames != null)
                {
                    foreach (string adapterName in ei.AdapterNames)
                    {
                        if (adapterName == "SendclockComboBox")
                        {
                            result = pvc.CreateSendclockPropertyAdapter();
                        }
                        if (result != null)
                        {
                            ei.TryAddPropertyAdapter(result);
                        }
                    }
                }
            }
        }

        // Asks this object's base actions to run GetPnIOIFPvcExtension, then reads the
        // PvcPageExtensionList argument that the handler filled. The result is null if the
        // argument is absent or has another type.
        private IEnumerable<IPvcPageExtension> GetPvcExtensions()
        {
            IMethodData actionData = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            actionData.Name = "GetPnIOIFPvcExtension";
            ConfigObject.BaseActions.CallMethod(actionData);
            return actionData.Arguments["PvcPageExtensionList"] as IEnumerable<IPvcPageExtension>;
        }

        // After the base finalization, adds the PnIoInterfaceIsOptional attribute with value false
        // and subscribes to subnet removal. For a plain create it also makes the IO controller.
        protected override void OnCreateFinalize(int stepNo, IActionData data)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }
			base.OnCreateFinalize(stepNo, data);
			data.CurrentObject.AttributeAccess.AddAnyAttribute<bool>("PnIoInterfaceIsOptional", null, false, false, true);
            IObjectLink subnetNodeLink = SubnetNodeLink;
            if (subnetNodeLink != null)
            {
                // Removing before adding leaves exactly one subscription, even when InitActions
                // already subscribed to the same link.
                subnetNodeLink.ObjectRemoved -= OnSubnetRemoved;
                subnetNodeLink.ObjectRemoved += OnSubnetRemoved;
            }
            List<AttributeValues.PnIoOperatingMode> supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(ConfigObject);
            // Copy and Move are masked out. For example, a Create with IoController among the
            // supported modes creates the controller, while a Copy of the same interface does not.
            if (((data.ActionMode & (ActionModes.Copy | ActionModes.Move)) == 0) && (supportedModes.Contains(AttributeValues.PnIoOperatingMode.IoController) || supportedModes.Contains(AttributeValues.PnIoOperatingMode.IoSupervisor)))
			{
                PnObjectUtilities.CreateIOController(data.CurrentObject, data.ActionMode);
			}
		}

		// Runs the base checks first. The controller-specific checks and the send clock log run
		// only while IO controller operating mode is active, and the optional-device check runs
		// only when optional devices are enabled for the object.
		protected override void MethodConsistencyCheck(IMethodData methodData)
		{
            if (methodData == null)
            {
                throw new System.ArgumentNullException("methodData");
            }
			base.MethodConsistencyCheck(methodData);
            if (PnAttributeUtility.IsPnIoControllerOperatingModeActive(ConfigObject))
            {
                ConsistencyCheckIOIFCentral(methodData, ConfigObject, SyncDomain);
                SendClockEventLogger();
                if (_BU.MachineTailor.MachineTailorUtility.IsOptionalDeviceEnabled(methodData.ConfigObject))
                {
                    Tailor.MachineTailoring.UI.OptionalDeviceGUIDecentral optionalDeviceGui =
                        new Tailor.MachineTailoring.UI.OptionalDeviceGUIDecentral(methodData.ConfigObject);
                    optionalDeviceGui.OptionalDevice.CheckConsistency
                        (methodData as ICheckConsistencyMethodData,
                        "PnFunctionsInterfaceSubmodulesFeedback");
                }
            }
        }

        // Logs the send clock for diagnostics. The transient factor is preferred; -1 falls back to
        // the persisted attribute, and -1 again if that is missing. The factor is scaled by
        // 0.03125, so 32 gives 1 and 8 gives 0.25, and is formatted with the invariant culture so
        // the text does not depend on the UI locale.
        private void SendClockEventLogger()
        {
            long transientAttribute = AttributeUtilities.GetTransientPnSendClockFactor(this.ConfigObject, 0);
            if (transientAttribute == m_SendClockFactorErrorValue)
            {
                transientAttribute = ConfigObject.AttributeAccess.GetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, new AttributeAccessCode(), -1L);
            }
            float sendClock = Convert.ToSingle(transientAttribute, CultureInfo.InvariantCulture) * 0.03125f;
            // Logging
            string deviceName;
            string stationName;
            string interfaceName;
            string subnetName;
            string stationNumber;
            // Device, station, interface, subnet name and station number are gathered by the
            // logger itself from the core object and passed back into the send clock entry.
            PNLogging.SendClockEventSource.Logger.GetDeviceLoggingData(this.ConfigObject.CoreObject, out deviceName, out stationName, out interfaceName, out subnetName, out stationNumber);
            PNLogging.SendClockEventSource.Logger.SendClockValue(sendClock.ToString(CultureInfo.InvariantCulture.NumberFormat), interfaceName, deviceName, subnetName, stationName, stationNumber);
        }

        // Runs as a multicast step. When an earlier handler already returned true it does nothing;
        // otherwise a non-empty AttributeName makes the PVC record where the UI should navigate.
        protected override void MulticastMethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new System.ArgumentNullException("methodData");
            }
                bool isCommandSuccessfull = methodData.ReturnValue != null && (bool)methodData.ReturnValue;
            // Set "Go To"- Attribut, if existent!
            if (!isCommandSuccessfull)
            {
                String attributeName = methodData.Arguments["AttributeName"].ToString();
                if (!String.IsNullOrEmpty(attributeName))
                {
                    PnIOIFCentralPvc.SetGoToInformation(methodData, attributeName);
                }
            }
		}

		// Saves attributes that must survive a device exchange, as strings under fixed keys that
		// SetBackPackStuffIfAny maps back: 1046 PnIoExchangeWithoutMMC, 1070
		// PnAllowOverwriteNoIActive, 1072 the send clock factor and 700 PnIoUseRsiProtocol.
		protected override void GetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
		{
            base.GetBackPackStuffIfAny(ref backPackAttributes);
            if (backPackAttributes == null)
            {
                throw new System.ArgumentNullException("backPackAttributes");
            }
			AttributeAccessCode code = new AttributeAccessCode();
			uint oldIoState = ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", code, 1u);
			// Stored only when the attribute exists. The indexer overwrites an entry of the same
			// key, while the Add calls below fail on a key that is already present.
			if (code.IsOkay)
			{
				backPackAttributes[1046] 
                    = oldIoState.ToString(CultureInfo.InvariantCulture);
			}

			// The active flag is saved only when the interface supports overwriting; if the flag
			// cannot be read it is saved as False.
			bool allowOverwriteNoi = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoISupported", code.GetNew(), false);
			if (allowOverwriteNoi)
			{
				bool allowOverwriteNoIState = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoIActive", code.GetNew(), false);
				backPackAttributes.Add(1070, allowOverwriteNoIState.ToString());
			}

            // A negative transient value means no calculated factor, so the persisted attribute is
            // saved instead, and -1 if that is missing too. For example, transient -1 with
            // persisted 16 saves "16".
            long sendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(ConfigObject, 0);
            if (sendClockFactor < 0) // Calculate Send Clock Factor dialog in not visited
            {
                sendClockFactor = ConfigObject.AttributeAccess.GetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, new AttributeAccessCode(), -1L);
            }
            backPackAttributes.Add(1072, sendClockFactor.ToString(CultureInfo.InvariantCulture));

            // Saved only with the RSI feature on and the attribute present; SetBackPackStuffIfAny
            // tests the same flag before restoring it.
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                bool useRsi = ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIoUseRsiProtocol", code.GetNew(), true);
                if (code.IsOkay)
                {
                    backPackAttributes.Add(700, useRsi.ToString());
                }
            }
        }

		// Restores the values saved by GetBackPackStuffIfAny onto the new object. Unknown keys are
		// ignored, and a value that is not a valid bool or number makes Convert throw.
		protected override void SetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
		{
            base.SetBackPackStuffIfAny(ref backPackAttributes);
            if (backPackAttributes == null)
            {
                return;
            }
			foreach (KeyValuePair<long, string> act in backPackAttributes)
			{
				switch (act.Key)
				{
					case 700:
                        if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
                        {
                            bool useRsi = Convert.ToBoolean(act.Value, CultureInfo.InvariantCulture);
                            ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIoUseRsiProtocol", useRsi);
                        }
						break;
					case 1046:
                        ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIoExchangeWithoutMMC", 
                            Convert.ToUInt32(act.Value, CultureInfo.InvariantCulture));
						break;
					case 1070:
						ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnAllowOverwriteNoIActive",
							Convert.ToBoolean(act.Value, CultureInfo.InvariantCulture));
						break;
					// The factor is written both to the persisted attribute and to the transient
					// copy, so readers that prefer the transient value see the restored one.
					case 1072:
						long newSendClockFactor = Convert.ToInt64(act.Value, CultureInfo.InvariantCulture);
						this.ConfigObject.AttributeAccess.SetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, newSendClockFactor);
						AttributeUtilities.SetTransientPnSendClockFactor(this.ConfigObject, newSendClockFactor);
						break;
				}
			}
		}

		// Decides which object receives an uploaded or imported attribute. If the base claims
		// none, the listed names go to this ConfigObject, and any other name returns null.
		public override IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
		{
            IConfigObject result = base.GetObjectToSetUploadImportAttribute(configObject, attributeName);
			if (result != null)
			{
				return result;
			}
			switch (attributeName)
			{
				case "LastModifiedBy":
				case "PnTcpKeepAlive":
				case "PnCbaMode":
				case "PnIoRatio":
				case "PnIoExchangeWithoutMMC":
				case "PnIoArRecordSupported":
				case "PnIsObFilterActivated":
				case "PnIoOperatingMode":
				case "PnIoSendClockFactor":
				{
					return ConfigObject;
				}
			}
			return null;
		}

        // Handles upload attributes that need special treatment. SHARED_DEVICE_SUPPORTED may raise
        // PnIoNumberOfAR; PnIoArRecordSupported is reported as handled without writing anything;
        // any other name returns false so the caller deals with it.
        public override bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            switch (attributeName)
            {
                case "SHARED_DEVICE_SUPPORTED":
                    SetPnIoNumberOfAR(attributeName, attributeValue);
                    return true;
                case DbAttributes.PnIoArRecordSupported:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Exchange-Hook of PN device.
        /// </summary>
        /// <param name="exchangeActionData">Exchange data</param>
        /// <param name="exchangeActionManager">ActionManager</param>
        protected override void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            // For a pasted object, OnExchangePostExchange is queued for step 6000 before the base
            // runs. The feature checks then run only for the role that matters in this pass:
            // TargetObject while checking, PastedObject while executing.
            if (exchangeActionData == null)
            {
                throw new System.ArgumentNullException("exchangeActionData");
            }
            if (exchangeActionManager == null)
            {
                throw new System.ArgumentNullException("exchangeActionManager");
            }
            // Register post exchange call
            ActionObjectRoles currentObjectRoles = exchangeActionData.GetRoles(exchangeActionData.CurrentObject);
            
            if ((currentObjectRoles & ActionObjectRoles.PastedObject) != 0)
            {
                exchangeActionManager.RegisterForStep(6000, OnExchangePostExchange);
            }
            base.ProcessExchangeAction(exchangeActionData, exchangeActionManager);

            // In check-only mode the item is the target of the exchange; in execution mode it is
            // the pasted result.
            ActionObjectRoles role = exchangeActionManager.IsCheckOnly ? ActionObjectRoles.TargetObject : ActionObjectRoles.PastedObject;
            if ((currentObjectRoles & role) == ActionObjectRoles.None)
            {
                return;
            }
            IActionDataExchangeItem currentDataItem = exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, role) as IActionDataExchangeItem;
            
            // Add here the exchange features of the IF by feature
            CheckTcpKeepAliveLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckSharedDeviceFeatureLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckSharedIDeviceFeatureLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckAddressTailoringLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckMachineTailoringLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckExpertModeLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckFastStartUpFeatureLost(exchangeActionManager, currentDataItem);

            CheckPROFIEnergyUseLost(exchangeActionData, exchangeActionManager, currentDataItem);
            CheckPROFIEnergyUseAdded(exchangeActionManager, currentDataItem);

            CheckSCF3IDeviceSupportLost(exchangeActionManager, currentDataItem);

            CheckSynchronisationLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckSendclockStillSupported(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckAllowOverwriteFeatureLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckFeedInLoadLimitationLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckDfpFunctionallityLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckSCF3IDeviceSupportLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckAssetManagementSupportLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckOptionalDevice(exchangeActionManager, currentDataItem);

            CheckSwitchedS1CentralSystemRedundancyLost(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckR1CentralSystemRedundancyLost(exchangeActionData, exchangeActionManager, currentDataItem);

            // ArUuids are regenerated only when the current object is the pasted object; see
            // GenerateNewPnArUuid.
            GenerateNewPnArUuid(exchangeActionData, currentObjectRoles);

            CheckHighNetload(exchangeActionData, exchangeActionManager, currentDataItem);

            CheckPreventIDeviceExchange(exchangeActionData, exchangeActionManager, currentDataItem);

            // Add here the exchange features of the IF by feature flag.
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR"))
            {
                CheckNIOCRLost(exchangeActionData, exchangeActionManager, currentDataItem);
                CheckNIOCRAdded(exchangeActionData, exchangeActionManager, currentDataItem);
            }
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.RSI.RsiIplessCommunicationExchangeHelper.CheckCentralRsiExchange(exchangeActionData, currentDataItem);
            }
        }

        // Compares PnIoIDeviceSharedCapable of the two interfaces chosen by
        // GetParticipatingInterfaceSubmodules, only when the first one runs in IO device mode. In
        // the check pass, capable to not capable fails the exchange with a message box, and not
        // capable to capable only informs. In the execute pass, an upgrade sets the new
        // interface's flag to false. Every outcome goes to the device exchange log.
        private static void CheckPreventIDeviceExchange(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            string featureName = "";
            string returnCode = "";
            string mode = "";
            (IConfigBase participatingCentralInterfaceSubmodule, IConfigBase participatingDeviceInterfaceSubmodule) = GetParticipatingInterfaceSubmodules(currentDataItem, exchangeActionManager.IsCheckOnly);

            // Return if the exchanged interface submodule has no IO-Device role
            if (!IsCheckPreventIDeviceExchangePreconditionMet(participatingCentralInterfaceSubmodule))
            {
                return;
            }

            bool isIDeviceCapableOfSourceInterface = GetAttributePnIoIDeviceSharedCapable(participatingCentralInterfaceSubmodule);
            bool isIDeviceCapableOfTargetInterface = GetAttributePnIoIDeviceSharedCapable(participatingDeviceInterfaceSubmodule);

            if (exchangeActionManager.IsCheckOnly)
            {
                mode = "Check";
                if (isIDeviceCapableOfSourceInterface && !isIDeviceCapableOfTargetInterface)
                {
                    returnCode = ActionReturnCode.Failure.ToString();
                    featureName = "IDevicePisidDowngrade";
                    exchangeActionData.FeedbackContext.Log("Siemens.Welrator.HwConfiguration.Application.ChangeDeviceType", "ExchangeInformationLog.NoSharedIDevicePossible", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, participatingCentralInterfaceSubmodule.CoreObject.GetName()));
                    exchangeActionData.ReturnCode = ActionReturnCode.Failure;
                }
                else if (!isIDeviceCapableOfSourceInterface && isIDeviceCapableOfTargetInterface)
                {
                    returnCode = ActionReturnCode.Okay.ToString();
                    featureName = "IDevicePisidUpgrade";
                    exchangeActionData.FeedbackContext.Log("Siemens.Welrator.HwConfiguration.Application.ChangeDeviceType", "ExchangeInformationLog.DisableSharedIDeviceFeature", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, participatingCentralInterfaceSubmodule.CoreObject.GetName()));
                }
                else
                {
                    returnCode = ActionReturnCode.NoError.ToString();
                    featureName = "IDevicePisidNoChange";
                }
            }
            else // Execute Exchange
            {
                mode = "Execute";
                if (!isIDeviceCapableOfSourceInterface && isIDeviceCapableOfTargetInterface)
                {
                    returnCode = ActionReturnCode.Okay.ToString();
                    featureName = "IDevicePisidUpgrade";
                    participatingDeviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnIoIDeviceSharedCapable", false);
                }
                else
                {
                    returnCode = ActionReturnCode.NoError.ToString();
                    featureName = "IDevicePisidNoChange";
                }
            }
            //Logging-Implementation
            PNLogging.PnInterfaceEventSource.Logger.DeviceExchange(
                mode,
                String.Empty,
                String.Empty,
                String.Empty,
                returnCode,
                featureName);
            //Logging-Implementation
        }

        // Returns the (old, new) interface pair for the current pass. The block comments explain
        // why the items differ between checking and executing.
        private static (IConfigBase central, IConfigBase device) GetParticipatingInterfaceSubmodules(IActionDataExchangeItem currentDataItem, bool isCheckOnly)
        {
            if (isCheckOnly)
            {
                /*
                    * Both are not the same if exchange is performed in multiproject context.
                    * In this case, ConfigObject is on the master while target is on the slave.
                */
                return (currentDataItem.Target, currentDataItem.TemporaryObject);
            }
            else // Occurs after program switch
            {
                /*
                    * In the replace operation to the master the target is Source and source is Target.
                    * We must check Source, because the current device on the master contains all the relevant features. 
                    * That doesn't mean that Target is the master. In the case "Exchange" in a multiproject context target is the slave.
                */
                return (currentDataItem.Source, currentDataItem.Target);
            }
        }
        // True only for an interface submodule whose PnIoOperatingMode can be read and contains
        // the IoDevice flag. A missing attribute reads as 0, fails the access code and returns
        // false.
        private static bool IsCheckPreventIDeviceExchangePreconditionMet(IConfigBase interfaceSubmodule)
        {
            if (!DeviceItemType.IsInterfaceSubmodule(interfaceSubmodule))
            {
                return false;
            }
            AttributeAccessCode accessCode = new AttributeAccessCode();
            AttributeValues.PnIoOperatingMode pnIoOperatingMode = (AttributeValues.PnIoOperatingMode)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(PnCentralInterface.s_PnIoOperatingMode, accessCode, 0u);
            return accessCode.IsOkay && pnIoOperatingMode.HasFlag(AttributeValues.PnIoOperatingMode.IoDevice);
        }
        // A missing attribute counts as not capable.
        private static bool GetAttributePnIoIDeviceSharedCapable(IConfigBase interfaceSubmodule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool pnIoIDeviceSharedCapable = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoIDeviceSharedCapable", accessCode, false);
            return pnIoIDeviceSharedCapable;
        }

        // Acts only in the check pass. It may log both the lost warning and the gained info,
        // because the two tests are independent. The device name in the message is the current
        // object's NodeNameUI, or empty when that attribute is missing.
        void CheckHighNetload(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                PNInterface.PNBasic.HighNetload.IHighNetloadExchangeRole exchangeRole = new PNInterface.PNBasic.HighNetload.HighNetloadExchangeRole(currentDataItem);
                PNInterface.PNBasic.HighNetload.IHighNetloadExchangeService exchangeService = new PNInterface.PNBasic.HighNetload.HighNetloadExchangeService();

                string deviceName = currentDataItem.ActionData.CurrentObject?.AttributeAccess.GetAnyAttribute<string>(DbAttributes.NodeNameUI, new AttributeAccessCode(), string.Empty);

                if (exchangeService.IsHighNetloadFeatureLost(exchangeRole))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_PN_AVAILABLE_DURING_HIGH_NETLOAD_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, deviceName));
                }
                if (exchangeService.IsHighNetloadFeatureGained(exchangeRole))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_INFO_PN_AVAILABLE_DURING_HIGH_NETLOAD_GAINED", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, deviceName));
                }
            }
        }

        // Warns in the check pass when R1 central system redundancy is lost; nothing happens in
        // the execute pass.
        void CheckR1CentralSystemRedundancyLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsR1CentralSystemRedundancyLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_SYSRED_R1_CAPABILTY_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Warns in the check pass when switched S1 central system redundancy is lost; nothing
        // happens in the execute pass.
        void CheckSwitchedS1CentralSystemRedundancyLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {

            if (DeviceExchangeHelper.IsSwitchedS1CentralSystemRedundancyLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_SYSRED_SWS1_CAPABILTY_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Execute pass only. It always queues the domain-dirty callback for step 6000, and also
        // queues SetDeviceAsOptional when the old device was optional and the new target is
        // IDevice capable.
        void CheckOptionalDevice(IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (!exchangeActionManager.IsCheckOnly)
            {
                exchangeActionManager.RegisterForStep(
                    6000,
                    ExchangePostExchangeForceCytatoAndSlcAfterExchange);

                if (DeviceExchangeHelper.IsOptionalDevice(currentDataItem.Source))
                {
                    if (DeviceExchangeHelper.TargetIsIDeviceCapable(currentDataItem.Target))
                    {
                        exchangeActionManager.RegisterForStep(
                            6000,
                            SetDeviceAsOptional);
                    }
                }
            }
        }

        // Check pass only: warns that asset management is not supported by the new device.
        void CheckAssetManagementSupportLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsAssetManagementSupportLost(currentDataItem))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "ASSET_MANAGEMENT_NOT_SUPPORTED", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Check-pass overload. It logs SYNC_SETTINGS_LOST, and its execute-pass twin below resets
        // the RT class.
        void CheckSCF3IDeviceSupportLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsSCF3IDeviceSupportLost(currentDataItem))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "SYNC_SETTINGS_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }
        // Check pass only: warns when the helper reports DFP capabilities as lost.
        void CheckDfpFunctionallityLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsDfpFunctionallityLost(currentDataItem, true))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "DFP_CAPABILITIES_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Check pass only: warns about lost feed-in load limitation; nothing is changed during
        // execution.
        void CheckFeedInLoadLimitationLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsFeedInLoadLimitationLost(currentDataItem))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "FEED_IN_LOAD_LIMITATION_FEATURE_LOST_DEVICE_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Check pass only: warns that allow-overwrite of the name of interface is lost.
        void CheckAllowOverwriteFeatureLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsAllowOverwriteFeatureLost(currentDataItem))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "ALLOW_OVERWRITE_NOI_FEATURE_LOST_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Unlike the other checks, the helper reports support, so the warning is logged when it
        // returns false.
        void CheckSendclockStillSupported(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (!DeviceExchangeHelper.IsSendclockStillSupported(currentDataItem))
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "SENDCLOCK_NOT_SUPPORTED", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Check pass only; the message names the current object by its NodeNameUI.
        void CheckSynchronisationLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsSynchronisationLost(currentDataItem))
                {
                    string deviceName = currentDataItem.ActionData.CurrentObject?.AttributeAccess.GetAnyAttribute<string>(DbAttributes.NodeNameUI, new AttributeAccessCode(), string.Empty);
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "SYNC_SETTINGS_LOST_INTERFACE", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, deviceName));
                }
            }
        }

        // Execute-pass overload of the check above. When the new device loses the support, the
        // RtClass property of the target's PnIrtIFDecentralBL behavior is set to 0. The BL service
        // is disposed when the using block ends.
        void CheckSCF3IDeviceSupportLost(IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (!exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsSCF3IDeviceSupportLost(currentDataItem))
                {
                    using (IBLService directedObject = BLServiceFactory.GetBLService<IBaseBehavior>(currentDataItem.Target, "PnIrtIFDecentralBL"))
                    {
                        IBLProperty<byte> propWrapper = directedObject.GetBLProperty<byte>("RtClass");
                        propWrapper.PropertyValue = 0;
                    }
                }
            }
        }

        // Gained PROFIenergy use is applied only in the execute pass, at step 6000, and nothing is
        // logged.
        void CheckPROFIEnergyUseAdded(IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsPROFIEnergyUseAdded(currentDataItem))
            {
                if (!exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangePROFIEnergyAdded);
                }
            }
        }

        // Logged in the check pass. In the execute pass, PnPROFIEnergyUse is cleared at step 6000
        // by ExchangePostExchangePROFIEnergyLost.
        void CheckPROFIEnergyUseLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsPROFIEnergyUseLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_ENERGY_FEATURE_LOST_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangePROFIEnergyLost);
                }
            }
        }

        // No message is logged for fast startup loss. In the execute pass it is disabled at the
        // connected devices at step 6000.
        void CheckFastStartUpFeatureLost(IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (!exchangeActionManager.IsCheckOnly)
            {
                if (DeviceExchangeHelper.IsFastStartUpFeatureLost(currentDataItem))
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangeFastStartUpLost);
                }
            }
        }

        // Expert mode loss is logged while checking. While executing, expert mode is turned off at
        // step 6000 where the sync domain cannot fragment.
        void CheckExpertModeLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsExpertModeLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "EXPERT_MODE_FEATURE_LOST_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangeExpertModeLost);
                }
            }
        }

        // Machine tailoring loss is logged while checking. While executing, optional devices and
        // programmable peer partner ports are disallowed at step 6000.
        void CheckMachineTailoringLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsMachineTailoringLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "MACHINE_TAILORING_FEATURE_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangeMachineTailoringLost);
                }
            }
        }

        // Address tailoring loss is logged while checking, and disabled on the IO system at step
        // 6000 while executing.
        void CheckAddressTailoringLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsAddressTailoringLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "ADDRESSTAILORING_FEATURE_LOST_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangeAddressTailoringLost);
                }
            }
        }

        // Shared IDevice loss is only logged; the execute-pass handling is in
        // CheckPreventIDeviceExchange.
        void CheckSharedIDeviceFeatureLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsSharedIDeviceFeatureLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "SHAREDIDEVICE_FEATURE_LOST_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Shared device loss is logged while checking. While executing, shared IO assignment is
        // disabled on the devices at step 6000.
        void CheckSharedDeviceFeatureLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsSharedDeviceFeatureLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "SHAREDDEVICE_FEATURE_LOST_CONTROLLER_MSG", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangeSharedDeviceLost);
                }
            }
        }

        // A lost TCP keep-alive setting is logged while checking, and reset from the new device's
        // maximum at step 6000 while executing.
        void CheckTcpKeepAliveLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsTcpKeepAliveLost(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "PNTCPKEEPALIVE_SETTING_LOST", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(
                        6000,
                        ExchangePostExchangeTcpKeepAliveLost);
                }
            }
        }

        // Both nIOCR checks only log in the check pass, one for lost and one for gained support as
        // IO controller.
        void CheckNIOCRLost(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsNIOCRLostForController(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "NIOCR_FEATURE_LOST_MSG_IOC", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        void CheckNIOCRAdded(IActionData exchangeActionData, IActionManager exchangeActionManager, IActionDataExchangeItem currentDataItem)
        {
            if (DeviceExchangeHelper.IsNIOCRGainedForIoController(currentDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "NIOCR_FEATURE_ADD_MSG_IOC", DisplayStrategy.MessageBox, new Siemens.Automation.CommonServices.MessageCellParameters(null as Siemens.Automation.CommonServices.ILocationNavigator, null));
                }
            }
        }

        // Only for the pasted object: walks the devices of its controller and regenerates their
        // ArUuids. A null current object or a null device collection stops without doing anything.
        void GenerateNewPnArUuid(IActionData exchangeActionData, ActionObjectRoles currentObjectRoles)
        {
            if ((currentObjectRoles & ActionObjectRoles.PastedObject) != ActionObjectRoles.None)
            {
                IConfigBase configObject = exchangeActionData.CurrentObject;
                if (configObject == null)
                {
                    return;
                }
                IConfigObjectCollection deviceCollection = NavigationUtilities.GetDevicesOfController(configObject.ConfigObject);
                if (deviceCollection == null)
                {
                    return;
                }
                GenerateNewPnArUuidForInterfaces(deviceCollection);
            }
        }

        // Only entries whose operating mode is exactly IoDevice or IoSupervisor get a new ArUuid.
        // Null entries and other modes, including combined flag values, are skipped.
        void GenerateNewPnArUuidForInterfaces(IConfigObjectCollection interfaces)
        {
            foreach (IConfigObject configObject in interfaces)
            {
                if (configObject != null)
                {
                    AttributeValues.PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(configObject);
                    if (operatingMode == AttributeValues.PnIoOperatingMode.IoDevice || operatingMode == AttributeValues.PnIoOperatingMode.IoSupervisor)
                    {
                        SdbUtility.GenerateNewPnArUuid(configObject);
                    }
                }
            }
        }

        // Resets PnTcpKeepAlive on the new interface to the first entry of the Xdd MaxValues
        // composite attribute. Nothing changes if the composite cannot be read or its first
        // element is null. The long is cast to uint, so values outside the uint range wrap.
        private void ExchangePostExchangeTcpKeepAliveLost(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            AttributeAccessCode code = new AttributeAccessCode();
            ICompositeAttribute tcpKeepAliveAttr = data.CurrentObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(string.Format("{0}/{1}", "Xdd:PnTcpKeepAlive", "MaxValues"), code, null);
            if (!code.IsOkay)
            {
                return;
            }
            if (tcpKeepAliveAttr[0] != null)
            {
                long val;
                tcpKeepAliveAttr[0].GetValueAsInt64(out val);
                data.CurrentObject.AttributeAccess.SetAnyAttribute<uint>(PnCentralInterface.s_PnTcpKeepAlive, (uint)val);
            }
        }

        // Like the other step 6000 callbacks below, it ignores data that is not exchange data and
        // passes the pasted item of the current object to a DeviceExchangeHelper routine.
        private void ExchangePostExchangeSharedDeviceLost(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            DeviceExchangeHelper.DisableSharedIoAssignmentOnDevices(data.GetFirstItem(data.CurrentObject, ActionObjectRoles.PastedObject) as IActionDataExchangeItem, true);
        }

        private void ExchangePostExchangeAddressTailoringLost(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            DeviceExchangeHelper.DisableAddressTailoringOnIOSystem(data.GetFirstItem(data.CurrentObject, ActionObjectRoles.PastedObject) as IActionDataExchangeItem);
        }

        private void ExchangePostExchangeMachineTailoringLost(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            // The same pasted item feeds both helper calls, so optional devices are disallowed
            // before peer partner ports.
            IActionDataExchangeItem actionDataExchangeItem = data.GetFirstItem(data.CurrentObject, ActionObjectRoles.PastedObject) as IActionDataExchangeItem;
            DeviceExchangeHelper.DisallowOptionalDevices(actionDataExchangeItem);
            DeviceExchangeHelper.DisallowProgrammablePeerPartnerPorts(actionDataExchangeItem);
        }

        private void ExchangePostExchangeExpertModeLost(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            DeviceExchangeHelper.DisableExpertModeOnSyncDomainIfFragmentationNotPossible(data.GetFirstItem(data.CurrentObject, ActionObjectRoles.PastedObject) as IActionDataExchangeItem);
        }

        // Marks every domain dirty through the DomainDirtyFlagDlc loaded from the temporary
        // object's working context. It stops when there is no pasted item or temporary object, and
        // does nothing when the loaded DLC is not an IDomainDirtyFlag.
        private void ExchangePostExchangeForceCytatoAndSlcAfterExchange(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            IActionDataExchangeItem actionDataExchangeItem = data.GetFirstItem(data.CurrentObject, ActionObjectRoles.PastedObject) as IActionDataExchangeItem;
            if (actionDataExchangeItem == null)
            {
                return;
            }
            if (actionDataExchangeItem.TemporaryObject == null)
            {
                return;
            }

            var dlc = actionDataExchangeItem.TemporaryObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc");
            var dfs = dlc as IDomainDirtyFlag;
            dfs?.SetAllDomainsDirty();
        }

        private void ExchangePostExchangeFastStartUpLost(int stepNo, IActionData actionData)
        {
            IExchangeActionData data = actionData as IExchangeActionData;
            if (data == null)
            {
                return;
            }
            DeviceExchangeHelper.DisableFastStarUpAtConnectedDevices(data.GetFirstItem(data.CurrentObject, ActionObjectRoles.PastedObject) as IActionDataExchangeItem);
        }

        // Clears PnPROFIEnergyUse on every virtual submodule of this object's virtual IDevice. The
        // Added variant below sets the flag to true the same way.
        private void ExchangePostExchangePROFIEnergyLost(int stepNo, IActionData actionData)
        {
            foreach (IConfigObject currentVirtualSubmodule in NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(actionData.CurrentObject.ConfigObject, true)))
            {
                currentVirtualSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnPROFIEnergyUse", false);
            }
        }

        private void ExchangePostExchangePROFIEnergyAdded(int stepNo, IActionData actionData)
        {
            foreach (IConfigObject currentVirtualSubmodule in NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(actionData.CurrentObject.ConfigObject, true)))
            {
                currentVirtualSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnPROFIEnergyUse", true);
            }
        }

        // Hooks this ACF into its object: init events for delete, copy and move, the named generic
        // methods, multicast handlers and attribute-change events. Names and multicast priorities
        // here must match those used in CloseActions for the handlers to be removed.
        private void InitActions()
        {
            IBaseActions baseActions = ((IConfigObject)this.AcfManager.ConfigObject).BaseActions;
            IConfigEvents events = ((IConfigObject)this.AcfManager.ConfigObject).Events;
            baseActions.DeleteInit += OnDeleteInit;
            baseActions.CopyInit += OnCopyInit;
            baseActions.MoveInit += OnMoveInit;
            // These are the names other objects pass to CallMethod; the HwcnMethod attributes on
            // the class describe the arguments of several of them.
            baseActions.RegisterMethod("CalculateSLCScf", GenericMethodCalculateSLCScf);
            baseActions.RegisterMethod("PrepareForSLCScf", GenericMethodPrepareForSLCScf);
            baseActions.RegisterMethod("CalculateSLCReductionPhase", GenericMethodCalculateSLCReductionPhase);
            baseActions.RegisterMethod("GetSdb2002ResourcePartitioningBlock", GenericMethodGetSdb2002ResourcePartitioningBlock);
            baseActions.RegisterMethod("SetSdb2002ResourcePartitioningBlock", GenericMethodSetSdb2002ResourcePartitioningBlock);
            baseActions.RegisterMethod("GetIOsysUsage", GenericMethodGetIoSysUsage);
            baseActions.RegisterMethod("GetPdSyncDataParameters", GenericMethodGetPdSyncDataStruct);
            baseActions.RegisterMethod("SetPdSyncDataParameters", GenericMethodSetPdSyncDataStruct);
            baseActions.RegisterMethod("GetSdb2002Pdev1ABlock", GenericMethodGetSdb2002Pdev1ABlock);
            baseActions.RegisterMethod("SetSdb2002Pdev1ABlock", GenericMethodSetSdb2002Pdev1ABlock);
            baseActions.RegisterMethod("SetSendClockIosystem", GenericMethodSetSendClockIosystem);
            baseActions.RegisterMethod("GetSendClockParameterBlocks", GenericMethodGetSendClockParameterBlocks);
            baseActions.RegisterMethod("SetSendClockParameterBlocks", GenericMethodSetSendClockParameterBlocks);
            baseActions.RegisterMethod("GenerateArUuidDevicesOfController", GenericMethodGenerateArUuidDevicesOfController);
            baseActions.RegisterMethod("GetPnFrameDataListOfController", GenericMethodGetPnFrameDataListOfController);
            // The two CheckConsistency handlers sit at priorities 1000 and 9000:
            // MethodConsistencyCheckPrepare at the first, and the forwarding to the IO controller
            // at the second.
            baseActions.RegisterMulticastMethod("SubnetConnectionChanged", 100, MulticastMethodSubnetConnectionChanged);
            baseActions.RegisterMulticastMethod("CheckConsistency", 1000, MethodConsistencyCheckPrepare);
            baseActions.RegisterMulticastMethod("CheckConsistency", 9000, ForwardConsistencyCheck);
            
            // PnIoSendClockFactor has two handlers: one raises the SLC counters in the sync
            // domain, the other notifies the controller's IO devices.
            events.RegisterAttributeChanged("PnIoRatio", OnSLCInputParametersChanged);
            events.RegisterAttributeChanged("PnIoSendClockFactor", OnSLCInputParametersChanged);
            events.RegisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                OpennessPropertiesProvider.Register(baseActions);
                events.RegisterAttributeChanged("PnIoUseRsiProtocol", OnPnIoUseRsiProtocolChanged);
            }

            events.LinkDeleted += Events_PnDxLinkDeleted;

            // Subscribed directly here. OnCreateFinalize, OnCopyFinalize and OnMoveFinalize
            // subscribe again using remove-then-add, so this handler is not attached twice.
            IObjectLink subnetLink = SubnetNodeLink;
            if (subnetLink != null)
            {
                subnetLink.RegisterForAutoDispose();
                subnetLink.ObjectRemoved += OnSubnetRemoved;
            }
            RegisterCirFreezeChange();
        }

        // Switching the protocol off is delegated to the IO system through a generic method call;
        // without an IO system nothing happens.
        private void OnPnIoUseRsiProtocolChanged(object sender, ConfigObjectEventArgs e)
        {

            if (e.CreatedDuringUndo)
            {
                // No reaction on attribute changes in the undo context
                return;
            }
            // An action is only required if the RSI feature needs to be removed
            if (!ConfigObject.AttributeAccess.GetAnyAttribute<bool>(DbAttributes.PnIoUseRsiProtocol, new AttributeAccessCode(), false))
            {
                // Find the IO-System
                var ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(ConfigObject);
                if (ioSystem != null)
                {
                    var method = ioSystem.HwcnBasicsFacade.CreateMethodData();
                    method.Name = PnBasicsMethods.DeactivateCommunicationWithoutAssignedIpInIoSystem;
                    ioSystem.BaseActions.CallMethod(method);
                }
            }
        }

        // When a publisher or consumer direct-data-exchange link is deleted outside undo and this
        // interface has neither kind of link left, the IO controller's PnIoFrameClass is set to 1.
        // Both link collections are disposed when the using blocks end, whichever path is taken.
        private void Events_PnDxLinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            ICoreObject central = NavigationUtilities.GetIOController(ConfigObject.CoreObject);
            LinkDeletedEventArgs args = e as LinkDeletedEventArgs;

            using (ICoreObjectCollection publisher2DirectLinks = ConfigObject.CoreObject.GetLinkedObjects(DeviceItemData.Publisher2DirectDataExchange, GetLinkedObjectsFlags.ConsiderChildCollectionObjects))
            using (ICoreObjectCollection consumer2DirectLinks = ConfigObject.CoreObject.GetLinkedObjects(DeviceItemData.Consumer2DirectDataExchange, GetLinkedObjectsFlags.ConsiderChildCollectionObjects))
            {
                if (args != null)
                {
                    if (!args.CreatedDuringUndo)
                    {
                        if (central != null)
                        {
                            if (args.Relation.Id == DeviceItemData.Publisher2DirectDataExchange || args.Relation.Id == DeviceItemData.Consumer2DirectDataExchange)
                            {
                                // Both counts must be zero. For example, deleting one of two
                                // consumer links leaves the frame class unchanged.
                                if (publisher2DirectLinks.Count == 0 && consumer2DirectLinks.Count == 0)
                                {
                                    central.SetAttribute("PnIoFrameClass", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", 1L);
                                }
                            }
                        }
                    }
                    return;
                }
            }
        }

        // Reacts to the parent CPU's CIR freeze attribute. If the checker reports the attributes
        // as needed, the CIR attribute provider adds them to each object the collector returns for
        // this interface.
        private void OnCirFreezeChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e.CreatedDuringUndo)
            {
                // No reaction on attribute changes in the undo context
                return;
            }
            if (new _BU.Cir.CirAttributeCheckerFactory().Create(_BU.Cir.CheckerType.AddAttributesForInterface).AreAttributesNeeded(ConfigObject.CoreObject))
            {
                foreach (ICoreObject co in new _BU.Cir.CirObjectCollectorFactory().Create(_BU.Cir.CollectorType.AddCirAttributesForInterface).GetObjects(ConfigObject.CoreObject))
                {
                    _BU.Cir.CirAttributeProvider.AddAttributes(co);
                }
            }
        }

        // Mirrors InitActions with the same method names, multicast priorities and attribute
        // handlers. The subnet link field is cleared, so a later SubnetNodeLink read resolves it
        // again.
        private void CloseActions()
        {
            IBaseActions baseActions = ((IConfigObject)this.AcfManager.ConfigObject).BaseActions;
            IConfigEvents configEvents = ((IConfigObject)this.AcfManager.ConfigObject).Events;
            baseActions.DeleteInit -= OnDeleteInit;
            baseActions.CopyInit -= OnCopyInit;
            baseActions.MoveInit -= OnMoveInit;
            baseActions.UnregisterMethod("PrepareForSLCScf");
            baseActions.UnregisterMethod("CalculateSLCScf");
            baseActions.UnregisterMethod("CalculateSLCReductionPhase");
            baseActions.UnregisterMethod("GetSdb2002ResourcePartitioningBlock");
            baseActions.UnregisterMethod("SetSdb2002ResourcePartitioningBlock");
            baseActions.UnregisterMethod("GetPdSyncDataParameters");
            baseActions.UnregisterMethod("SetPdSyncDataParameters");
            baseActions.UnregisterMethod("GetSdb2002Pdev1ABlock");
            baseActions.UnregisterMethod("SetSdb2002Pdev1ABlock");
            baseActions.UnregisterMethod("SetSendClockIosystem");
            baseActions.UnregisterMethod("GenerateArUuidDevicesOfController");
            baseActions.UnregisterMethod("GetSendClockParameterBlocks");
            baseActions.UnregisterMethod("SetSendClockParameterBlocks");
            baseActions.UnregisterMethod("GetPnFrameDataListOfController");
            baseActions.UnregisterMethod("GetIOsysUsage");
            baseActions.UnregisterMulticastMethod("CheckConsistency", 9000, ForwardConsistencyCheck);
            baseActions.UnregisterMulticastMethod("CheckConsistency", 1000, MethodConsistencyCheckPrepare);
            baseActions.UnregisterMulticastMethod("SubnetConnectionChanged", 100, MulticastMethodSubnetConnectionChanged);
            configEvents.UnregisterAttributeChanged("PnIoRatio", OnSLCInputParametersChanged);
            configEvents.UnregisterAttributeChanged("PnIoSendClockFactor", OnSLCInputParametersChanged);
            configEvents.UnregisterAttributeChanged("PnIoSendClockFactor", OnPnIoSendClockFactorChanged);
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
            {
                configEvents.UnregisterAttributeChanged("PnIoUseRsiProtocol", OnPnIoUseRsiProtocolChanged);
            }

            OpennessPropertiesProvider.Unregister(baseActions);
            if (m_SubnetNodeLink != null)
            {
                m_SubnetNodeLink.ObjectRemoved -= OnSubnetRemoved;
                m_SubnetNodeLink = null;
            }
            UnregisterCirFreezeChange();
        }

        // Creates the transient send clock factor in the secondary data attribute set. Its start
        // value is the persisted PnIoSendClockFactor, or 32 if that attribute is missing.
        private void InitAttributes()
        {
            IAttributeAccess aa = ((IConfigObject)this.AcfManager).AttributeAccess;
            var accessCode = new AttributeAccessCode();
            long sendClockFactor = aa.GetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, accessCode, 32L);

            aa.AddAnyAttribute<long>(PnCentralInterface.s_PnSendClockFactorTransient, PnCentralInterface.s_PnSendClockFactorTransient, sendClockFactor, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
        }

        // Subscribes to the parent's CirFreeze attribute only when the parent is a CPU that
        // supports CIR. UnregisterCirFreezeChange repeats the same tests, so it unsubscribes in
        // exactly the cases that subscribed.
        private void RegisterCirFreezeChange()
        {
            IConfigBase cpu = ConfigObject.ConfigObject.LinkAccess.ParentObject;
            if (cpu != null && DeviceItemType.IsCpu(cpu))
            {
                if (Cir.CirUtilities.IsCirSupported(cpu))
                {
                    IConfigEvents cpuEvents = cpu.Events;
                    if (cpuEvents != null)
                    {
                        cpuEvents.RegisterAttributeChanged(DbAttributes.CirFreeze, OnCirFreezeChanged);
                    }
                }
            }
        }

        private void UnregisterCirFreezeChange()
        {
            IConfigBase cpu = ConfigObject.ConfigObject.LinkAccess.ParentObject;
            if (cpu != null && DeviceItemType.IsCpu(cpu))
            {
                if (Cir.CirUtilities.IsCirSupported(cpu))
                {
                    IConfigEvents cpuEvents = cpu.Events;
                    if (cpuEvents != null)
                    {
                        cpuEvents.UnregisterAttributeChanged(DbAttributes.CirFreeze, OnCirFreezeChanged);
                    }
                }
            }
        }

        // Runs frame generation for SLC and returns FrameLengthColl and PnFrameDataList as method
        // arguments. It also stores the frame length collection in the PnFrameLengthCollection
        // secondary attribute. IsCompile must be present as a bool; CompileScope may be missing or
        // null.
        private void GenericMethodPrepareForSLCScf(IMethodData methodData)
		{
            bool isCompile = (bool)methodData.Arguments["IsCompile"];
            var compileScope = methodData.Arguments["CompileScope"] as ICoreObject;
            this.FrameGenerator.MethodPrepareForSLCScf(isCompile, compileScope);
            methodData.Arguments["FrameLengthColl"] = this.FrameGenerator.FrameLengthColl;
            methodData.Arguments["PnFrameDataList"] = this.FrameGenerator.PnFrameDataList;
            // The collection is read back from the argument just set. A null value or a value of
            // another type turns lengthColl into null before it is stored.
            var lengthColl = new Dictionary<string, ParamObjectRefreshSlcInput>();
            if (methodData.Arguments.AllKeys.Contains("FrameLengthColl"))
            {
                lengthColl = methodData.Arguments["FrameLengthColl"] as Dictionary<string, ParamObjectRefreshSlcInput>;
            }
            ((IConfigObject)base.AcfManager).AttributeAccess.AddAnyAttribute<Dictionary<string, ParamObjectRefreshSlcInput>>("PnFrameLengthCollection", null, lengthColl, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            ((IConfigObject)this.AcfManager.ConfigObject).AttributeAccess.SetAnyAttribute<Dictionary<string, ParamObjectRefreshSlcInput>>("PnFrameLengthCollection", lengthColl);
		}

		// Optional arguments are read only when present: exportPath defaults to null and
		// infoXmlFilesToGenerate to 31. The calculator runs with mode 1 and no consistency data.
		private void GenericMethodCalculateSLCScf(IMethodData methodData)
		{
			string exportPath = null;
			if (methodData.Arguments.AllKeys.Contains("exportPath"))
			{
				exportPath = (methodData.Arguments["exportPath"] as string);
			}
			byte xmlFilesToGenerate = 31;
			if (methodData.Arguments.AllKeys.Contains("infoXmlFilesToGenerate"))
			{
				xmlFilesToGenerate = Convert.ToByte(methodData.Arguments["infoXmlFilesToGenerate"]);
			}
			this.SlcScfCalculator.ExecuteSlcCalculation(1, null, exportPath, xmlFilesToGenerate);
		}

		// Runs the reduction phase calculation and copies its results into the method's output
		// arguments; SharedPnFrames is added only when it is non-null. The last step stores the
		// bandwidths in m_rtBandwidth and m_irtBandwidth for RTBandwidth, IRTBandwidth and the
		// bandwidth check.
		private void GenericMethodCalculateSLCReductionPhase(IMethodData methodData)
		{
			ICheckConsistencyMethodData consistencyCheckData = (ICheckConsistencyMethodData)methodData.Arguments["ConsistencyCheckData"];
			int mode = Utility.GetParameter<int>(methodData, "Mode");
			string exportPath = null;
			if (methodData.Arguments.AllKeys.Contains("exportPath"))
			{
				exportPath = (methodData.Arguments["exportPath"] as string);
			}
			byte xmlFilesToGenerate = 31;
			if (methodData.Arguments.AllKeys.Contains("infoXmlFilesToGenerate"))
			{
				xmlFilesToGenerate = Convert.ToByte(methodData.Arguments["infoXmlFilesToGenerate"]);
			}
			this.SlcReductionPhaseCalculator.ExecuteSlcCalculation(mode, consistencyCheckData, exportPath, xmlFilesToGenerate);
			methodData.Arguments["IRTBandwidth"] = this.SlcReductionPhaseCalculator.CalculatedIrtBandwidth;
			methodData.Arguments["RTBandwidth"] = this.SlcReductionPhaseCalculator.CalculatedRtBandwidth;
			methodData.Arguments["BreakExecution"] = this.SlcReductionPhaseCalculator.BreakExecution;
            if (this.SlcReductionPhaseCalculator.SharedPnFrames != null)
            {
                methodData.Arguments.Add(
                    "SharedPnFrames",
                    this.SlcReductionPhaseCalculator.SharedPnFrames);
            }
			Utility.ReadRTAndIRTBandwidths(methodData, ref this.m_rtBandwidth, ref this.m_irtBandwidth);
		}

		// Builds the SDB 2002 resource partitioning block. ReturnValue is false when
		// IsResourcePartitioningBlockRequired says no, or, without an IO system, when the
		// transient send clock factor is 0 or no IO controller exists. Otherwise SdbBlock gets the
		// encoded bytes and ReturnValue is true.
		private void GenericMethodGetSdb2002ResourcePartitioningBlock(IMethodData methodData)
		{
			IConfigBase controllerInterfaceSubmodule = ConfigObject;
			if (!IsResourcePartitioningBlockRequired(controllerInterfaceSubmodule))
			{
				methodData.ReturnValue = false;
				return;
			}
			ICoreObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(controllerInterfaceSubmodule.CoreObject);
			AttributeAccessCode code = new AttributeAccessCode();
			// The transient factor is read with 0 as its default, and 0 is what stops the block
			// for an interface without an IO system.
			int sendClockFactorValue = (int)AttributeUtilities.GetTransientPnSendClockFactor(controllerInterfaceSubmodule, 0);
            if (ioSystem == null)
            {
				if (sendClockFactorValue == 0)
				{
					methodData.ReturnValue = false;
					return;
				}
				code.Reset();
                if (NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject) == null)
				{
					methodData.ReturnValue = false;
					return;
				}
			}
			int[] ioPhases;
			int[] cbaPhases;
			// The phases are taken for the RC_1ExecutesApplication ratio, whatever ratio is
			// configured.
			SdbUtility.GetApplicationPhases(AttributeValues.PnIoRatio.RC_1ExecutesApplication, out ioPhases, out cbaPhases);
			AcfPnIOIFCentral.ResourcePartitioningStruct struct2002 = new AcfPnIOIFCentral.ResourcePartitioningStruct();
			// Block ID and length go into the first two 16-bit words. The length 28 is also the
			// array size that the byte[] constructor reads as data without these four header
			// bytes.
			struct2002.SetParameterBlockID(4162);
			struct2002.SetBlockLength(28);
			// A factor divisible by 4 is stored scaled, with format 0: 32 gives 1000. Any other
			// factor is stored raw, with format 1: 6 gives 6.
			// GenericMethodSetSdb2002ResourcePartitioningBlock turns both forms back into the
			// factor.
			if (sendClockFactorValue % 4 == 0)
			{
				struct2002.SendClockFormat = 0;
				struct2002.SendClock = (int)(sendClockFactorValue * m_PNTimeBaseNS);
			}
			else
			{
				struct2002.SendClockFormat = 1;
				struct2002.SendClock = sendClockFactorValue;
			}
			// Two applications: the IO application with ID 2 and its phases, then the CBA
			// application with ID 1. The CBA fields are placed after the IO phase list, so the IO
			// phases must be written first.
			struct2002.SetNumberOfApplications(2);
			struct2002.SetIOApplicationID(2);
			struct2002.IOApplicationPhases = ioPhases;
			struct2002.SetCBAApplicationID(1);
			struct2002.SetCBAApplicationPhases(cbaPhases);
			// ToByteArray returns the struct's own 32-byte buffer.
			methodData.Arguments["SdbBlock"] = struct2002.ToByteArray;
			methodData.ReturnValue = true;
		}


		// True if the interface has an IO system, is an IDevice, or has an IO controller whose
		// adjusted sync role is not None, tested in that order.
		private bool IsResourcePartitioningBlockRequired(IConfigBase controllerInterfaceSubmodule)
		{
			if (NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(controllerInterfaceSubmodule.CoreObject) != null)
			{
				return true;
			}
			if (AttributeUtilities.IsIDevice(controllerInterfaceSubmodule))
			{
				return true;
			}
            ICoreObject ioController = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject);
            if (ioController != null)
			{
				AttributeValues.PnIrtSyncRole syncRole = PnAttributeUtility.GetAdjustedSyncRole(ioController);
				if (syncRole != AttributeValues.PnIrtSyncRole.None)
				{
					return true;
				}
			}
			return false;
		}

		// Decodes a resource partitioning block into attributes: the send clock factor and
		// PnIoRatio. ReturnValue is set to false and never changed afterwards.
		private void GenericMethodSetSdb2002ResourcePartitioningBlock(IMethodData methodData)
		{
			methodData.ReturnValue = false;
			AcfPnIOIFCentral.ResourcePartitioningStruct struct2002 = new AcfPnIOIFCentral.ResourcePartitioningStruct(methodData.Arguments["SdbBlock"] as byte[]);
			// Format 1 holds the raw factor. Otherwise SendClock is divided by 31.25 and rounded,
			// so 1000 becomes 32 and 250 becomes 8.
			int sendClockFactorValue = (struct2002.SendClockFormat == 1) ? struct2002.SendClock : Convert.ToInt32(struct2002.SendClock / m_PNTimeBaseNS);
            ((IConfigObject)base.AcfManager.ConfigObject).AttributeAccess.SetAnyAttribute<int>(PnCentralInterface.s_PnIoSendClockFactor, sendClockFactorValue);
			AttributeValues.PnIoRatio rc = AttributeValues.PnIoRatio.RC_1ExecutesApplication;
			// Phase count to ratio: 1 gives RC_32, 2 gives RC_8, 4 gives RC_2, 6 gives
			// RC_3OfFiveN, 7 gives RC_7, 8 gives RC_1, and 0 gives RC_NotSupported. Any other
			// count keeps the RC_1 default.
			int ioPhasesLength = struct2002.IOApplicationPhases.Length;
			if (ioPhasesLength != 0)
			{
				switch (ioPhasesLength)
				{
					case 1:
						rc = AttributeValues.PnIoRatio.RC_32ExecutesApplication;
						break;
					case 2:
						rc = AttributeValues.PnIoRatio.RC_8ExecutesApplication;
						break;
					case 4:
						rc = AttributeValues.PnIoRatio.RC_2ExecutesApplication;
						break;
					case 6:
						rc = AttributeValues.PnIoRatio.RC_3OfFiveN;
						break;
					case 7:
						rc = AttributeValues.PnIoRatio.RC_7ExecutesApplication;
						break;
					case 8:
						rc = AttributeValues.PnIoRatio.RC_1ExecutesApplication;
						break;
				}
			}
			else
			{
				rc = AttributeValues.PnIoRatio.RC_NotSupported;
			}
            ((IConfigObject)base.AcfManager.ConfigObject).AttributeAccess.SetGenericAttribute(PnCentralInterface.s_PnIoRatio, Convert.ToUInt32(rc));
		}

		// Returns false when there is no sync domain or the interface is not RT-synchronized. If
		// FillPdSyncDataStruct succeeds, a device interface or a record request gets the raw bytes
		// as ReturnValue. A controller gets them wrapped in a parameter data set, in
		// PdSyncDataStructEntry, with ReturnValue true.
		private void GenericMethodGetPdSyncDataStruct(IMethodData methodData)
		{
			IConfigBase syncDomainInterface = SyncDomain;
			methodData.ReturnValue = false;
            bool readAsRecord = false;
            // Only the presence of the isRecordwithoutHeader key counts, not its value.
            for(int i = 0; i < methodData.Arguments.Count; i++)
            {
                if(methodData.Arguments.AllKeys[i].ToString() == "isRecordwithoutHeader")
                {
                    readAsRecord = true;
                }
            }
			if (syncDomainInterface == null)
			{
				return;
			}
            // Active controller operating mode means AsController, anything else AsDevice. This
            // choice selects the role passed to the fill routine and decides whether the result is
            // wrapped.
            AttributeValues.PnInterfaceType interfaceType = !PnAttributeUtility.IsPnIoControllerOperatingModeActive(ConfigObject) ? AttributeValues.PnInterfaceType.AsDevice : AttributeValues.PnInterfaceType.AsController;
            if (SdbUtility.IsRTSync(ConfigObject, interfaceType))
			{
				if (!CompileUtility.FillPdSyncDataStruct(methodData, ((IConfigObject)base.AcfManager).ConfigObject, syncDomainInterface, interfaceType == AttributeValues.PnInterfaceType.AsController ? _BU.PnInterfaceType.Ctrl : _BU.PnInterfaceType.Device))
				{
					return;
				}
				byte[] PdSyncDataStruct = methodData.Arguments["PdSyncDataStructEntry"] as byte[];
				if (PdSyncDataStruct != null)
                {
                    if (readAsRecord || interfaceType == AttributeValues.PnInterfaceType.AsDevice)
                    {
                        methodData.ReturnValue = PdSyncDataStruct;
                        return;
                    }
                    ParameterDatasetStruct dataSet = new ParameterDatasetStruct(false);
                    dataSet.ParaDSNumber = 0x802D; // For compatibility reasons we must have here the constant value 0x802d (PnITPar100)
                    dataSet.AddParaBlock(PdSyncDataStruct);
                    methodData.Arguments["PdSyncDataStructEntry"] = dataSet.ToByteArray;
                    methodData.ReturnValue = true;
                    return;
                }
			}
		}
        // Prefixes PdSyncDataStructEntry with an 8-byte header: total length, payload length and
        // block number as 16-bit values from BitConverter in machine byte order, then two zero
        // bytes. For example, a 20-byte payload with number 0x802D gets 1C 00 14 00 2D 80 00 00 on
        // a little-endian machine. An entry that is not a byte array is left alone.
        private void AddSdbHeaderToBlock(IMethodData methodData, UInt16 number)
        {
            byte[] PdSyncDataStruct = methodData.Arguments["PdSyncDataStructEntry"] as byte[];
            if (PdSyncDataStruct != null)
            {
                byte[] ds = new byte[8];
                // The UInt16 casts wrap payloads longer than 65527 bytes, since the total length
                // includes the 8 header bytes.
                byte[] ba = BitConverter.GetBytes((UInt16)(PdSyncDataStruct.Length + 8));
                ds[0] = ba[0];
                ds[1] = ba[1];
                ba = BitConverter.GetBytes((UInt16)(PdSyncDataStruct.Length)); //Block Size
                ds[2] = ba[0];
                ds[3] = ba[1];
                ba = BitConverter.GetBytes(number); //Block Id
                ds[4] = ba[0];
                ds[5] = ba[1];
                byte[] r = new byte[PdSyncDataStruct.Length + 8];
                Array.Copy(ds, 0, r, 0, 8);
                Array.Copy(PdSyncDataStruct, 0, r, 8, PdSyncDataStruct.Length);
                methodData.Arguments["PdSyncDataStructEntry"] = r;
            }
        }

		// A record sent without a header first gets the 0x802D header, so the restore routine
		// receives the headed form. InterfaceType defaults to controller unless the argument is
		// non-null. ReturnValue is true only when restoring the sync domain attributes succeeds.
		private void GenericMethodSetPdSyncDataStruct(IMethodData methodData)
		{
            IConfigBase syncDomainInterface = SyncDomain;
			methodData.ReturnValue = false;
            if (methodData.Arguments.AllKeys.Contains("isRecordwithoutHeader"))
            {
                AddSdbHeaderToBlock(methodData,(UInt16)0x802D);
            }

            AttributeValues.PnInterfaceType interfaceType = AttributeValues.PnInterfaceType.AsController;
            object oInterfaceType = methodData.Arguments["InterfaceType"];
            if (oInterfaceType != null)
            {
                interfaceType = (AttributeValues.PnInterfaceType)oInterfaceType;
            }
            if (UploadUtility.RestoreSyncDomainAttributesFromPdSyncDataStruct(methodData, ((IConfigObject)base.AcfManager).ConfigObject, syncDomainInterface, interfaceType == AttributeValues.PnInterfaceType.AsController ? _BU.PnInterfaceType.Ctrl : _BU.PnInterfaceType.Device))
            {
                methodData.ReturnValue = true;
                return;
            }
		}

		// Builds the send clock parameter block and returns it as ReturnValue. Any exception is
		// rethrown as PNFunctionsException carrying this method's name.
		private void GenericMethodGetSendClockParameterBlocks(IMethodData methodData)
		{
			try
			{
				long sendClockFactor;
				var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(ConfigObject);
				var syncRole = PnAttributeUtility.GetAdjustedSyncRole(ConfigObject);
				// The sync domain's ACF supplies the factor only when the interface has a sync
				// domain and a sync role other than None. Otherwise the persisted attribute is
				// used, with 32 as its default.
				if (syncDomain != null && syncRole != AttributeValues.PnIrtSyncRole.None)
				{
					var acfSyncDomain = (syncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain);
					if (acfSyncDomain != null)
					{
						sendClockFactor = acfSyncDomain.SendClockFactor;
					}
					else
					{
						sendClockFactor = ConfigObject.AttributeAccess.GetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, new AttributeAccessCode(), 32L);
					}
				}
				else
				{
					sendClockFactor = ConfigObject.AttributeAccess.GetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, new AttributeAccessCode(), 32L);
				}
				var sendClock = new SendClock();
				sendClock.SendClockFactor = Convert.ToInt32(sendClockFactor);
				var pnFrameList = NavigationUtilities.GetPnFrameDataListOfController(ConfigObject);
				// Frames with FrameType 3 are not counted, and a missing frame list counts as 0.
				int numberOfExternalIOCRs = pnFrameList == null ? 0 : pnFrameList.Count(t => t.FrameType != 3L);
				ISendClockAlignmentPeriphery dualPeriphery = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(ConfigObject);
				// With no alignment periphery the state stays AlignmentDisabled.
				var state = AlignmentStates.AlignmentDisabled;
				if (dualPeriphery != null){
					state = dualPeriphery.AlignmentStates;
				}
				ISendClockPropertiesCalculator tmp = new SendClockPropertiesCalculator();
				sendClock.SendClockProperties = tmp.Calculate(ConfigObject, numberOfExternalIOCRs, state);
				sendClock.ExtraDataLength = 0;
				sendClock.ParaBlockLength = 8;
				methodData.ReturnValue = sendClock.ToByteArray;
			}
			catch (Exception e)
			{
				throw new PNFunctionsException(MethodBase.GetCurrentMethod().Name, e);
			}
		}

		private void GenericMethodSetSendClockParameterBlocks(IMethodData methodData)
		{
			long result = 0L;
			IConfigBase configObject = ConfigObject;
			object o = methodData.Arguments["dataRecord"];
			// Accepts only a byte array, compared by type name. A record longer than 8 bytes gives
			// the factor from bytes 6 and 7 read as a big-endian 16-bit value, so 0x00 0x20 gives
			// 32; a shorter record sets 32. Any other argument type leaves the attribute alone and
			// returns false.
			if ("System.Byte[]" == o.GetType().ToString())
			{
				byte[] SendClock = (byte[])o;
				int length = SendClock.Length;
				if (length > 8)
				{
					result |= (uint)(SendClock[6] & 0xFF);
					result <<= 8;
					result |= (uint)(SendClock[7] & 0xFF);
				}
				else
				{
					result = 32L;
				}
				((IConfigObject)configObject).AttributeAccess.SetAnyAttribute<long>(PnCentralInterface.s_PnIoSendClockFactor, result);
				methodData.ReturnValue = true;
				return;
			}
			methodData.ReturnValue = false;
		}

		// Generates only datasets 0x802C and 0x8070; for any other number, result stays false and
		// ReturnValue is not set here. On success, a record request gets the raw bytes as
		// ReturnValue, and any other request gets them wrapped as a parameter data set in
		// SdbBlock. A failed record request returns null.
		private void GenericMethodGetSdb2002Pdev1ABlock(IMethodData methodData)
		{
            if (methodData == null)
            {
                return;
            }
			int dataSetNumber = Convert.ToInt32(methodData.Arguments["SelectedDataset"]);
            bool readAsRecord = false;
            // Only the presence of the isRecordwithoutHeader key counts, not its value.
            for (int i = 0; i < methodData.Arguments.Count; i++)
            {
                if (methodData.Arguments.AllKeys[i].ToString() == "isRecordwithoutHeader")
                {
                    readAsRecord = true;
                }
            }

            byte[] arrData = null;
			bool result = false;
			// Generation errors are rethrown as PNFunctionsException with this method's name.
			try
			{
				// We can only generate Datasets for the following block types.
				switch (dataSetNumber)
				{
					case 0x802C:
						arrData = SdbUtility.GetSdb2002Pdev1ABlockDS802C((IConfigObject)this.AcfManager.ConfigObject, out result);
						methodData.ReturnValue = result;
						break;
					case 0x8070:
						arrData = SdbUtility.GetSdb2002Pdev1ABlockDS8070((IConfigObject)this.AcfManager.ConfigObject, out result);
                        methodData.ReturnValue = result;
						break;
				}

			}
			catch (Exception e)
			{
				throw new PNFunctionsException(MethodBase.GetCurrentMethod().Name, e);
			}
            
            if (result)
            {
                if (readAsRecord)
                {
                    methodData.ReturnValue = arrData;
                }
                else 
                {
                    ParameterDatasetStruct dataSet = new ParameterDatasetStruct(false);
                    dataSet.ParaDSNumber = dataSetNumber;
                    dataSet.ParaDSIdentifier = 0;
                    if (arrData != null)
                    {
                        dataSet.AddParaBlock(arrData);
                    }
                    methodData.Arguments["SdbBlock"] = dataSet.ToByteArray;
                }
            }
            else
            {
                if (readAsRecord)
                {
                    methodData.ReturnValue = null;
                }
            }
			return;
		}

		// Answers true for 0x802C and 0x8070 without reading or storing the block, and false for
		// every other dataset.
		private void GenericMethodSetSdb2002Pdev1ABlock(IMethodData methodData)
		{
			methodData.ReturnValue = false;
			int dataSetNumber = Convert.ToInt32(methodData.Arguments["SelectedDataset"]);
            if (dataSetNumber == 0x802C || dataSetNumber == 0x8070)
			{
				methodData.ReturnValue = true;
				return;
			}
		}

		// Passes a send clock factor on to the IO system; a missing argument or -1 is ignored.
		private void GenericMethodSetSendClockIosystem(IMethodData methodData)
		{
			object oSendClock = methodData.Arguments["SendClockFactor"];
			if (oSendClock != null)
			{
				int iSendClock = Convert.ToInt32(oSendClock);
				if (iSendClock != -1)
				{
					Utility.SetSendClockIosystem(ConfigObject, iSendClock);
				}
			}
		}

		// Regenerates the ArUuid of every device of this controller, whatever its operating mode,
		// unlike GenerateNewPnArUuidForInterfaces.
		private void GenericMethodGenerateArUuidDevicesOfController(IMethodData methodData)
		{
            foreach (IConfigBase subObj in NavigationUtilities.GetDevicesOfController(this.AcfManager.ConfigObject))
			{
				SdbUtility.GenerateNewPnArUuid(subObj);
			}
		}

		// Frames are looked up under the hash code of the IO controller's Id, and an IO controller
		// must exist because its Id is read directly. CoreId 0 or absent returns the whole list
		// for that controller. Another CoreId keeps only frames whose CoreIds contain it, so
		// CoreId 2 keeps frames listing 2. An unknown controller yields an empty list.
		private void GenericMethodGetPnFrameDataListOfController(IMethodData methodData)
		{
			int coreId = 0;
			IConfigBase interfaceSubmodule = methodData.ConfigObject;
			int ioControllerId = NavigationUtilities.GetIOController(interfaceSubmodule.CoreObject).Id.GetHashCode();

			if (methodData.Arguments["CoreId"] != null)
			{
				coreId = Convert.ToInt32(methodData.Arguments["CoreId"]);
			}

			var chainedFrameDataCollection = new List<IPnFrameData>();
			var interfaceSubmodulesFrames = AttributeUtilities.GetPnFrameList(interfaceSubmodule);

			// First check if the given interfaceSubmdodule is in the frameDataCollection. If yes work on it or return an empty collection.
			if (interfaceSubmodulesFrames != null && interfaceSubmodulesFrames.ContainsKey(ioControllerId))
			{
				if (coreId == 0) // return all PnFrameData to the first interfaceSubmodule
				{
					chainedFrameDataCollection = interfaceSubmodulesFrames[ioControllerId];
				}
				else
				{
					foreach (IPnFrameData pnFrameData in interfaceSubmodulesFrames[ioControllerId])
					{
						if (pnFrameData.CoreIds.Contains(coreId))
						{
							chainedFrameDataCollection.Add(pnFrameData);
						}
					}
				}
			}

            // Pack the output
            methodData.Arguments.Add("PnFrameDataList", chainedFrameDataCollection);
		}

		// Returns a bit mask. Bit 1 is set when the IO controller has IO devices, bit 2 when
		// GetIODevices finds devices for this interface, and bit 32 when direct data exchange
		// exists and local virtual DDX devices are present. A controller with devices and DDX
		// devices, but none from GetIODevices, gives 33.
		private void GenericMethodGetIoSysUsage(IMethodData methodData)
		{
			int returnValue = 0;
			IConfigBase self = methodData.ConfigObject;
			if (NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(self).CoreObject).Count > 0)
			{
				returnValue |= 1;
			}
			if (NavigationUtilities.GetIODevices(self.ConfigObject.CoreObject).Count() > 0)
			{
				returnValue |= 2;
			}
			if (DxDevice.Basics.PnDxUtility.ExistsDirectDataExchange(self.ConfigObject))
			{
				if (NavigationUtilities.GetDDXLocalVirtualDevices(self.ConfigObject.CoreObject).Count > 0)
				{
					returnValue |= 32;
				}
			}

			methodData.ReturnValue = returnValue;
		}

		// Always reports success. It treats the subnet as lost when this interface has no subnet,
		// or when the interface found for it sits on a different subnet. Devices are then
		// disconnected, the IO controller's IO system is unlinked and deleted, and each IO device
		// with a mastersystem link gets a not-assigned link instead.
		private void MulticastMethodSubnetConnectionChanged(IMethodData data)
		{
			data.ReturnValue = true;
			IConfigBase interfaceSubmodule = ConfigObject;
			IConfigBase subnet = PnNavigationUtility.GetSubnetFromInterfaceSubmodule(interfaceSubmodule);
			bool anotherSubnetFound = false;
			if (subnet == null)
			{
				anotherSubnetFound = true;
			}
			else
			{
                // When the returned interface is null or has no subnet, the current wiring is
                // kept.
                IConfigObject deviceInterfaceSubmodule = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(interfaceSubmodule);
				if (deviceInterfaceSubmodule != null)
				{
					IConfigBase masterSubnet = PnNavigationUtility.GetSubnetFromInterfaceSubmodule(deviceInterfaceSubmodule);
					if (masterSubnet != null && subnet.CoreObject.Id != masterSubnet.CoreObject.Id)
					{
						anotherSubnetFound = true;
					}
				}	
			}
			if (anotherSubnetFound)
			{
				this.DisconnectDevicesFromIOSystem(interfaceSubmodule);
				IConfigBase ioController = NavigationUtilities.GetIOController(ConfigObject);
                if (ioController != null)
				{
					int linkId = (int)Model.DeviceItemData.MasterToMastersystem;
					// The link is cleared before the IO system is deleted, while the link object
					// is still open in the using block.
					using (var ol = ioController.LinkAccess.GetObjectLink(linkId))
					{
						IConfigBase systemIOSystem = ol.LinkedObject;
						if (systemIOSystem != null)
						{
							ol.LinkedObject = null;
							PnObjectUtilities.DeleteObject(systemIOSystem);
						}
					}
				}
				foreach (IConfigObject device in NavigationUtilities.GetIODevices(ConfigObject))
				{
					int linkId2 = (int)Siemens.Welrator.HwConfiguration.Model.DeviceItemData.HeadModuleToMastersystem;
					using (var ol = device.LinkAccess.GetObjectLink(linkId2))
					{
						IConfigBase systemIOSystem2 = ol.LinkedObject;
						if (systemIOSystem2 != null)
						{
							ol.LinkedObject = null;
							Utility.CreateNotAssignedLink(device.ConfigObject);
						}
					}
				}
			}
		}

		// Step 6000 callback queued for pasted objects. Only interfaces whose mode is exactly
		// IoSupervisor get a new ArUuid.
		private void OnExchangePostExchange(int sequenceNumber, IActionData data)
		{
			if (AttributeUtilities.GetOperatingMode(data.CurrentObject) == AttributeValues.PnIoOperatingMode.IoSupervisor)
			{
				SdbUtility.GenerateNewPnArUuid(data.CurrentObject);
			}
		}

		// Queues OnPreDelete at step 1000 of the delete action.
		private void OnDeleteInit(object sender, ActionInitEventArgs e)
		{
			e.ActionManager.RegisterForStep(1000, OnPreDelete);
		}

		// Drops the subnet removal subscription and the cached link before the deletion proceeds.
		private void OnPreDelete(int stepNo, IActionData data)
		{
            if (m_SubnetNodeLink != null)
            {
                m_SubnetNodeLink.ObjectRemoved -= OnSubnetRemoved;
                m_SubnetNodeLink = null;
            }
		}

		// Queues copy steps according to roles; the paste data is cast directly, so it must be
		// IPasteActionData. If the owning master or device is a copy source, AfterCopyMain runs at
		// step 5001. If the interface itself is an action or source object, OnCopyFinalize runs at
		// step 9000.
		private void OnCopyInit(object sender, ActionInitEventArgs eventArgs)
		{
			IConfigBase thisInterface = ConfigObject;
			IConfigBase thisMaster = NavigationUtilities.GetOwnerOfInterface(thisInterface);
			IConfigBase thisDevice = NavigationUtilities.GetDevice(thisInterface);
			IPasteActionData pasteActionData = (IPasteActionData)eventArgs.ActionData;
			if (thisMaster != null && thisDevice != null)
			{
				ActionObjectRoles rolesMaster = pasteActionData.GetRoles(thisMaster);
				ActionObjectRoles rolesDevice = pasteActionData.GetRoles(thisDevice);
				if ((rolesMaster & ActionObjectRoles.SourceObject) != ActionObjectRoles.None || (rolesDevice & ActionObjectRoles.SourceObject) != ActionObjectRoles.None)
				{
					eventArgs.ActionManager.RegisterForStep(5001, AfterCopyMain);
				}
				// When the device is the paste target parent and this is not a check-only run, the
				// subnet of this interface's IO system is added to the paste. FindItemToPaste
				// prevents adding it a second time.
				if ((rolesDevice & ActionObjectRoles.TargetParent) != ActionObjectRoles.None && !eventArgs.ActionManager.IsCheckOnly)
				{
					IConfigBase thisMastersystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(thisInterface);
					if (thisMastersystem != null)
					{
						IConfigBase thisMastersystemSubnet = PnNavigationUtility.GetSubnetFromIOSystem((IConfigObject)thisMastersystem);
						if (thisMastersystemSubnet != null && !FindItemToPaste(pasteActionData.FirstItem, thisMastersystemSubnet))
						{
                            int linkFlags = (int)Siemens.Welrator.HwConfiguration.Model.SubnetData.InRelations.ProjectSubnets;
                            pasteActionData.AddItemToPaste(thisMastersystemSubnet, linkFlags);
						}
					}
				}
			}
			ActionObjectRoles rolesFinal = pasteActionData.GetRoles(thisInterface);
			if ((rolesFinal & ActionObjectRoles.ActionObject) != ActionObjectRoles.None || (rolesFinal & ActionObjectRoles.SourceObject) != ActionObjectRoles.None)
			{
				eventArgs.ActionManager.RegisterForStep(9000, OnCopyFinalize);
			}
		}
	
		// Follows the Next chain from the given item and reports whether any item's action objects
		// contain the object.
		private static bool FindItemToPaste(IActionDataItem actionDataItem, IConfigBase cfgBase)
		{
			while (actionDataItem != null)
			{
				if (actionDataItem.ActionData.ActionObjects.Contains(cfgBase.CoreObject))
				{
					return true;
				}
				actionDataItem = actionDataItem.Next;
			}
			return false;
		}

		// After the main copy step, an interface left without a subnet loses its IO system: the
		// master link is cleared inside the using block, then the IO system is deleted.
		private void AfterCopyMain(int stepNo, IActionData data)
		{
			IConfigBase interfaceSubmodule = ConfigObject;
			if (PnNavigationUtility.GetSubnetFromInterfaceSubmodule(interfaceSubmodule) == null)
			{
				IConfigBase ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule);
				if (ioSystem != null)
				{
                    using (var ol = ioSystem.LinkAccess.GetObjectLink((int)Siemens.Welrator.HwConfiguration.Model.MastersystemData.Master))
					{
						ol.LinkedObject = null;
                        PnObjectUtilities.DeleteObject(ioSystem);
					}
				}
			}
		}

		// Subscribes to the subnet removal event of the object's link as it is after the copy;
		// remove-then-add keeps a single subscription.
		private void OnCopyFinalize(int stepNo, IActionData data)
		{
            IObjectLink subnetNodeLink = SubnetNodeLink;
            if (subnetNodeLink != null)
			{
                subnetNodeLink.ObjectRemoved -= OnSubnetRemoved;
                subnetNodeLink.ObjectRemoved += OnSubnetRemoved;
			}
		}

		// Queues OnMoveFinalize at step 9000 when this interface is an action object or a moved
		// object.
		private void OnMoveInit(object sender, ActionInitEventArgs e)
		{
			IConfigBase interfaceSubmodule = ConfigObject;
			IPasteActionData pasteActionData = (IPasteActionData)e.ActionData;
			ActionObjectRoles roles = pasteActionData.GetRoles(interfaceSubmodule);
			if ((roles & ActionObjectRoles.ActionObject) != ActionObjectRoles.None || (roles & ActionObjectRoles.MovedObject) != ActionObjectRoles.None)
			{
				e.ActionManager.RegisterForStep(9000, OnMoveFinalize);
			}
		}

        // Same resubscription as OnCopyFinalize, for the state after a move.
        private void OnMoveFinalize(int stepNo, IActionData data)
        {
            IObjectLink subnetNodeLink = SubnetNodeLink;
            if (subnetNodeLink != null)
            {
                subnetNodeLink.ObjectRemoved -= OnSubnetRemoved;
                subnetNodeLink.ObjectRemoved += OnSubnetRemoved;
            }
        }

        // Fills the interface options and realtime settings print sections from a print-only PVC.
        // A missing section goes on the do-not-update list, and a section that exists but has no
        // properties yet is filled here. DoGetPrintingData then collects the rest. The PVC and the
        // adapter container are disposed by the using blocks.
        protected override void PrintMain(int step, IActionData data)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException("data");
            }
            IPrintActionData action = (IPrintActionData)data;
            IConfigBase self = action.CurrentObject;
            IServiceProvider serviceProvider = new _BU.PrintingUtilitiesWorkingContextProvider(_BU.GeneralUtilities.GetWorkingContext(self));
            IList<string> additionalPages = new List<string>();
            additionalPages.Add("ParameterInterfaceOptionsMenu");
            additionalPages.Add("ParameterRealtimeSettingsMenu");
            using (var pvc = new PnIOIFCentralPvc(self, s_ControllerDialogName, additionalPages, serviceProvider))
            {
                using (ConfigPropertyContainer printingPropertyAdapters = new ConfigPropertyContainer())
                {
                    string prefix = pvc.GetControlPrefix();
                    pvc.CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);
                    pvc.CreatePropertyAdaptersIoCommunication(printingPropertyAdapters);
                    pvc.CreatePropertyAdaptersRealtimeOptions(printingPropertyAdapters);
                    List<string> sectionDoNotUpdate = new List<string>();
                    var section = _BU.PrintingUtilities.GetPrintingSection(action, string.Format("{0}_Print", "ParameterInterfaceOptionsMenu"));
                    string name = string.Format("{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu");
                    if (section == null)
                    {
                        sectionDoNotUpdate.Add(name);
                    }
                    else if (section.Properties.Count() == 0)
                    {
                        _BU.PrintingUtilities.AddPrintingDataToSection(section, action, printingPropertyAdapters, s_ControllerDialogName, name, prefix, typeof(PNFunctions).Assembly);
                    }
                    section = _BU.PrintingUtilities.GetPrintingSection(action, string.Format("{0}_Print", "ParameterRealtimeSettingsMenu"));
                    name = string.Format("{0}@{1}", "sec_RealtimeSettingsHeader", "ParameterRealtimeSettingsMenu");
                    // A missing realtime section also excludes its IO communication and realtime
                    // options sub-sections from updating.
                    if (section == null)
                    {
                        sectionDoNotUpdate.Add(name);
                        sectionDoNotUpdate.Add("sec_IoCommunicationHeader");
                        sectionDoNotUpdate.Add("sec_RealtimeOptionsHeader");
                    }
                    else if (section.Properties.Count() == 0)
                    {
                        IPrintSectionDto sectionDto = new PrintSectionDto(s_ControllerDialogName, action.FirstItem as IActionDataPrintItem, section, action, printingPropertyAdapters, prefix, ResourceManager);
                        IPrintSectionHelper sectionHelper = new PrintSectionHelper();
                        AddRealtimeSettingsPropertyPages(sectionDto, sectionHelper);
                    }
                    _BU.PrintingUtilities.DoGetPrintingData(action, printingPropertyAdapters, s_ControllerDialogName, sectionDoNotUpdate, new List<string>(), typeof(PNFunctions).Assembly);
                    return;
                }
            }
		}

		// Fills one print section, chosen by name: interface options, realtime settings, Ethernet
		// node or media redundancy. A missing print item, print data or section returns before
		// anything is created.
		protected override void ProcessPrintAnchor(IMethodData methodData)
		{
            if (methodData == null)
            {
                throw new System.ArgumentNullException("methodData");
            }

			IActionDataPrintItem printItem = methodData.Arguments[PnConstants.PrintActionItem] as IActionDataPrintItem;
			IPrintingSection printSection = methodData.Arguments[PnConstants.PrintSection] as IPrintingSection;
			IPrintActionData printData = (printItem == null) ? null : (printItem.ActionData as IPrintActionData);
			if ((printData == null) || (printSection == null))
			{
				return;
			}
			IConfigBase self = ConfigObject;
			IServiceProvider serviceProvider = new _BU.PrintingUtilitiesWorkingContextProvider(_BU.GeneralUtilities.GetWorkingContext(self));
			var pvc = new PnIOIFCentralPvc(self, s_ControllerDialogName, new List<string>(), serviceProvider);
			string prefix = pvc.GetControlPrefix();
			ConfigPropertyContainer printingPropertyAdapters = new ConfigPropertyContainer();
			string section = string.Empty;
			// Built lazily, so the DTO exists only for the realtime settings and media redundancy
			// branches.
			Lazy<IPrintSectionDto> sectionDto = new Lazy<IPrintSectionDto>(() => new PrintSectionDto(s_ControllerDialogName, printItem, printSection, printData, printingPropertyAdapters, prefix, ResourceManager));
			// Names are matched with Contains, so when a name fits several branches, the first one
			// listed wins.
			if (printSection.Name.Contains(PnIOIFCentralPvc.m_TreeNodeIdInterfaceOptions))
			{
				((PnBasicIFPvc)pvc).CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);
				pvc.CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);
				section = string.Format("{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu");
				_BU.PrintingUtilities.AddPrintingDataToSection(printSection, printData, printingPropertyAdapters, s_ControllerDialogName, section, prefix, typeof(PNFunctions).Assembly);
			}
			else if (printSection.Name.Contains(PnIOIFCentralPvc.m_TreeNodeIdRealtimeSettings))
			{
				pvc.CreatePropertyAdaptersIoCommunication(printingPropertyAdapters);
				pvc.CreatePropertyAdaptersRealtimeOptions(printingPropertyAdapters);
				IPrintSectionHelper sectionHelper = new PrintSectionHelper();
				AddRealtimeSettingsPropertyPages(sectionDto.Value, sectionHelper);

			}
			else if ((printSection.Name.Contains(s_TreeNodeEthernetNode)) || (printSection.Name.Contains(s_TreeNodeEthernetNodeOther)))
			{
                // Ethernet node sections are handed to the node object, which handles the same
                // method data itself.
                IConfigBase ethernetNode = NavigationUtilities.GetNode(methodData.ConfigObject, 3);
				if (ethernetNode != null)
				{
					ethernetNode.BaseActions.CallMethod(methodData);
				}
			}
            else if (printSection.Name.Contains(PnIOIFCentralPvc.m_TreeNodeIdMediaRedundancy))
            {
                AddPrintingSectionMediaRedundancy(self, sectionDto.Value, serviceProvider, pvc);
            }
			printingPropertyAdapters.Dispose();
			pvc.Dispose();
		}
        // Prints media redundancy through the multiple-instance MRP menu when several instances
        // are available, or through the single redundancy settings adapters of the given PVC
        // otherwise. A null argument throws.
        protected void AddPrintingSectionMediaRedundancy(IConfigBase configObject, IPrintSectionDto printSectionDto, IServiceProvider workingCtxProvider, PnBasicIFPvc pnIOIFCentralPvc)
        {
            if (configObject == null)
            {
                throw new System.ArgumentNullException("configObject");
            }
            if (printSectionDto == null)
            {
                throw new System.ArgumentNullException("printSectionDto");
            }
            if (workingCtxProvider == null)
            {
                throw new System.ArgumentNullException("workingCtxProvider");
            }
            if (pnIOIFCentralPvc == null)
            {
                throw new System.ArgumentNullException("pnIOIFCentralPvc");
            }
            if (MultipleMrpUtilities.AreMultipleInstancesAvailable(configObject))
            {
                this.AddMediaRedundancyMenuToPrint(printSectionDto.PrintItem, printSectionDto.PrintSection, printSectionDto.PrintActionData, configObject.ConfigObject, workingCtxProvider, printSectionDto.ConfigPropertyContainer);
            }
            else
            {
                pnIOIFCentralPvc.CreatePropertyAdaptersRedundancySettings(printSectionDto.ConfigPropertyContainer);
                string section = string.Format("{0}@{1}", "sec_MediaRedundancyHeader", "ParameterMediaRedundancyMenu");
                _BU.PrintingUtilities.AddPrintingDataToSection(printSectionDto.PrintSection, printSectionDto.PrintActionData, printSectionDto.ConfigPropertyContainer, s_ControllerDialogName, section, printSectionDto.ControlPrefix, typeof(PNFunctions).Assembly);
            }
        }

        // Retitles the section with the localized realtime settings heading in the print culture,
        // then adds the IO communication and realtime options sub-sections in that order, with
        // indices 1 and 2.
        private void AddRealtimeSettingsPropertyPages(IPrintSectionDto printSectionDto, IPrintSectionHelper printSectionHelper)
		{
            if (printSectionDto == null)
            {
                throw new System.ArgumentNullException("printSectionDto");
            }
            if (printSectionHelper == null)
            {
                throw new System.ArgumentNullException("printSectionHelper");
            }
			printSectionDto.PrintSection.SetSectionValues(printSectionDto.ResourceManager.GetString(s_RealtimeSettingsResourceEntry, printSectionDto.PrintActionData.Culture), printSectionDto.PrintSection.SortIndex, PrintingSectionStyle.Plain, 1000);
			AddPrintingSectionIOCommunication(printSectionDto, printSectionHelper);
			printSectionHelper.AddPrintingSection("sec_RealtimeOptionsHeader", s_RealtimeOptionsResourceEntry, 2, printSectionDto);
		}

        // Adds the IO communication sub-section, with index 1, under the section held by the DTO.
        protected static void AddPrintingSectionIOCommunication(IPrintSectionDto printSectionDto, IPrintSectionHelper printSectionHelper)
        {
            if (printSectionHelper == null)
            {
                throw new System.ArgumentNullException("printSectionHelper");
            }
            printSectionHelper.AddPrintingSection("sec_IoCommunicationHeader", s_IoCycleResourceEntry, 1, printSectionDto);
        }

		// Skipped while the configuration context is closing. Otherwise it reruns the subnet
		// connection logic, which removes the IO system once no subnet is left.
		private void OnSubnetRemoved(object sender, Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventArgs e)
		{
			if (ConfigObject.ConfigObject.OperationalMode.HasFlag(OperationalModes.ConfigContextBeingClosed))
			{
				return;
			}
			var mData = ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
			MulticastMethodSubnetConnectionChanged(mData);
			// Outside undo, and unless processing of the subnet-removed event is suppressed,
			// address tailoring is switched off. Feed-in load limitation is also deactivated when
			// it is supported but no central IO communication remains.
			if (!e.CreatedDuringUndo &&
				!ConfigObject.ConfigObject.OperationalMode.HasFlag(OperationalModes.NotProcessSubnetRemovedEvent))
			{
				AddressTailorGUICentral guiAddressTailorCentral = new AddressTailorGUICentral(null, ConfigObject);
				if (guiAddressTailorCentral.AddressTailoringEnabled)
				{
					guiAddressTailorCentral.AddressTailoringEnabled = false;
				}
				if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>(DbAttributes.PnNRTFeedInLoadLimitationSupported, new AttributeAccessCode(), false)
                    && (!Utility.HasCentralInterfaceIoCommunication(ConfigObject)))
				{
					ConfigObject.AttributeAccess.SetAnyAttribute<bool>(DbAttributes.PnNRTFeedInLoadLimitationActivated, false);
				}
			}
		}

		// Raises the SLC counters of the address containers in the sync domain of the interface
		// named by the event. Nothing happens when that interface has no sync domain.
		private void OnSLCInputParametersChanged(object sender, ConfigObjectEventArgs e)
		{
			if (e == null)
			{
				return;
			}
            IConfigObject activeInterface = e.ConfigObject;
            IConfigObject syncDomain = (IConfigObject)GetSyncDomainOfInterface(activeInterface);
			if (syncDomain != null)
			{
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(syncDomain);
			}
		}

		// Raises an ObjectChanged event for the update time provider on each IO device of this
		// controller, skipping null entries.
		private void OnPnIoSendClockFactorChanged(object sender, ConfigObjectEventArgs e)
		{
            if (e == null)
            {
                return;
            }
			foreach (ICoreObject device in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(base.AcfManager.ConfigObject.CoreObject)))
			{
                if (device == null)
                {
                    continue;
                }
                ((IConfigObject)device.GetConfigObject())?.Events.OnObjectChanged(PnCentralInterface.s_PnIoUpdateTimeProvider, null, null);
			}
		}

		// CacheData marks this core object, so the preparation runs only once for a given
		// CacheData, even if the multicast reaches the object again.
		private void MethodConsistencyCheckPrepare(IMethodData methodData)
		{
			ICheckConsistencyMethodData data = (ICheckConsistencyMethodData)methodData;
            if (data == null)
            {
                return;
            }
			if (data.CacheData.Contains(data.ConfigObject.CoreObject))
			{
				return;
			}
			data.CacheData[data.ConfigObject.CoreObject] = 1;
			CheckConsistencyPrepare(data);
		}

        // Checks MRP domain synchronization first. The tool changer check runs only when the mode
        // is neither exactly IoSupervisor nor exactly IoDevice, and the shared IDevice checks run
        // only when they are required.
        private void CheckConsistencyPrepare(ICheckConsistencyMethodData data)
		{
            CheckMRPDomainSync(data);
            AttributeValues.PnIoOperatingMode opMode = AttributeUtilities.GetOperatingMode(data.ConfigObject);
            if (opMode != AttributeValues.PnIoOperatingMode.IoSupervisor && opMode != AttributeValues.PnIoOperatingMode.IoDevice)
            {
                ConsistencyCheck_ToolChanger(data);
            }
            SharedIDeviceConsistencyChecks sharedIDeviceConsistencyChecks = new SharedIDeviceConsistencyChecks(data, null);
            if (sharedIDeviceConsistencyChecks.IsRequired)
            {
                sharedIDeviceConsistencyChecks.CheckTransferAreaOrTelegramMustNotHaveStateUnknown();
                sharedIDeviceConsistencyChecks.CheckIDeviceMustNotHavePDevInStateUnknown();
                sharedIDeviceConsistencyChecks.CheckPdevIsAssignedWhenIrtIsActive();
                sharedIDeviceConsistencyChecks.CheckAllPlcsHaveSubmoduleAssigned();
            }
		}

        // Logs the not-synchronized error with an anchor on the media redundancy section of the
        // advanced options.
        private void CheckMRPDomainSync(ICheckConsistencyMethodData data)
        {
            MRPDomainConsistencyChecker.MRPDomainConsistencyChecks consistencyCheck = new MRPDomainConsistencyChecker.MRPDomainConsistencyChecks();
            if (!consistencyCheck.CheckMRPDomainOnRedundantDevice(data))
            {
                string anchorMRPDomains = "ParameterAdvancedOptionsMenu";
                anchorMRPDomains = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", anchorMRPDomains, "sec_MediaRedundancyHeader");
                var anchor = GeneralUtilities.GetLocationNavigator((data.ConfigObject), "LogicalNet", anchorMRPDomains, string.Empty, null);
                data.Log(data.ConfigObject, "PnFunctionsSystemRedundancyFeedback", "CC_ERROR_MRPDOMAIN_NOT_SYNCHRONIZED", new Automation.CommonServices.MessageCellParameters(anchor, null), string.Empty);

                data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failure);
            }
            data.SetReturnCode(data.ConfigObject, ActionReturnCode.NoError);
        }

        // Runs the shared tool changer check and reports under the interface submodules feedback
        // service.
        private void ConsistencyCheck_ToolChanger(ICheckConsistencyMethodData checkData)
        {
            ToolChangerUtility.ConsistencyCheck_ToolChangerCore(checkData, "PnFunctionsInterfaceSubmodulesFeedback", false);
        }

        /// <summary>
        /// This method performs the consistency check of the IO controller's InterfaceSubmodule object.
        /// </summary>
        /// <param name="methodData">
        /// This is the MethodData-Object containing information about the consistency check.
        /// </param>
        /// <param name="configObject">
        /// This is normally the InterfaceSubmodule-Object of the IO controller.
        /// </param>
        /// <param name="syncDomain">
        /// This is the synchronization domain ConfigObject of the IO controller.
        /// </param>
        private void ConsistencyCheckIOIFCentral(IMethodData methodData, IConfigBase configObject, IConfigBase syncDomain)
        {
            // Skipped for null data and while a new configuration context is being created. The
            // checks below read the interface through its typed model object, which is disposed
            // when the using block ends.
            if (methodData == null)
            {
                return;
            }
            if (configObject.OperationalMode.HasFlag(OperationalModes.NewConfigContextBeingCreated))
            {
                return;
            }
            // Check if call comes from ActionsCheckConsistency
            ICheckConsistencyMethodData checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
            IConfigBase interfaceSubmodule = configObject;
            ITypedModelObjectPNInterface interfaceTypedModelObj = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(configObject.CoreObject, configObject.HwcnBasicsFacade);
            using (interfaceTypedModelObj)
            {
                AddressTailorGUICentral guiAddressTailorCentral = new AddressTailorGUICentral(null, interfaceSubmodule);
                if (guiAddressTailorCentral.AddressTailoringEnabled)
                {
                    guiAddressTailorCentral.IoSystemController.CheckConsistency(checkConsistencyMethodData, "PnFunctionsInterfaceSubmodulesFeedback");
                }
                // Logs on the device returned by the helper, naming the controller's container and
                // that device, and marks the device as failed.
                ITypedModelObjectPNInterface deviceWithNoCommonIoMode =
                        Utility.ControllerHasCommonIoStartupMode(interfaceTypedModelObj);
                if (deviceWithNoCommonIoMode != null)
                {
                    object[] args = new object[2];
                    args[0] = interfaceTypedModelObj.InterfaceContainer.Name;
                    args[1] = deviceWithNoCommonIoMode.Name;

                    IConfigBase deviceToLog = GeneralUtilities.GetConfigObjectForCoreId(deviceWithNoCommonIoMode.CoreID, interfaceSubmodule.HwcnBasicsFacade, interfaceSubmodule.HwcnBasicsFacade.CurrentConfigCoreContext.CoreContext);
                    if (deviceToLog != null)
                    {
                        checkConsistencyMethodData.SetReturnCode(deviceToLog, ActionReturnCode.Failure);
                        checkConsistencyMethodData.Log(deviceToLog, "PnFunctionsInterfaceSubmodulesFeedback", "CC_NO_COMMON_IOSTARTUPMODE_FOUND", new Automation.CommonServices.MessageCellParameters(null as Automation.CommonServices.ILocationNavigator, args), "sec_InterfaceOptionsHeader");
                    }
                }
                // Fails when more devices use fast startup than PnIoFastStartupMaxCount allows;
                // the limit is shown in the message.
                if (FastStartupUtility.FastStartupMaxCountExceeded(interfaceTypedModelObj) > 0)
                {
                    object[] arguments = new object[2];
                    arguments[0] = interfaceTypedModelObj.InterfaceContainer.Name;
                    arguments[1] = interfaceTypedModelObj.PNCentralInterfaceSubmodule.PnIoFastStartupMaxCount;

                    checkConsistencyMethodData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failure);
                    checkConsistencyMethodData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_FAST_STARTUP_MAX_COUNT_EXCEEDED", new Automation.CommonServices.MessageCellParameters(null as Automation.CommonServices.ILocationNavigator, arguments), "sec_RealtimeSettingsHeader");
                }

                ITypedModelObjectIOController ioController = interfaceTypedModelObj.PNIOController;
                int syncRole = ioController != null ? ioController.PnIrtSyncRole : 0;
                // Reads the transient factor, 0 if missing; the value -1 skips the evenness test
                // below.
                long sendClockFactor = ((IConfigObject)interfaceTypedModelObj.ConfigObject).AttributeAccess.GetAnyAttribute<long>(PnCentralInterface.s_PnSendClockFactorTransient, new AttributeAccessCode(), 0L);
                bool IsUnevenSendClock = false;
                bool presetIIRTareEqual = Convert.ToBoolean(interfaceTypedModelObj.PNCentralInterfaceSubmodule.PnPdevParametrizationDecentral);
                bool ignorePresetInequality = false;
                AttributeValues.PnIrtSyncRole IrtSyncRole = (AttributeValues.PnIrtSyncRole)(ioController != null ? ioController.PnIrtSyncRole : 0);
                if (sendClockFactor != -1)
                {
                    IsUnevenSendClock = Utility.IsUnevenSendclock(interfaceSubmodule, sendClockFactor);
                }
                // An uneven factor is an error only when PnPdevParametrizationDecentral is false
                // and the controller has no IRT sync role. It then also triggers the send clock
                // error below.
                if (IsUnevenSendClock && !presetIIRTareEqual && IrtSyncRole == AttributeValues.PnIrtSyncRole.None)
                {
                    checkConsistencyMethodData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failure);
                    checkConsistencyMethodData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_IDEVICE_SENDCLOCK_NOT_VALID", new Automation.CommonServices.MessageCellParameters(null as Automation.CommonServices.ILocationNavigator, null), PnCentralInterface.s_PnIoSendClockFactor);
                    ignorePresetInequality = true;
                }
                // The send clock error is logged after the uneven error above, when the factor is
                // -1 and there is no sync role, or when the factor is not in the supported list,
                // since && binds tighter than ||. For example, an uneven factor on an
                // unsynchronized, non-preset interface logs both errors.
                List<long> sendClocks = Utility.GetSupportedSendClockFactors(configObject);

                // Report error when device has no send clock properties:
                if (ignorePresetInequality || (sendClockFactor == -1) && (syncRole == (int)AttributeValues.PnIrtSyncRole.None) || !sendClocks.Contains(sendClockFactor))
                {
                    long cbaBasicIFSendClockFactor = interfaceTypedModelObj.PNCentralInterfaceSubmodule.PnIoSendClockFactor;
                    // The message shows the persisted factor times 0.03125, so 32 appears as 1.
                    // The anchor starts with AdvancedOptions when that attribute exists, and with
                    // the advanced options menu otherwise.
                    object[] arguments = new object[]
                                            {
                                                cbaBasicIFSendClockFactor * 0.03125f,
                                                interfaceTypedModelObj.InterfaceContainer.Name + @"\" + interfaceTypedModelObj.Name
                                            };

                    // Search path to navigate to the given PN-IF
                    AttributeAccessCode code = new AttributeAccessCode();
                    ((IConfigObject)interfaceTypedModelObj.ConfigObject).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", code, null);
                    string anchor = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", code.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu", "sec_RealtimeSettingsHeader", "sec_IoCommunicationHeader");
                    var anchorNavigator = GeneralUtilities.GetLocationNavigator(configObject, "LogicalNet", anchor, string.Empty, null);
                    checkConsistencyMethodData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Failure);
                    checkConsistencyMethodData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_SEND_CLOCK_NOT_VALID", new Automation.CommonServices.MessageCellParameters(anchorNavigator, arguments), PnCentralInterface.s_PnIoSendClockFactor);
                }
            }
            // These checks run for every interface that passes the guards above, using the
            // bandwidths from the last reduction phase calculation.
            CheckConsistencyUtility.ConsistencyCheck_CentralDataLengthSubmoduleLength(configObject, checkConsistencyMethodData, null, "PnFunctionsInterfaceSubmodulesFeedback");
            CheckConsistencyUtility.ConsistencyCheck_CyclicBandwidth(checkConsistencyMethodData, configObject, syncDomain, RTBandwidth, IRTBandwidth);
            CheckConsistencyUtility.ConsistencyCheck_AllowOverwriteActivated_IoExchangedWithoutMMCNotActivated(configObject, checkConsistencyMethodData, "PnFunctionsInterfaceSubmodulesFeedback");
            CheckConsistencyUtility.ConsistencyCheck_FrameClassRestrictions(configObject, checkConsistencyMethodData, "PnFunctionsInterfaceSubmodulesFeedback");
            // One attribute utility and navigation pair is shared by both MRP checks through the
            // same MrpDto.
            IR1MrpAttributeUtility r1MrpAttributeUtility = new R1MrpAttributeUtility();
            IR1MrpNavigation r1MrpNavigation = new R1MrpNavigation(r1MrpAttributeUtility);
            IMrpDto mrpDto = new MrpDto(configObject.CoreObject, r1MrpAttributeUtility, r1MrpNavigation);
            CheckSameMRPDomainNameOnDifferentSubnetConsistency(checkConsistencyMethodData, r1MrpAttributeUtility, r1MrpNavigation, mrpDto);
            CheckR1RingConsistency(checkConsistencyMethodData, r1MrpAttributeUtility, r1MrpNavigation, mrpDto);
            CheckPISIDConsistency(checkConsistencyMethodData);
        }

        // Logs on this ConfigObject, with an anchor on the MRP domains section of the controller
        // interface's subnet; no return code is set here.
        private void CheckSameMRPDomainNameOnDifferentSubnetConsistency(ICheckConsistencyMethodData checkData, IR1MrpAttributeUtility attributeUtility, IR1MrpNavigation r1Navigator, IMrpDto mrpDto)
        {
            SameMRPNameCheckerLogic consistencyChecker = new SameMRPNameCheckerLogic(attributeUtility, r1Navigator);
            bool hasError = consistencyChecker.AreSameMRPDomainNameOnDifferentSubnets(mrpDto);
            if (hasError)
            {
                Automation.CommonServices.ILocationNavigator anchor = GeneralUtilities.GetLocationNavigator((r1Navigator.GetSubnet(mrpDto.ControllerInterface)), "LogicalNet", "sec_MrpDomainsHeader", string.Empty, null);
                checkData.Log(ConfigObject, "PnFunctionsSystemRedundancyFeedback", s_SameMrpDomainNameInDifferentSubnetMessageId, new Automation.CommonServices.MessageCellParameters(anchor, null), string.Empty);
            }
        }

        // Logs through CCMessageLogger when the R1 central ring checker finds the configuration
        // inconsistent.
        private void CheckR1RingConsistency(ICheckConsistencyMethodData checkData,IR1MrpAttributeUtility attributeUtility,IR1MrpNavigation r1Navigator, IMrpDto mrpDto)
        {
            IR1CentralRingChecker r1RingChecker = new R1CentralRingChecker(attributeUtility, r1Navigator);
            bool hasError = !r1RingChecker.IsConsistent(mrpDto);
            if (hasError)
            {
                object[] messageParameters = GetMessageParameters(attributeUtility, mrpDto);
                string anchorMRPDomains = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", "ParameterAdvancedOptionsMenu", "sec_MediaRedundancyHeader");

                ICCMessageLogger messageLogger = new CCMessageLogger(checkData, mrpDto.ControllerInterface);
                messageLogger.LogCCMessage("LogicalNet", anchorMRPDomains, "PnFunctionsSystemRedundancyFeedback", s_R1BigRingPlcErrorMessageID, messageParameters);
            }
        }

        // Message parameters, in order: the PLC name, the text of its MRP role and the redundant
        // partner's PLC name.
        private object[] GetMessageParameters(IR1MrpAttributeUtility attributeUtility, IMrpDto mrpDto)
        {
            string plcName = attributeUtility.GetPlcName(mrpDto.ControllerInterface);
            string plcRole = MultipleMrpUtilities.RoleToText(mrpDto.PlcMrpRole);
            string plcNeighbourName = attributeUtility.GetPlcName(mrpDto.RedundantInterface);
            return new object[] { plcName, plcRole, plcNeighbourName };
        }

        // Skipped while a new context is being created, or when CentralCheckForwarderStationId
        // names a device other than this one. Otherwise it calls CheckConsistency on the IO
        // controller when the controller's return code can be initialized. Whenever a controller
        // exists, its return code is then copied to this interface.
        private void ForwardConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }
			ICoreObject deviceObject = NavigationUtilities.GetDevice(methodData.ConfigObject.CoreObject);
			ObjectId? forwardCheckCentralTo = (ObjectId?)methodData.Arguments["CentralCheckForwarderStationId"];
			if (this.ConfigObject.ConfigObject.OperationalMode.HasFlag(OperationalModes.NewConfigContextBeingCreated)
                    || (((forwardCheckCentralTo != null) && (deviceObject != null) && (deviceObject.Id != forwardCheckCentralTo.Value))))
			{
				return;
			}
            // Check if call comes from ActionsCheckConsistency
			ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)methodData;
            IConfigBase ioController = NavigationUtilities.GetIOController(this.ConfigObject);
            if (ioController != null)
			{
				if (checkConsistencyMethodData.InitializeReturnCode(ioController))
				{
                    ((IConfigObject)ioController).BaseActions.CallMethod(methodData);
				}
				checkConsistencyMethodData.SetReturnCode(this.ConfigObject, checkConsistencyMethodData.GetReturnCode(ioController));
			}
		}
	
		// Logs feedbackMessageID and sets returnCode when the interface has ports and none of them
		// is active. With cp set, a port is active when its PortSetting, read with default 8, is
		// anything but 64; a null PortSetting is skipped. Without cp, a port is active when
		// PnPortDeactivated is false. No ports means nothing is logged.
		private static void ArePortsOfInterfaceDeactivated(IConfigBase profinetInterface, ICheckConsistencyMethodData checkData, string feedbackMessageID, ActionReturnCode returnCode, bool cp)
		{
			IConfigObjectCollection ports = NavigationUtilities.GetPortModules(((IConfigObject)profinetInterface).ConfigObject);
			if (ports != null && ports.Count > 0)
			{
				bool isAnyPortActive = false;
				foreach (IConfigBase port in ports)
				{
					if (cp)
					{
						object value = ((IConfigObject)port).AttributeAccess.GetGenericAttribute("PortSetting", new AttributeAccessCode(), 8);
						if (value != null)
						{
							var portInterconnectionStatus = Convert.ToUInt32(value);
							if (portInterconnectionStatus == 64) // port is deactivated
							{
								continue;
							}
							isAnyPortActive = true;
							break;
						}
					}
					else if (!((IConfigObject)port).AttributeAccess.GetAnyAttribute<bool>(ObjectAttributes.PnPortDeactivated, new AttributeAccessCode(), false))
					{
						isAnyPortActive = true;
						break;
					}
				}
				if (!isAnyPortActive)
				{
					checkData.Log(profinetInterface, "PnFunctionsInterfaceSubmodulesFeedback", feedbackMessageID, new Automation.CommonServices.MessageCellParameters(null as Automation.CommonServices.ILocationNavigator, AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject)profinetInterface)), "AdvancedOptions");
					checkData.SetReturnCode(profinetInterface, returnCode);
				}
			}
		}

		/// <summary>
		/// This method removes all devices from the mastersystem as it is being decoupled from the subnet
		/// </summary>
		/// <param name="ioController">
		/// This should be the IO controller of the mastersystem
		/// </param>
		private void DisconnectDevicesFromIOSystem(IConfigBase ioController)
		{
            // Called with this interface submodule. One method data object, with Check set to
            // false, is reused for every device's DisconnectFromMastersystem call; an empty
            // collection returns early.
            IConfigObjectCollection ioDevices = NavigationUtilities.GetDevicesOfController(ioController);
			if (ioDevices.Count == 0)
			{
				return;
			}
            IMethodData mDataAction = ((IConfigObject)ioController).HwcnBasicsFacade.CreateMethodData();
			mDataAction.Name = PnBasicsMethods.DisconnectFromMastersystem;
			mDataAction.Arguments.Add("Check", false);
			foreach (object o in ioDevices)
			{
				((IConfigObject)o).BaseActions.CallMethod(mDataAction);
			}
		}

        // Same domain scan as the SyncDomain property, but for the given interface; a null
        // interface throws.
        private IConfigBase GetSyncDomainOfInterface(IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new System.ArgumentNullException("interfaceSubmodule");
            }

            IConfigObjectCollection coll = interfaceSubmodule.LinkAccess.GetObjectCollection((int)DeviceItemData.Domains);
            if (coll != null)
            {
                foreach (IConfigBase syncDomain in coll)
                {
                    if (syncDomain.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.PnDomainType, new AttributeAccessCode(), 0) == Convert.ToByte(AttributeValues.PnDomainType.Synchronization))
                    {
                        return syncDomain;
                    }
                }
            }
            return null;
        }

        // Returns the SLC and Cytato results held by the sync domain's AcfSyncDomain, or null when
        // the interface has no sync domain or that ACF is absent.
        private SlcAndCytatoResults GetSlcAndCytatoResults()
        {
            IConfigObject syncDomain = NavigationUtilities.GetSyncDomainOfInterface(ConfigObject);
            SlcAndCytatoResults slcCytatoResults = null;
            if (syncDomain != null)
            {
                var syncAcf = (syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain);

                if (syncAcf != null)
                {
                    slcCytatoResults = syncAcf.SlcAndCytatoResults;
                }
            }
            return slcCytatoResults;
        }

        // Starts from one AR. PnIoMaxNumberOfAR is read only when SHARED_DEVICE_SUPPORTED is true,
        // and an unreadable value returns without changes. PnIoNumberOfAR is written only for a
        // maximum above 1: a maximum of 4 writes 4, while false or a maximum of 1 writes nothing.
        protected void SetPnIoNumberOfAR(string attributeName, object attributeValue)
        {
            uint maxNumberOfAr = 1;
            AttributeAccessCode code = new AttributeAccessCode();
            if (attributeName == "SHARED_DEVICE_SUPPORTED" && Convert.ToBoolean(attributeValue))
            {
                uint maxNumberOfArRead = ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxNumberOfAR", code, 1);
                if (!code.IsOkay)
                {
                    return;
                }
                maxNumberOfAr = maxNumberOfArRead;
            }
            if (maxNumberOfAr > 1)
            {
                ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIoNumberOfAR", maxNumberOfAr);
            }
        }
        
        // Applies only to shared-IDevice-capable interfaces whose mode includes IoDevice. It
        // checks the multi-assignment of the redundant configuration, and Log then sets Failure or
        // NoError on the checked object.
        private void CheckPISIDConsistency(ICheckConsistencyMethodData checkData)
        {
            IConfigBase centralInterfaceSubmodule = checkData.ConfigObject;
            ICoreObject central = centralInterfaceSubmodule.CoreObject;

            AttributeValues.PnIoOperatingMode centralOperatingMode = AttributeUtilities.GetOperatingMode(centralInterfaceSubmodule);
            if (!IDevice.SharedIDevice.SharedIDeviceService.IsSharedIDeviceCapable(central) || !centralOperatingMode.HasFlag(AttributeValues.PnIoOperatingMode.IoDevice))
            {
                return;
            }

            PNInterface.PNIO.MultiAssignmentChecker.MultiAssignmentChecker checker = new PNInterface.PNIO.MultiAssignmentChecker.MultiAssignmentChecker(central);

            SysRed.RedundantConfigurationDto configuration = new SysRed.RedundantConfigurationDto(central, centralInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService);

            MultiAssignment.IMultiAssignmentCheckResultDto result = checker.IsValid(configuration);

            Automation.CommonServices.MessageCellParameters messageCellParameterse = GetMessageCellParameters(configuration, result);
            Log(checkData, result, messageCellParameterse);
        }
        
        // Uses the extended result's navigator and parameters when present, with the consistency
        // target's anchor as fallback. A plain result gets that anchor and the target's name as
        // its only parameter.
        private Automation.CommonServices.MessageCellParameters GetMessageCellParameters(SysRed.IRedundantConfigurationDtoExtended configuration, MultiAssignment.IMultiAssignmentCheckResultDto result)
        {
            var anchor = GeneralUtilities.GetLocationNavigator(configuration.ConsistencyTarget, "LogicalNet", string.Empty, string.Empty, null);

            if (result is MultiAssignment.IMultiAssignmentCheckResultDtoExtended resultExtended)
            {
                Automation.CommonServices.ILocationNavigator locationNavigator = resultExtended.LocationNavigator ?? anchor;
                return new Automation.CommonServices.MessageCellParameters(locationNavigator, resultExtended.MessageParameters?.ToArray());
            }

            List<object> parameters = new List<object>() 
            { 
                AttributeUtilities.GetName(configuration.ConsistencyTarget) 
            };
            
            return new Automation.CommonServices.MessageCellParameters(anchor, parameters.ToArray());
        }
        
        // An invalid result is logged with its own service and message IDs.
        private static void Log(ICheckConsistencyMethodData data, MultiAssignment.IMultiAssignmentCheckResultDto result, Automation.CommonServices.MessageCellParameters messageCellParameters)
        {
            if (!result.IsValid)
            {
                data.Log(data.ConfigObject, result.ServiceId, result.MessageId, messageCellParameters, string.Empty);
                data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failure);
            }
            else
            {
                data.SetReturnCode(data.ConfigObject, ActionReturnCode.NoError);
            }
        }

        #endregion

        #endregion


        #region ------------------------------------ classes
        // Reads and writes the resource partitioning block as little-endian 16-bit words. Writers
        // use fixed offsets: block ID at 0, length at 2, send clock word at 4, application count
        // at 6, IO ID at 8, then the IO phase count at 10 followed by the phases. The CBA ID,
        // count and phases follow the IO phases. Readers add readIndexBase instead of using fixed
        // offsets.
        private class ResourcePartitioningStruct
        {
            #region ------------------------------------ methods
            public ResourcePartitioningStruct()
            {
                // New blocks get 32 bytes; a write past the array's end throws
                // IndexOutOfRangeException.
                this.data = new byte[32];
            }

            /// <summary>
            /// Wraps the given array without copying it. A 28-byte array is read as data without
            /// the four header bytes, so reads start at offset 0; any other length keeps the base
            /// at 4. The setters still use the fixed headed offsets.
            /// </summary>
            public ResourcePartitioningStruct(byte[] dataFromSDB)
            {
                this.data = dataFromSDB;
                if (this.data.Length == 28)
                {
                    this.readIndexBase = 0;
                }
            }
            #endregion

            #region Get/ Set
            public byte[] ToByteArray
            {
                get
                {
                    return this.data;
                }
            }

            /// <summary>
            /// Bits 0 to 14 of the word at the read base hold the value and bit 15 holds the
            /// format; writes go to offset 4.
            /// </summary>
            public Int32 SendClock
            {
                get
                {
                    return ReadBitfieldBased16(this.data, this.readIndexBase + 0, 0, 15);
                }
                set
                {
                    WriteBitfieldBased16(this.data, 4, 0, 15, value);
                }
            }

            public Int32 SendClockFormat
            {
                get
                {
                    return ReadBitfieldBased16(this.data, this.readIndexBase + 0, 15, 1);
                }
                set
                {
                    WriteBitfieldBased16(this.data, 4, 15, 1, value);
                }
            }

            /// <summary>
            /// The getter reads the phase count at base + 6 and the phases in the following words:
            /// with base 4, the count is at 10 and phase 0 at 12. The setter writes the count at
            /// 10, or 0 for null, followed by each phase.
            /// </summary>
            public Int32[] IOApplicationPhases
            {
                get
                {
                    Int32 PhaseCount = ReadBuffer16(this.data, this.readIndexBase + 6);
                    Int32[] Phases = new Int32[PhaseCount];
                    for (Int32 i = 0; i < PhaseCount; i++)
                    {
                        Phases[i] = ReadBuffer16(this.data, this.readIndexBase + 6 + ((i + 1) << 1));
                    }
                    return Phases;
                }
                set
                {
                    Int32 i = 0;

                    if (value != null)
                    {
                        i = value.Length;
                    }

                    WriteBuffer16(this.data, 10, i);

                    for (int k = 0; k < i; k++)
                    {
                        WriteBuffer16(this.data, 10 + ((k + 1) << 1), value[k]);
                    }
                }
            }

            public void SetParameterBlockID(Int32 value)
            {
                WriteBuffer16(this.data, 0, value);
            }

            public void SetBlockLength(Int32 value)
            {
                WriteBuffer16(this.data, 2, value);
            }

            public void SetNumberOfApplications(Int32 value)
            {
                WriteBuffer16(this.data, 6, value);
            }

            public void SetIOApplicationID(Int32 value)
            {
                WriteBuffer16(this.data, 8, value);
            }

            /// <summary>
            /// The CBA ID goes right after the IO phase list, so it depends on the IO phase count
            /// already at offset 10; 4 IO phases put it at offset 20.
            /// </summary>
            public void SetCBAApplicationID(Int32 value)
            {
                Int32 brokenNrAP = ReadBuffer16(this.data, 10);
                WriteBuffer16(this.data, 12 + (brokenNrAP * 2), value);
            }

            /// <summary>
            /// The CBA phase count follows the CBA ID, at offset 22 with 4 IO phases, and the
            /// phases start at 24; null leaves the block unchanged.
            /// </summary>
            public void SetCBAApplicationPhases(Int32[] value)
            {
                if (value == null)
                {
                    return;
                }
                Int32 brokenNrAP = ReadBuffer16(this.data, 10);
                Int32 i = 0;
                if (value != null)
                {
                    i = value.Length;
                }
                WriteBuffer16(this.data, 14 + (brokenNrAP * 2), i);
                for (int k = 0; k < i; k++)
                {
                    WriteBuffer16(this.data, 14 + (brokenNrAP * 2) + (2 * (k + 1)), value[k]);
                }
            }

            #endregion

            #region ------------------------------------ data
            private byte[] data;
            /// <summary>
            /// 4 for blocks that start with the ID and length words; 0 for 28-byte blocks given to
            /// the byte[] constructor.
            /// </summary>
            private readonly Int32 readIndexBase = 4;

            #endregion


            #region Private methods + helper methods
            /// <summary>
            /// Stores the low 16 bits of val as two bytes, low byte first, and drops higher bits:
            /// 0x1234 becomes 34 12.
            /// </summary>
            private void WriteBuffer16(byte[] arr, Int32 ByteOffset, Int32 val)
            {
                // Write least significant short
                byte b1 = (byte)((val & 0xff));
                byte b2 = (byte)((val & 0xff00) >> 8);
                arr[ByteOffset] = b1;
                arr[ByteOffset + 1] = b2;
            }

            /// <summary>
            /// Inverse of WriteBuffer16; returns a value from 0 to 65535.
            /// </summary>
            private Int32 ReadBuffer16(byte[] arr, Int32 ByteOffset)
            {
                // Read least significant ushort
                Int32 dataValue = 0;
                dataValue = arr[ByteOffset];
                dataValue += (arr[ByteOffset + 1] << 8);
                return dataValue;
            }


            /// <summary>
            /// Read-modify-write of a bit field inside one 16-bit word, keeping the other bits.
            /// With bitOffset 15, bitLength 1 and val 1, only the top bit is set, so writing the
            /// format leaves the send clock in bits 0 to 14 intact. Wider values are cut by the
            /// mask: 40000 in 15 bits keeps 7232.
            /// </summary>
            private void WriteBitfieldBased16(byte[] arr, Int32 byteOffset, Int32 bitOffset, Int32 bitLength, Int32 val)
            {
                // Calculate the mask
                Int32 mask = (1 << bitLength) - 1;
                // Shift the mask and the value according to the given bit offset.
                mask = mask << bitOffset;
                val <<= bitOffset;
                // Just to make sure, that only the bit values specified by the mask (and by the mask shifted with the bitOffset) are used.
                val &= mask;

                Int32 buffer16 = ReadBuffer16(arr, byteOffset);

                // Clear the respective bit fields.
                buffer16 &= (~mask);
                // Write the new values.
                buffer16 |= val;

                // Write it back.
                WriteBuffer16(arr, byteOffset, buffer16);
            }

            /// <summary>
            /// Masks the field and shifts it down; offset 15 with length 1 yields 0 or 1.
            /// </summary>
            private Int32 ReadBitfieldBased16(byte[] arr, Int32 byteOffset, Int32 bitOffset, Int32 bitLength)
            {
                Int32 mask;
                mask = 1 << bitLength;
                mask--;
                mask <<= bitOffset;

                return ((ReadBuffer16(arr, byteOffset) & mask) >> bitOffset);
            }

            #endregion
        }

        #endregion
    }
}
