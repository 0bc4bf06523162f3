namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.Features;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.UI;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.IODevParamData;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MRPDomainConsistencyChecker;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.Openness;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.RSI;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1.Roles;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
    using Siemens.Welrator.HwConfiguration.PvcHelpers;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DC;

    [Siemens.Welrator.HwConfiguration.Basics.Acf.Acf("AcfPnIOIFDecentral", 10U, 5U, 0U, 0U)]
    internal class AcfPnIOIFDecentral : AcfPnIOIF
    {
        #region Private Fields

        private const int m_DefaultFSHelloInterval = 30;
        private const int m_DefaultFSHelloRetry = 15;
        private const int m_DCPHelloReqOnLinkUp = 1;
        private const int m_DCPHelloReqOnLinkUpAfterHelloDelay = 2;
        private const float m_PnTimeBase = 31.25f;
        protected const string s_DeviceDialogName = "PN_Device_Dialog";

        protected const string s_SharedAccesSectionId = "sec_IoCycleSharedAccess";
        protected const string s_UpdateTimeSectionId = "sec_UpdateTime";
        protected const string s_WatchdogSectionId = "sec_Watchdog";

        protected const string s_RealtimeSettingsResourceEntry = "Heading_RealtimeSettings";
        protected const string s_IoCycleResourceEntry = "Heading_IoCycle";
        protected const string s_SharedAccessEntry = "Heading_SharedAccess_Section";
        protected const string s_SnychronizationResourceEntry = "Heading_Synchronization";
        protected const string s_UpdateTimeResourceEntry = "Heading_UpdateTime";
        protected const string s_WatchdogResourceEntry = "Heading_Watchdog_Section";

        protected const string s_TreeNodeIsochron = "ParameterIsochronMenu";
        private const string s_OneBigRingR1DecentralErrorMessageID = "CC_ERROR_SYSRED_SAME_MRP_DOMAIN_ON_INTERFACES_OF_R1_DEVICE";

        private IWorkingContext m_ViewWorkingContext;
        private DynamicEomPropertyInfra m_OpennessPropertiesProvider;
        
        private DynamicEomPropertyInfra OpennessPropertiesProvider
        {
            get
            {
                Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>> EomPropertyDictHirarchy = new Dictionary
                    <string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>>()
                {
                    { "NumberOfExternalIoControllers",  (a) => new NumberOfExternalIoControllersFactory(a.ActionData.CurrentObject.CoreObject) }
                };
                // The provider is created once and reused, so Register and Unregister act on the
                // same instance.
                return m_OpennessPropertiesProvider ?? (m_OpennessPropertiesProvider = new DynamicEomPropertyInfra(EomPropertyDictHirarchy));
            }
        }

        #endregion Private Fields

        #region Public Method

        public AcfPnIOIFDecentral(Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Returns the interface's supported sync protocols. A missing attribute gives an empty
        /// list, and an unknown value makes Enum.Parse throw.
        /// </summary>
        public static List<PnIrtSupportedSyncProtocols> GetSuppSyncProtocols(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            
            List<PnIrtSupportedSyncProtocols> result = new List<PnIrtSupportedSyncProtocols>();
            
            // Get supported protocols.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            ICompositeAttribute suppSyncProtocolsAttribute = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                "Xdd:PnIrtSupportedSyncProtocols/Enumerated",
                attributeAccessCode,
                null);
            if (attributeAccessCode.IsOkay)
            {
                foreach (ICompositeAttribute child in suppSyncProtocolsAttribute.Children)
                {
                    PnIrtSupportedSyncProtocols syncProtocol = (PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), child.Value, true);
                    result.Add(syncProtocol);
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Keeps the controller's protocols that the interface also supports, in the controller's
        /// order. Without a controller the list is empty.
        /// </summary>
        public static List<PnIrtSupportedSyncProtocols> GetCommonSyncProtocols(IConfigBase interfaceSubmodule)
        {
            List<PnIrtSupportedSyncProtocols> commonSyncProtocols = new List<PnIrtSupportedSyncProtocols>();
            
            // CPU of interfaceSubmodule may not be set yet. Thus get CPU from reference of target of current action.
            IConfigBase cpu = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            
            // get the supported sync protocols of cpu
            if (cpu != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                ICompositeAttribute suppSyncProtocolsAttribute = cpu.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    "Xdd:PnIrtSupportedSyncProtocols/Enumerated",
                    attributeAccessCode,
                    null);
                
                if (attributeAccessCode.IsOkay)
                {
                    foreach (ICompositeAttribute child in suppSyncProtocolsAttribute.Children)
                    {
                        PnIrtSupportedSyncProtocols syncProtocol =
                            (PnIrtSupportedSyncProtocols)Enum.Parse(typeof(PnIrtSupportedSyncProtocols), child.Value, true);
                        if (GetSuppSyncProtocols(interfaceSubmodule).Contains(syncProtocol))
                        {
                            commonSyncProtocols.Add(syncProtocol);
                        }
                    }
                }
            }
            
            return commonSyncProtocols;
        }

        /// <summary>
        /// Intersection of the controller's and the interface's frame classes, in the controller's
        /// order. Null input or no controller gives an empty list.
        /// </summary>
        public static List<PnIoFrameClass> GetCommonFrameClasses(IConfigBase interfaceSubmodule)
        {
            List<PnIoFrameClass> commonFrameClasses = new List<PnIoFrameClass>();
            if (interfaceSubmodule == null)
            {
                return commonFrameClasses;
            }

            // CPU of interfaceSubmodule may not be set yet. Thus get CPU from reference of target of current action.
            IConfigBase cpu = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            
            // get the supported frame classes of cpu
            if (cpu != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                ICompositeAttribute suppFrameClassesAttribute = cpu.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
                    "Xdd:PnIoSuppFrameClass/Enumerated",
                    attributeAccessCode,
                    null);
                
                if (attributeAccessCode.IsOkay)
                {
                    List<PnIoFrameClass> suppFrameClasses = PnAttributeUtility.GetSuppFrameClasses(interfaceSubmodule);
                    
                    // get supported fc of port
                    foreach (ICompositeAttribute child in suppFrameClassesAttribute.Children)
                    {
                        PnIoFrameClass frameClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), child.Value, true);
                        if (suppFrameClasses.Contains(frameClass))
                        {
                            commonFrameClasses.Add(frameClass);
                        }
                    }
                }
            }
            return commonFrameClasses;
        }

        #endregion Public Method

        #region ACF Methodes

        /// <summary>
        /// Initialization for a Acf (overriding).
        /// </summary>
        /// <param name="mgr">The entrance to the functionality of this Acf object</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            this.InitActions();
            this.InitAttributes();

            // Set EOM Factory for PnIOIFDecentral.
            this.EomPropertyAdapterFactory = new PnIOIFDecentralEomPropertyAdapterFactory(mgr.ConfigObject);
        }

        /// <summary>
        /// Prepares the specified options mode in which the current ACF is to be operated in .
        /// </summary>
        /// <param name="mgr">The MGR.</param>
        /// <param name="operationalMode">The operation mode to set.</param>
        public override void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode)
        {
            base.PostInitAcf(mgr, operationalMode);

            // Subscribed after the base post-init so that loading completes before ACFs are added
            // to the assigned IO device.
            mgr.AcfsLoaded += this.AddTsnAcfsToIoDeviceAssignedToTsnIOC;
        }

        /// <summary>
        /// Called before an Acf is removed.
        /// This is not called after the configuration has been loaded.
        /// </summary>
        public override void PrepareRemove()
        {
            // Actions are closed before the base removal while the ACF manager and config object
            // are still reachable.
            this.CloseActions();
            base.PrepareRemove();
        }

        #endregion ACF Methodes

        #region Event Handlers

        /// <summary>
        /// Called before the edit dialog is to be displayed.
        /// </summary>
        /// <param name="sequenceNumber">Number of preceding action steps</param>
        /// <param name="data">Action data</param>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            IEditActionData editData = data as IEditActionData;
            if (editData == null)
            {
                return;
            }

            IList<string> pageList = new List<string>();
            pageList.Add("ParameterRealtimeSettingsMenu");
            pageList.Add("ParameterInterfaceOptionsMenu");

            if (editData.EditMode == "PropertyPage" || editData.EditMode == "EmbeddedPropertyPage")
            {
                IServiceProvider serviceProvider = (IServiceProvider)((IActionData)editData).CustomArguments["WorkingContextProvider"];
                // With multiple MRP instances, media redundancy gets its own PVC and is left out
                // of the common page list.
                if (MultipleMrpUtilities.AreMultipleInstancesAvailable(this.ConfigObject))
                {
                    IList<string> mediaRedundancyPage = new List<string>();
                    mediaRedundancyPage.Add("ParameterMediaRedundancyMenu");
                    PnMrpMultipleInstancePVC pvc = new PnMrpMultipleInstancePVC(serviceProvider, ((IActionData)editData).CurrentObject, s_DeviceDialogName, mediaRedundancyPage);
                    pvc.Initialize(editData);
                }
                else
                {
                    pageList.Add("ParameterMediaRedundancyMenu");
                }

                m_ViewWorkingContext = (IWorkingContext)serviceProvider.GetService(typeof(IWorkingContext));
                IEnumerable<IPvcPageExtension> pvcExtensions = this.GetPvcExtensions();
                PnIOIFDecentralPvcFactory.GetPnIOIFDecentralPvc(((IActionData)editData).CurrentObject, s_DeviceDialogName, pageList, serviceProvider, pvcExtensions).Initialize(editData);
            }
            else if (editData.EditMode == "SelectedProperties")
            {
                // check if actual call is to show all or only slaves
                bool refreshSlc = false;
                // RefreshSlc defaults to false when the argument is absent.
                if (data.CustomArguments["RefreshSlc"] != null)
                {
                    refreshSlc = (bool)data.CustomArguments["RefreshSlc"];
                }

                IConfigBase objExchTo = this.AcfManager.ConfigObject;
                IActionDataEditItem item = ((IItemizedActionData)editData).GetFirstItem(objExchTo, ActionObjectRoles.Target) as IActionDataEditItem;
                PropertyAdapterBase adapter = null;
                PnIOIFDecentralPvc pvc = new PnIOIFDecentralPvc(null, data.CurrentObject, s_ControllerDialogName, pageList);
                pvc.BLWrapper.RegisterBLEventHandlers();
                foreach (string str in item.AdapterNames)
                {
                    switch (str)
                    {
                        case "AdjustableUpdateTimeComboBox":
                            adapter = pvc.CreateAdapterAdjustableUpdateTimeComboBox(refreshSlc);
                            break;
                        case "AutomaticUpdateTimeRadioButton":
                            adapter = pvc.CreateAdapterAutomaticUpdateTimeRadioButton(refreshSlc);
                            break;
                        case "SetModuleGranularRadioButton":
                            adapter = pvc.CreateAdapterSetModuleGranularRadioButton(refreshSlc);
                            break;
                        case "FactorDepUpdateTimeCheckBox":
                            adapter = pvc.CreateAdapterFactorDepUpdateTimeCheckBox(refreshSlc);
                            break;
                    }

                    // Adapter is not reset per name, so an unknown name re-adds the previous
                    // adapter. TryAddPropertyAdapter decides whether duplicates are accepted.
                    if (adapter != null)
                    {
                        item.TryAddPropertyAdapter(adapter);
                    }
                }
            }
        }

        protected override void OnCreateFinalize(int stepNo, IActionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // call my base class
            base.OnCreateFinalize(stepNo, data);

            // Additional attribute for GET tailor data, which is needed post copy/paste
            this.AddOptionalIoDeviceAttribute(data.CurrentObject);

            // operating mode has already been initialized via the copy action
            PnIoOperatingMode operationMode = AttributeUtilities.GetOperatingMode(data.CurrentObject);
            // Three creation rules exist. A shared-IDevice-capable interface gets an IO device
            // only in Shared mode. With SDR support, any defined operating mode suffices.
            // Otherwise every non-copy, non-import creation gets one. In all other cases only a
            // new AR UUID is generated.
            if (SharedIDeviceService.IsSharedIDeviceCapable(data.CurrentObject?.CoreObject))
            {
                // create IODevice for new interface
                if (((data.ActionMode & (ActionModes.ComponentCopy | ActionModes.ComponentImport)) == ActionModes.None)
                    && ((operationMode).HasFlag(PnIoOperatingMode.Shared)))
                {
                    this.CreateIODevice(data.CurrentObject);
                }
                else
                {
                    // generate new pnusgid
                    SdbUtility.GenerateNewPnArUuid(data.CurrentObject);
                }
            }
            else
            {
                var sdrSystemRedundancyFeatureChecks = new SystemRedundancyFeatureChecks();
                if (sdrSystemRedundancyFeatureChecks.IsSdrSystemRedundancySupported())
                {
                    if (((data.ActionMode & (ActionModes.ComponentCopy | ActionModes.ComponentImport)) == ActionModes.None)
                        && (operationMode != PnIoOperatingMode.Undefined))
                    {
                        this.CreateIODevice(data.CurrentObject);
                    }
                    else
                    {
                        // generate new pnusgid
                        SdbUtility.GenerateNewPnArUuid(data.CurrentObject);
                    }
                }
                else
                {
                    // create IODevice for new interface
                    if ((data.ActionMode & (ActionModes.ComponentCopy | ActionModes.ComponentImport)) == ActionModes.None)
                    {
                        this.CreateIODevice(data.CurrentObject);
                    }
                    else
                    {
                        // generate new pnusgid
                        SdbUtility.GenerateNewPnArUuid(data.CurrentObject);
                    }
                }
            }
        }

        protected virtual void CreateIODevice(IConfigBase currentObject)
        {
           Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager.CreateIoDevices(currentObject, false);
        }

        /// <summary>
        /// Get the control name which is corresponding to the attribute name.
        /// </summary>
        /// <param name="methodData">the method data which contain the arguments
        /// "AttributeName" is input, "ControlName" is output.</param>
        /// If non-zero return code, a dialog need to open to the control.
        protected override void MulticastMethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // Another multicast participant may already have resolved the control. Only an unset
            // or false return value lets this handler try.
            if ((methodData.ReturnValue == null) || (((bool)methodData.ReturnValue) == false))
            {
                string propertyName = methodData.Arguments["AttributeName"].ToString();

                if (!string.IsNullOrEmpty(propertyName))
                {
                    PnIOIFDecentralPvc.SetGoToInformation(methodData, propertyName);
                }
            }
        }

        /// <summary>
        /// Get the configuration object to update the PG/PC interface.
        /// </summary>
        /// <param name="configObject">The current configuration object.</param>
        /// <param name="attributeName">The name of the attribute to be updated in the configuration object.</param>
        /// <returns>The configuration object to be updated.</returns>
        public override IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            IConfigObject configObjectToSetAttribute = base.GetObjectToSetUploadImportAttribute(configObject, attributeName);
            if (configObjectToSetAttribute != null)
            {
                return configObjectToSetAttribute;
            }
            else if (attributeName == "LastModifiedBy" || attributeName == "Name" || attributeName == "PnIoDeviceFSUPriority" || attributeName == "PnIsObFilterActivated")
            {
                // All global attributes that have to be set via Upload/Import still have to be set in GlobalProfinetDevice24 (Decentral Interface).
                return this.ConfigObject;
            }

            return null;
        }

        /// <summary>
        /// Processes the exchange action and status and priority information
        /// Called preferably after exchange event
        /// </summary>
        /// <param name="exchangeActionData"> the exchange action data </param>
        /// <param name="exchangeActionManager"> the action manager for exchange actions</param>
        protected override void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            if (exchangeActionData == null)
            {
                throw new ArgumentNullException("exchangeActionData");
            }

            if (exchangeActionManager == null)
            {
                throw new ArgumentNullException("exchangeActionManager");
            }

            IActionDataExchangeItem targetItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.ExchangeTo);
            // In check-only mode nothing is changed and only feedback about lost capabilities is
            // logged. The real run below performs the changes.
            if (exchangeActionManager.IsCheckOnly)
            {
                // Feedback is only logged for the object being exchanged to, not for the source or
                // other participants.
                if ((((IItemizedActionData)exchangeActionData).GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.ExchangeTo) != 0)
                {
                    // Handle the RSI IP-less communication support (under feature flag control)
                    if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
                    {
                        RsiIplessCommunicationExchangeHelper.HandleRsiIplessCommunicationSupportExchange(exchangeActionData, targetItem);
                    }

                    IFeedbackContext feedbackLog = exchangeActionData.FeedbackContext;

                    if (DeviceExchangeHelper.IsSubmoduleModelSupportLost(targetItem))
                    {
                        feedbackLog.Log("PnFunctionsInterfaceSubmodulesFeedback", "PDEV_PORT_SETTINGS_LOST", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                        if (DeviceExchangeHelper.IsPortInterconnected(this.AcfManager.ConfigObject))
                        {
                            feedbackLog.Log("PnFunctionsInterfaceSubmodulesFeedback", "PORT_INTERCONNECTION_LOST", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                        }
                    }

                    if (DeviceExchangeHelper.IsSynchronisationLost(targetItem) && exchangeActionManager.IsCheckOnly)
                    {
                        feedbackLog.Log("PnFunctionsInterfaceSubmodulesFeedback", "SYNC_SETTINGS_LOST", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                    }

                    if (DeviceExchangeHelper.IsDfpFunctionallityLost(targetItem, false))
                    {
                        feedbackLog.Log("PnFunctionsInterfaceSubmodulesFeedback", "DFP_CAPABILITIES_LOST", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                    }

                    if (DeviceExchangeHelper.IsDiscardIOxSFeatureLost(targetItem))
                    {
                        feedbackLog.Log("PnFunctionsInterfaceSubmodulesFeedback", "DISCARDIOXS_FEATURE_LOST_DEVICE_MSG", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                    }

                    if (DeviceExchangeHelper.IsExpertModeLostDevice(targetItem))
                    {
                        feedbackLog.Log("PnFunctionsInterfaceSubmodulesFeedback", "EXPERT_MODE_FEATURE_LOST_DEVICE_MSG", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                    }

                    // preamble shortening feature lost message 
                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    ((IConfigObject)exchangeActionData.CurrentObject).AttributeAccess.GetAnyAttribute<bool>("PnIrtGenerateAdjustPreambleLengthV14_port", attributeAccessCode, false);
                    if (attributeAccessCode.IsOkay && DeviceExchangeHelper.IsPreambleShorteningLostWithBusAdapter(targetItem))
                    {
                        feedbackLog.Log("PNFunctionsPortFeedback", "PREAMBLE_SHORTENING_FEATURE_LOST_BA_MSG", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                    }

                    if (DeviceExchangeHelper.IsCurrentMultipleMrpLost(targetItem))
                    {
                        exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_MULTIPLE_MRP_FEATURE_LOST_DEVICE_MSG", DisplayStrategy.CommandLine | DisplayStrategy.DataView, null);
                        exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_MULTIPLE_MRP_PROJECT_IS_NOT_COMPILE_CLEAN", DisplayStrategy.CommandLine | DisplayStrategy.DataView, null);
                    }

                    if (DeviceExchangeHelper.IsMrpLost(targetItem))
                    {
                        exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "MRP_SETTING_LOST", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                    }

                    if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR"))
                    {
                        if (DeviceExchangeHelper.IsNIOCRLostForIoDevice(targetItem))
                        {
                            exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "NIOCR_FEATURE_LOST_MSG", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                        }

                        if (DeviceExchangeHelper.IsNIOCRGainedForIoDevice(targetItem))
                        {
                            exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "NIOCR_FEATURE_ADD_MSG", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                        }
                    }

                    // The helper returns a message variant, 1 to 3, and any other value means
                    // nothing was lost.
                    switch (DeviceExchangeHelper.S2DecentralSystemRedundancyLostMessage(targetItem))
                    {
                        case 1:
                            exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_SYSRED_S2_CAPABILTY_LOST_1", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                            break;
                        case 2:
                            exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_SYSRED_S2_CAPABILTY_LOST_2", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                            break;
                        case 3:
                            exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_SYSRED_S2_CAPABILTY_LOST_3", DisplayStrategy.CommandLine | DisplayStrategy.DataView, new MessageCellParameters());
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                if ((((IItemizedActionData)exchangeActionData).GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.ExchangeTo) != 0)
                {
                    // When synchronization capability is lost, the RT class is reset to 0 so the
                    // new device is not left configured for synchronized traffic.
                    if (DeviceExchangeHelper.IsSynchronisationLost(targetItem))
                    {
                        using (IBLService bLService = BLServiceFactory.GetBLService<IBaseBehavior>(targetItem.Target, "PnIrtIFDecentralBL"))
                        {                            
                            // no bound checking necessary
                            bLService.GetBLProperty<byte>("RtClass").PropertyValue = 0;
                        }
                    }
                }

                // generate new PnArUuid in case of paste/copy/upload
                if ((((IItemizedActionData)exchangeActionData).GetRoles(exchangeActionData.CurrentObject) &
                    (ActionObjectRoles.ExchangeFrom | ActionObjectRoles.TargetCopy)) != 0)
                {
                    SdbUtility.GenerateNewPnArUuid(exchangeActionData.CurrentObject);

                    IActionDataExchangeItem exchangeItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.ExchangeFrom);
                    if (exchangeItem != null)
                    {
                        IConfigBase objExchFrom = exchangeItem.Source;
                        IConfigObject objExchTo = (IConfigObject)exchangeItem.Target;

                        if (DeviceExchangeHelper.IsIsochronLost(objExchFrom, objExchTo))
                        {
                            // Step 6000 runs after the main exchange, when the target modules
                            // exist and clock sync mode can be switched off.
                            exchangeActionManager.RegisterForStep(6000, IsochronSettingsPostExchange);
                        }

                        base.AddBackpackRequiredAttribute(exchangeItem.Target);

                        if (DeviceExchangeHelper.IsOptionalDevice(objExchFrom))
                        {
                            // The optional-device flag is reapplied at step 6000, after the target
                            // exists.
                            exchangeActionManager.RegisterForStep(6000, SetDeviceAsOptional);
                        }

                        if (DeviceExchangeHelper.IsMultipleMrpAdded(exchangeItem))
                        {
                            int numberOfInstances = exchangeItem.Target.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new AttributeAccessCode());

                            // to address the issue from synchronizing tools where the interface rebuild twice which cause the same instance was created again. 
                            // and the second time of above rebuild process, the mrpdomain is not synchronized.
                            if (exchangeItem.Target.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances).Count < 1)
                            {
                                // Instances are numbered from 1 to PnMrpMaxInstances. A value of 0
                                // or a missing attribute creates none.
                                for (int i = 1; i <= numberOfInstances; i++)
                                {
                                    IConfigBase mrpDomain = PnObjectUtilities.CreateMRPInstance(ConfigObject, i);

                                    // Only the first instance is linked to the interface's media
                                    // redundancy domain and receives the selected ring ports. The
                                    // others are handled by the two-N step below.
                                    if ((mrpDomain != null) && (i == 1))
                                    {
                                        this.LinkFirstInstanceToDomain(exchangeItem.Target, mrpDomain);

                                        // the selected ring ports are attached to the first instance
                                        LinkSelectedRingPortsToDomain(exchangeItem.Target, mrpDomain);
                                    }
                                }
                                this.LinkTwoNInstanceToDomain(exchangeItem.Target);
                            }
                        }

                        // reset the IP configuration of the target interface if needed
                        if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
                        {
                            RsiIplessCommunicationExchangeHelper.ProcessExchangeResetIpConfiguration(exchangeItem.Target.ConfigObject);
                        }
                    }
                }
            }

            // deal with members of a redundant setup
            this.ExtraExchangeCheck(exchangeActionData, exchangeActionManager);
        }

        /// <summary>
        /// Link First MRP instance and If domain corresponding to media redundancy domain.
        /// </summary>
        /// <param name="objExchTo">Object exchanges to.</param>
        /// <param name="instance">First Mrp domain created for new interface.</param>
        private void LinkFirstInstanceToDomain(IConfigBase objExchTo, IConfigBase instance)
        {
            if (objExchTo == null)
            {
                throw new ArgumentNullException("objExchTo");
            }
            
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            IConfigBase domain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(objExchTo);
            if (domain == null)
            {
                // An interface without a media redundancy domain is left unlinked instead of
                // failing.
                return;
            }

            domain.CoreObject.AddLink(
                DomainData.DomainToDomainInstances,
                instance.CoreObject);
        }

        /// <summary>
        /// Link First MRP instance and If domain corresponding to media redundancy ring ports.
        /// </summary>
        /// <param name="headModule">The head module of IO device.</param>
        /// <param name="instance">First Mrp domain created for new interface.</param>
        internal void LinkSelectedRingPortsToDomain(IConfigBase headModule, IConfigBase instance)
        {
            if (headModule == null)
            {
                throw new ArgumentNullException("headModule");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // link all the selected ring ports to the first instance.
            IConfigObject interfaceSubModule = (IConfigObject)PnNavigationUtility.GetInterfaceSubmodule(headModule.ConfigObject);
            IEnumerable<IConfigBase> ports = interfaceSubModule.LinkAccess.GetLinkedObjects((int)DeviceItemBaseData.Ports).Cast<IConfigBase>();
            // Only ports flagged as selected ring ports are attached. A missing flag counts as
            // false.
            ports.Where(port => port.AttributeAccess.GetAnyAttribute<bool>("PnMrpIsSelectedRingPort", new AttributeAccessCode()))
                    .ToList()
                    .ForEach(port =>
                    {
                        port.CoreObject.AddLink(DeviceItemBaseData.PortToDomainInstances, instance.CoreObject);
                    });
        }

        /// <summary>
        /// Link two-n instance and If domain corresponding to media redundancy domain.
        /// </summary>
        /// <param name="objExchTo">Object exchanges to.</param>
        private void LinkTwoNInstanceToDomain(IConfigBase objExchTo)
        {
            if (objExchTo == null)
            {
                throw new ArgumentNullException("objExchTo");
            }

            IConfigBase domain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(objExchTo);
            IConfigBase domainManagement = domain?.LinkAccess.ParentObject;
            // The domain management object is the parent of the domain. Without either of them, no
            // two-N property is added.
            if (domainManagement == null)
            {
                return;
            }

            // Get AcfDomainManagement
            AcfDomainManagement domainManagementAcf = domainManagement.AcfManager.GetAcfByName("AcfDomainManagement") as AcfDomainManagement;
            if (domainManagementAcf == null)
            {
                return;
            }

            // Create the TwoN property
            MultipleMrpUtilities.AddMultipleInstanceSupportedInterface(objExchTo, domainManagementAcf);
        }

        /// <summary>
        /// include core object into probably-existing backup stuff and hand it over.
        /// </summary>
        /// <param name="backPackAttributes">Stuff dictionary to put new accessor into</param>
        protected override void GetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            if (backPackAttributes == null)
            {
                throw new ArgumentNullException("backPackAttributes");
            }

            base.GetBackPackStuffIfAny(ref backPackAttributes);

            // The base call takes the dictionary by ref and could replace it, so null is checked
            // again after it.
            if (backPackAttributes == null)
            {
                throw new ArgumentNullException("backPackAttributes");
            }

            IConfigBase objExchTo = this.ConfigObject;
            IConfigBase pnIODevice = NavigationUtilities.GetIODevice(objExchTo, null);

            // The Update time in the IO device needs to be restored as well
            if (pnIODevice != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // The access code is not checked, so a missing attribute is stored as the default
                // byte value.
                byte updateTimeMode = pnIODevice.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode", attributeAccessCode);
                // Key 1031 is the same key that SetBackPackStuffIfAny looks up. Both sides must
                // keep it identical for the update time mode to survive the exchange.
                backPackAttributes.Add(1031L, updateTimeMode.ToString());
            }
        }

        /// <summary>
        /// Retrieves the back-pack attribute stuffs and saves them into the current CoreObject.
        /// </summary>
        /// <param name="backPackAttributes">Backup stuff dictionary</param>
        protected override void SetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            if (backPackAttributes == null)
            {
                throw new ArgumentNullException("backPackAttributes");
            }

            base.SetBackPackStuffIfAny(ref backPackAttributes);

            // Re-checked because the base call may replace the ref dictionary.
            if (backPackAttributes == null)
            {
                throw new ArgumentNullException("backPackAttributes");
            }

            // Restoring the IO device's update time attribute.
            string updateTimeAttributeBackup;
            // Without a stored update time entry, the IO device keeps whatever mode it has after
            // the exchange.
            if (backPackAttributes.TryGetValue(1031L, out updateTimeAttributeBackup))
            {
                // Get IO device to set the attribute back
                IConfigObject objExchTo = this.ConfigObject;
                // On restore the first IO device is used, whereas the backup read goes through
                // GetIODevice. Both must resolve to the same device for the value to land
                // correctly.
                IConfigBase pnIODevice = NavigationUtilities.GetIODevices(objExchTo).FirstOrDefault()?.ConfigObject;
                if (pnIODevice == null)
                {
                    return;
                }

                // Now set the update time mode back.
                pnIODevice.AttributeAccess.SetAnyAttribute<byte>("PnUpdateTimeMode", Convert.ToByte(updateTimeAttributeBackup));
            }
        }

        /// <summary>
        /// Processes the main print step.
        /// </summary>
        /// <param name="step">The current step number.</param>
        /// <param name="data">The current action data.</param>
        protected override void PrintMain(int step, IActionData data)
        {
            // This ACF doesn't have any properties to print on device level.
        }

        protected override void ProcessPrintAnchor(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            IActionDataPrintItem printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            IPrintingSection rootPrintSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            IPrintActionData printData = printItem.ActionData as IPrintActionData;
            if ((printData == null) || (rootPrintSection == null))
            {
                return;
            }
            
            // Get printable properties
            IConfigBase currentObject = this.ConfigObject;

            PrintingUtilitiesWorkingContextProvider serviceProvider = new PrintingUtilitiesWorkingContextProvider(GeneralUtilities.GetWorkingContext(currentObject));
            PnIOIFDecentralPvc pvc = new PnIOIFDecentralPvc(serviceProvider, currentObject, s_DeviceDialogName, new List<string>());
            string assemblyNameSpace = pvc.GetControlPrefix();

            ConfigPropertyContainer printProps = new ConfigPropertyContainer();
            string rootSectionId = string.Empty;
            bool enableMultipleMrp = MultipleMrpUtilities.AreMultipleInstancesAvailable(this.ConfigObject);
            // Section names are matched by substring. Media redundancy is printed here only
            // without multiple MRP instances.
            if (rootPrintSection.Name.Contains("ParameterInterfaceOptionsMenu"))
            {
                pvc.CreatePropertyAdaptersDeviceInterfaceOptions(printProps);
                rootSectionId = string.Format("{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu");
                PrintingUtilities.AddPrintingDataToSection(rootPrintSection, printData, printProps, s_DeviceDialogName, rootSectionId, assemblyNameSpace, typeof(PNFunctions).Assembly);
            }
            else if (rootPrintSection.Name.Contains("ParameterMediaRedundancyMenu") && !enableMultipleMrp)
            {
                pvc.CreatePropertyAdaptersRedundancySettings(printProps);
                rootSectionId = string.Format("{0}@{1}", "sec_MediaRedundancyHeader", "ParameterMediaRedundancyMenu");
                PrintingUtilities.AddPrintingDataToSection(rootPrintSection, printData, printProps, s_DeviceDialogName, rootSectionId, assemblyNameSpace, typeof(PNFunctions).Assembly);
            }
            else if (rootPrintSection.Name.Contains("ParameterRealtimeSettingsMenu"))
            {
                pvc.CreatePropertyAdaptersIoCycle(printProps);
                this.AddIoCyclePropertyPage(printItem, rootPrintSection, printProps, pvc);
            }
            else if (rootPrintSection.Name.Contains(s_TreeNodeEthernetNode) ||
                rootPrintSection.Name.Contains(s_TreeNodeEthernetNodeOther))
            {
                if (enableMultipleMrp)
                {
                    this.AddMediaRedundancyMenuToPrint(printItem, rootPrintSection, printData, currentObject, serviceProvider, printProps);
                }
                else
                {
                    // With a single MRP instance, the Ethernet node at level 3 handles its own
                    // printing.
                    IConfigBase ethernetNode = NavigationUtilities.GetNode(methodData.ConfigObject, 3);
                    ethernetNode?.BaseActions.CallMethod(methodData);
                }
            }
        }

        /// <inheritdoc />
        public override void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            SysRedUtility.AddIoDeviceToInterfaceIfNecessary(configObject);
        }
        #endregion

        #region private methodes

        /// <summary>
        /// Initializes the attributes handled by the Service.
        /// </summary>
        private void InitAttributes()
        {
            IAttributeAccess accessor = this.AcfManager.AttributeAccess;
            accessor.AddAnyAttribute<int>("InputDataLength", this.GetInputDataLength, null);
            accessor.AddAnyAttribute<int>("OutputDataLength", this.GetOutputDataLength, null);
            accessor.AddAnyAttribute<int>("DeviceFunctionStatus", this.GetDeviceFunctionStatus, null);
            accessor.AddAnyAttribute<int>("UsedSlaveSlots", this.GetUsedSlaveSlots, null);
            accessor.AddAnyAttribute<long>("PnUpdateTime", this.GetHandlerUpdateTime, null);

            RedundantModelBuilderProvider redundantModelBuilderProvider = new RedundantModelBuilderProvider(new SystemRedundancyR1Helper(AcfManager.ConfigObject));
            redundantModelBuilderProvider.AddAttributeIfNecessary();
        }

        /// <summary>
        /// Initializes the actions supported by the Service.
        /// </summary>
        private void InitActions()
        {
            IBaseActions baseActions = this.AcfManager.ConfigObject.BaseActions;

            // Copy Callbacks
            baseActions.CopyInit += this.OnCopyInit;

            // Methods
            baseActions.RegisterMethod("CalculatePnArUuid", GenericMethodCalculatePnArUuid);
            baseActions.RegisterMethod("GetDockingPort", GenericMethodGetDockingPort);
            baseActions.RegisterMethod("GetDockingUnit", GenericMethodGetDockingUnit);
            baseActions.RegisterMethod("GetAlarmCRDataStruct", GenericMethodGetAlarmCRDataStruct);
            baseActions.RegisterMethod("SetAlarmCRDataStruct", GenericMethodSetAlarmCRDataStruct);
            baseActions.RegisterMethod("GetFSHelloBlock", GenericMethodGetFSHelloBlock);
            baseActions.RegisterMethod("SetFSHelloBlock", GenericMethodSetFSHelloBlock);
            baseActions.RegisterMethod("StartBrowser", GenericMethodStartBrowser);
            baseActions.RegisterMethod("GetIoDevParam", GenericMethodGetIoDevParam);
            baseActions.RegisterMethod("SetIoDevParam", GenericMethodSetIoDevParam);
            baseActions.RegisterMethod("GetPdSyncDataParameters", GenericMethodGetPdSyncDataStruct);
            baseActions.RegisterMethod("SetPdSyncDataParameters", GenericMethodSetPdSyncDataStruct);
            baseActions.RegisterMethod("GetDataRecordsConf", GenericMethodGetDataRecordsConf);
            baseActions.RegisterMethod("SetDataRecordsConf", GenericMethodSetDataRecordsConf);
            baseActions.RegisterMethod("GetIOCREntry", GenericMethodGetIOCREntry);
            baseActions.RegisterMethod("GetLocalSCFAdaptionEntry", GenericMethodGetLocalSCFAdaptionEntry);
            baseActions.RegisterMethod("GetIsoMParameterEntry", GenericMethodGetIsoMParameterEntry);
            baseActions.RegisterMethod("GetCommonSyncProtocolsAndFrameClasses", GenericMethodGetCommonSyncProtocolsAndFrameClasses);
            baseActions.RegisterMethod("GetUpdateTimeValidator", GenericMethodGetUpdateTimeValidator);
            baseActions.RegisterMethod("GenericMethodSharedIOAssignmentChanged", GenericMethodSharedIoAssignmentChanged);

            // Multicast. IO-Device needs to call the PNFunctionsAcf also, but priority must be different
            baseActions.RegisterMulticastMethod("CheckConsistency", 1000, MethodCheckConsistencyPrepare);
            // Preparation at priority 1000 runs before forwarding to the IO devices at 9000, so
            // the cache entry is set before the forwarded checks.
            baseActions.RegisterMulticastMethod("CheckConsistency", 9000, this.ForwardConsistencyCheck);
            baseActions.RegisterMulticastMethod("IOSystemConnectionChanged", 5000, MethodIOSystemConnectionChanged);

            baseActions.RegisterMulticastMethod("SubnetConnectionChanged", 100, MulticastMethodSubnetConnectionChanged);

            baseActions.RegisterMethod("HandleLaddrCapabilities", this.GenericMethodHandleLaddrCapabilities);

            baseActions.RegisterMethod("SetPdMasterTailorDataStruct", GenericMethodSetPdMasterTailorDataStruct);
            baseActions.RegisterMethod("PrepareConfiguration", GenericMethodPrepareConfiguration);

            // Events
            IConfigEvents events = this.AcfManager.ConfigObject.Events;
            events.LinkCreated += this.OnDeviceItemAssigned;
            events.RegisterAttributeChanged("PnIoExternalSendClockFactor", this.OnExternalSCFChanged);

            // Openness
            this.OpennessPropertiesProvider.Register(baseActions);
        }

        private void GenericMethodPrepareConfiguration(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }
            AssignmentPreparator.Prepare(methodData);
        }

        /// <summary>
        /// Handles the "SetPdMasterTailorDataStruct" method call.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        protected void GenericMethodSetPdMasterTailorDataStruct(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // A missing or non-byte-array argument gives null here, and the indexing below then
            // throws.
            byte[] masterTailorDataBlock = methodData.Arguments["PdMasterTailorDataStructBlock"] as byte[];

            SetOptionalDeviceAttribute(masterTailorDataBlock);
            MachineTailorUtility.SetProgrammablePeerAttribute(
                masterTailorDataBlock,
                this.ConfigObject);
        }

        private void SetOptionalDeviceAttribute(byte[] pdMasterTailorDataBlock)
        {
            // Bit 0 of byte 7 of the master tailor block is the optional flag. The block must be
            // at least 8 bytes long or this throws.
            this.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIoInterfaceIsOptional", Convert.ToBoolean(pdMasterTailorDataBlock[7] & 1));        
        }

        /// <summary>
        /// Closing the actions used by the Service.
        /// </summary>
        private void CloseActions()
        {
            IBaseActions baseActions = this.AcfManager.ConfigObject.BaseActions;

            // Copy Callbacks
            baseActions.CopyInit -= this.OnCopyInit;

            // Methods
            baseActions.UnregisterMethod("GetDockingPort");
            baseActions.UnregisterMethod("GetDockingUnit");
            baseActions.UnregisterMethod("GetFSHelloBlock");
            baseActions.UnregisterMethod("SetFSHelloBlock");
            baseActions.UnregisterMethod("StartBrowser");
            baseActions.UnregisterMethod("GetPdSyncDataParameters");
            baseActions.UnregisterMethod("SetPdSyncDataParameters");
            baseActions.UnregisterMethod("GetIoDevParam");
            baseActions.UnregisterMethod("SetIoDevParam");
            baseActions.UnregisterMethod("GetIOCREntry");
            baseActions.UnregisterMethod("GetLocalSCFAdaptionEntry");
            baseActions.UnregisterMethod("GetIsoMParameterEntry");
            baseActions.UnregisterMethod("GetCommonSyncProtocolsAndFrameClasses");
            baseActions.UnregisterMethod("GetDataRecordsConf");
            baseActions.UnregisterMethod("SetDataRecordsConf");
            baseActions.UnregisterMethod("GetUpdateTimeValidator");
            baseActions.UnregisterMethod("CalculatePnArUuid");
            baseActions.UnregisterMethod("GenericMethodSharedIOAssignmentChanged");

            // Multicast
            baseActions.UnregisterMulticastMethod("CheckConsistency", 9000, this.ForwardConsistencyCheck);
            baseActions.UnregisterMulticastMethod("CheckConsistency", 1000, MethodCheckConsistencyPrepare);
            baseActions.UnregisterMulticastMethod("IOSystemConnectionChanged", 5000, MethodIOSystemConnectionChanged);
            baseActions.UnregisterMethod("SetPdMasterTailorDataStruct");
            baseActions.UnregisterMulticastMethod("SubnetConnectionChanged", 100, MulticastMethodSubnetConnectionChanged);
            baseActions.UnregisterMethod("PrepareConfiguration");

            // Events
            IConfigEvents events = this.AcfManager.ConfigObject.Events;
            events.LinkCreated -= this.OnDeviceItemAssigned;
            events.UnregisterAttributeChanged("PnIoExternalSendClockFactor", this.OnExternalSCFChanged);

            // Openness
            this.OpennessPropertiesProvider.Unregister(baseActions);
        }

        private void GenericMethodGetDataRecordsConf(IMethodData methodData)
        {
            IConfigBase currentConfigObject = this.AcfManager.ConfigObject;
            IConfigBase module = methodData.Arguments["Module"] as IConfigBase;
            IConfigBase ioControlerInterface = methodData.Arguments["IOControllerInterface"] as IConfigBase;
            IPnDeviceSdbStrategy strategy = currentConfigObject.AcfManager.GetSingleAcfByInterface(typeof (IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;

            byte[] result = null;
            DeviceItemType type = DeviceItemType.Get(module);
            // Interface submodules and ports which are no masters get their data records generated directly
            if ((type.InterfaceSubmodule || type.Port) 
                && !type.Master && !type.MasterSystemCarrier)
            {
                result = Utility.GetDataRecordsConf(module, methodData.ConfigObject, ioControlerInterface, strategy);
                methodData.ReturnValue = result;
                return;
            }

            if (strategy != null)
            {
                result = strategy.GetDataRecords(module);
            }

            // Fallback in case everything is empty
            // This happens for example when the ET200S uploaded from a PNDevice was not uploaded or at least not completely.
            // We need to generate the DS0 in this case.
            if (result == null)
            {
                result = Utility.GetDataRecordsConf(module, methodData.ConfigObject, ioControlerInterface, strategy);
            }

            methodData.ReturnValue = result;
        }

        private void GenericMethodSetDataRecordsConf(IMethodData methodData)
        {
            IConfigObject module = methodData.Arguments["Module"] as IConfigObject;
            object dataRecordsObj = methodData.Arguments["DataRecords"];
            Utility.SetDataRecordsConf(dataRecordsObj, methodData.ConfigObject, module);
        }

        private void GenericMethodGetAlarmCRDataStruct(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            IPnDeviceSdbStrategy strategy = this.AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;
            if (strategy == null)
            {
                return;
            }

            methodData.Arguments["AlarmCRDataStruct"] = Utility.GetAlarmCRData(strategy);
        }

        private void GenericMethodSetAlarmCRDataStruct(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // This method is no longer used not the PNFunctions will not save the information upon save. 
            // This stops overwriting the DS0 value after S7T.
            methodData.ReturnValue = false;
        }

        private void GenericMethodGetDockingPort(IMethodData methodData)
        {
            ToolChangerUtility.GenericMethodGetDockingPort(methodData);
        }

        private void GenericMethodGetDockingUnit(IMethodData methodData)
        {
            ToolChangerUtility.GenericMethodGetDockingUnit(methodData);
        }

        private void GenericMethodCalculatePnArUuid(IMethodData methodData)
        {
            // A null ConfigObject throws here. When the configuration is not plus-CIR, false tells
            // the caller no UUID was computed.
            if (!(SdbUtility.IsPlusCirConfig(methodData.ConfigObject.ConfigObject ??
                                             throw new ArgumentNullException(nameof(methodData), "ConfigObject cannot be null."))))
            {
                methodData.ReturnValue = false;
                return;
            }

            PlusCirPnAruuidGenerator plusCirUuidGenerator = new PlusCirPnAruuidGenerator(methodData);
            methodData.Arguments["ArUuid"] = plusCirUuidGenerator.CalculatePnArUuid();
            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Retrieves the Hello Parameter for FSHello via Slave
        /// </summary>
        /// <param name="data">The method data.</param>
        private void GenericMethodGetFSHelloBlock(IMethodData data)
        {
            IConfigBase objExchTo = this.AcfManager.ConfigObject;

            AttributeAccessCode accessCode = new AttributeAccessCode();

            // Success is reported up front with an empty block. When DCP hello is unsupported or
            // fast startup priority is off, callers get an empty array rather than null or a
            // failure.
            data.ReturnValue = true;
            data.Arguments["FSHelloBlock"] = new byte[0];

            if (objExchTo.AttributeAccess.GetAnyAttribute<bool>("PnIoDCPHelloSupported", accessCode))
            {
                // The same access code is reused for the second read, so it must be reset.
                // Otherwise a failure from the first read would stay visible.
                accessCode.Reset();
                if (objExchTo.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", accessCode))
                {
                    FSHelloBlockStruct fsHelloBlock = new FSHelloBlockStruct();
                    // The interval and retry always come from the class constants. Only the mode
                    // and delay depend on the topology.
                    fsHelloBlock.FSHelloInterval = (uint)AcfPnIOIFDecentral.m_DefaultFSHelloInterval;
                    fsHelloBlock.FSHelloRetry = (uint)AcfPnIOIFDecentral.m_DefaultFSHelloRetry;
                    List<ICoreObject> dockStations = ToolChangerUtility.GetDockingStationOfInterfaceCore(objExchTo);

                    // check if there is a docking station
                    if (dockStations.Count > 0)
                    {
                        int currPowerOnToCommReady = objExchTo.AttributeAccess.GetAnyAttribute<int>("PnIoPowerOnToCommReady", accessCode);
                        IConfigBase objectInterface = objExchTo.HwcnBasicsFacade.GetConfigObject(dockStations[0]);

                        // get max of all power on time
                        uint helloDelayValue = (uint)this.GetHelloDelay(this.GetMaxDelay(Utility.GetInterfacesOnShortestPath(objExchTo, objectInterface)), currPowerOnToCommReady);

                        fsHelloBlock.FSHelloDelay = helloDelayValue;

                        // Any non-zero delay switches the mode to "request on link up after hello
                        // delay". Without a delay, plain "on link up" is used so the device
                        // doesn't wait for nothing.
                        if (helloDelayValue > 0)
                        {
                            fsHelloBlock.FSHelloMode = (uint)AcfPnIOIFDecentral.m_DCPHelloReqOnLinkUpAfterHelloDelay;
                        }
                        else
                        {
                            fsHelloBlock.FSHelloMode = (uint)AcfPnIOIFDecentral.m_DCPHelloReqOnLinkUp;
                        }
                    }
                    else
                    {
                        fsHelloBlock.FSHelloMode = (uint)AcfPnIOIFDecentral.m_DCPHelloReqOnLinkUp;
                        fsHelloBlock.FSHelloDelay = 0;
                    }

                    data.Arguments["FSHelloBlock"] = fsHelloBlock.ToByteArray;
                }
            }
        }

        /// <summary>
        /// Restores the fast startup priority from an uploaded FSHello block.
        /// </summary>
        /// <param name="methodData">The MethodData</param>
        private void GenericMethodSetFSHelloBlock(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            methodData.ReturnValue = false;

            byte[] fsHelloBlockByteData = methodData.Arguments["FSHelloBlock"] as byte[];
           
            if (fsHelloBlockByteData != null)
            {
                ParameterDatasetStruct fsHelloBlock = new ParameterDatasetStruct(fsHelloBlockByteData, true);
                // Only a dataset with exactly one parameter sub-block is accepted. Anything else
                // leaves ReturnValue false and the priority unchanged.
                if (fsHelloBlock.ParamSubBlockCount == 1)
                {
                    byte[] helloParam = fsHelloBlock.GetParaBlock(0);
                    if (helloParam != null)
                    {
                        BlobCreator creator = new BlobCreator(helloParam) { BigEndian = true };
                        // Skips the fixed-size header in front of the substructure. The creator is
                        // not read further, so only the presence of a single block matters here.
                        creator.Index += 8; // advance index to substructure, always fixed value      

                        IConfigBase objExchTo = methodData.ConfigObject;

                        AttributeAccessCode accessCode = new AttributeAccessCode();

                        // The priority is restored only when the interface supports DCP hello.
                        // Uploading a hello block to a non-capable interface reports false.
                        if (objExchTo.AttributeAccess.GetAnyAttribute<bool>("PnIoDCPHelloSupported", accessCode))
                        {
                            objExchTo.AttributeAccess.SetAnyAttribute<bool>("PnIoDeviceFSUPriority", true);
                            methodData.ReturnValue = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the WLAN editor for the IP address of the device.
        /// </summary>
        /// <param name="methodData">Method arguments/return value struct associated with the start browser menu item.</param>
        private void GenericMethodStartBrowser(IMethodData methodData)
        {
            if (this.m_ViewWorkingContext != null)
            {
                ICommandProcessor commandProcessor = (ICommandProcessor)this.m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
                ICommandTarget target = (ICommandTarget)this.m_ViewWorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.PNFunctions.IODevice.WlanCommandTarget");
                ICommand cmd = commandProcessor.CreateCommand("Hwcn.PnFunctions.WlanEditor.Show");
                cmd.CommandTarget = target;
                IConfigBase pnNode = PnNavigationUtility.GetPNNode(methodData.ConfigObject);
                AttributeAccessCode attrAccessCode = new AttributeAccessCode();
                long ip = pnNode.AttributeAccess.GetAnyAttribute<long>("NodeIPAddress", attrAccessCode, 0);
                if (!attrAccessCode.IsOkay)
                {
                    return;
                }

                Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.IPAddress ipAddress = new Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.IPAddress(ip);

                cmd.Arguments.Add("IP", ipAddress.AsString);
                commandProcessor.Execute(cmd);
            }
        }

        private void GenericMethodGetIoDevParam(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            IConfigBase ioControlerConnector = methodData.Arguments["IOControllerInterface"] as IConfigBase;
            if (ioControlerConnector == null)
            {
                return;
            }

            // arg can be null for other objects than interface
            IConfigBase redundantInterface = GetRedundantInterfaceIfExists(ioControlerConnector);

            IPnDeviceSdbStrategy strategy = this.AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;
            if (strategy == null)
            {
                return;
            }

            methodData.ReturnValue = Utility.GetIoDevParamData(strategy, this.ConfigObject, redundantInterface ?? ioControlerConnector, false, methodData.Arguments["StationNumber"] as int?).ToByteArray;
            // Caches are released after each request so that the next call sees current data.
            strategy.ReleaseCaches();
        }

        protected virtual void GenericMethodSetIoDevParam(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            var dataRecords = methodData.Arguments["DataRecords"] as Dictionary<uint, byte[]>;
            var ioDeviceConnector = methodData.Arguments["Connector"] as ICoreObject;

            var uploadStrategy = new IODeviceIODevParamDataUploadStrategy(ConfigObject.CoreObject, ioDeviceConnector);
            uploadStrategy.UploadIODevParamConfig(dataRecords);
        }

        private void GenericMethodGetPdSyncDataStruct(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // Supported for Decentral Interfaces which support Features
            if (!SdbUtility.IsRTSync(this.AcfManager.ConfigObject, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType.Device))
            {
                return;
            }

            IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(methodData.ConfigObject);
            if (syncDomain != null)
            {
                CompileUtility.FillPdSyncDataStruct(methodData, methodData.ConfigObject, syncDomain, PnInterfaceType.Decentral);
            }
            else
            {
                // An interface without a sync domain reports false.
                methodData.ReturnValue = false;
            }
        }

        private void GenericMethodSetPdSyncDataStruct(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // This stays false unless restoring the sync domain attributes succeeds.
            methodData.ReturnValue = false;

            IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(methodData.ConfigObject);

            if (UploadUtility.RestoreSyncDomainAttributesFromPdSyncDataStruct(methodData, this.AcfManager.ConfigObject, syncDomain, PnInterfaceType.Decentral))
            {
                methodData.ReturnValue = true;
                return;
            }
        }

        private void GenericMethodGetIOCREntry(IMethodData methodData)
        {
            Utility.GetIOCREntry(methodData);
        }

        private void GenericMethodGetLocalSCFAdaptionEntry(IMethodData methodData)
        {
            // The method succeeds by default and fails only when frame data is missing. The cast
            // throws if the argument has another type.
            methodData.ReturnValue = true;

            IPnFrameData pnFrameData = (IPnFrameData)methodData.Arguments["PnFrameData"];

            if (pnFrameData == null)
            {
                methodData.ReturnValue = false;
                return;
            }

            methodData.Arguments["LocalSCFAdaptionEntry"] = Utility.GetLocalScfAdaptionEntry(methodData.ConfigObject, pnFrameData);
        }
        private void GenericMethodGetIsoMParameterEntry(IMethodData methodData)
        {
            IConfigBase objExchTo = methodData.ConfigObject;

            methodData.ReturnValue = true;
            IsoMParameterStruct isoMParamStruct = new IsoMParameterStruct();
            // The parameter block length is fixed at 28 and the controller application cycle
            // factor at 1.
            isoMParamStruct.ParaBlockLength = 28;
            AttributeAccessCode accessCode = new AttributeAccessCode();

            isoMParamStruct.SlotNumber = Convert.ToInt16(methodData.Arguments["SlotNumber"]);
            isoMParamStruct.SubslotNumber = Convert.ToInt16(methodData.Arguments["SubSlotNumber"]);

            isoMParamStruct.ControllerApplicationCycleFactor = 1;

            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(objExchTo);
            // Without a controller, TimeDataCycle is 0. The long send clock factor is truncated to
            // 16 bits.
            isoMParamStruct.TimeDataCycle = controller != null ? (UInt16)controller.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", accessCode.GetNew()) : 0;

            // A failed read of the clock sync times is not checked and gives the attribute
            // default.
            isoMParamStruct.TimeIOInput = (UInt32)objExchTo.AttributeAccess.GetAnyAttribute<long>("ClockSyncTi", accessCode);
            isoMParamStruct.TimeIOOutput = (UInt32)objExchTo.AttributeAccess.GetAnyAttribute<long>("ClockSyncTo", accessCode);
            isoMParamStruct.TimeIOInputValid = (UInt32)objExchTo.AttributeAccess.GetAnyAttribute<long>("ClockSyncTiValid", accessCode);
            isoMParamStruct.TimeIOOutputValid = (UInt32)objExchTo.AttributeAccess.GetAnyAttribute<long>("ClockSyncToValid", accessCode);

            byte[] result = isoMParamStruct.ToByteArray;
            methodData.Arguments["IsoMParameterEntry"] = result;
        }

        private void GenericMethodGetCommonSyncProtocolsAndFrameClasses(IMethodData methodData)
        {
            IConfigBase objExchTo = methodData.ConfigObject;
            methodData.ReturnValue = true;

            methodData.Arguments["CommonFrameClasses"] = GetCommonFrameClasses(objExchTo);
            methodData.Arguments["CommonSyncProtocols"] = GetCommonSyncProtocols(objExchTo);
        }

        private void GenericMethodGetUpdateTimeValidator(IMethodData methodData)
        {
            PropertyAdapters.UpdateTime.IUpdateTimeValidatorBL supplierBL = new PropertyAdapters.UpdateTime.UpdateTimeValidatorBL(new PropertyAdapters.UpdateTime.Navigator(), new PropertyAdapters.UpdateTime.AttributeHelper());
            IPropertyValidateValue validator = new PropertyAdapters.UpdateTime.UpdateTimeValidator(methodData.ConfigObject, supplierBL, new PropertyAdapters.UpdateTime.ErrorDescriptionProvider(), true);
            methodData.Arguments["Validator"] = validator;
            methodData.ReturnValue = true;
        }

        private void GenericMethodHandleLaddrCapabilities(IMethodData methodData)
        {
            if (methodData == null || !(methodData.Arguments["RedundancyLevel"] is RedundancyLevel))
            {
                return;
            }

            RedundancyLevel redundancyLevel = (RedundancyLevel)methodData.Arguments["RedundancyLevel"];

            IDecentralStation iDecentralStation =
                new DecentralStationBuilder(ConfigObject.CoreObject)
                    .Build();

            if (iDecentralStation == null)
            {
                return;
            }

            ILaddressCapabilityHandler laddressCapabilityHandler =
                new LaddressCapabilityHandler(iDecentralStation, redundancyLevel);
            laddressCapabilityHandler.AdaptLaddrCapabilities();
        }

        /// <summary>
        /// Method is used whenever a shared io assignment is changed. If this happens the acf needs to add / remove the additional required
        /// objects for the respective configuration (shared io over s7 vs mod).
        /// </summary>
        private void GenericMethodSharedIoAssignmentChanged(IMethodData methodData)
        {
            var eomFacade = methodData.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            var systemState = eomFacade.EngineeringSystemState;
            // The facade is unloaded right after its state is read, so only the captured flags are
            // used afterwards.
            methodData.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Unload(eomFacade as IDlc);
            // No shared IO objects are added or removed during object init or project load.
            // Otherwise loading or upload would trigger the reassignment.
            if ((systemState & (EngineeringSystemStates.InitObject | EngineeringSystemStates.LoadProject | EngineeringSystemStates.InitAndLoadProject)) != 0)
            {
                // exit if we are during initialization
                // otherwise this would be callable in uploading scenarios
                return;
            }

            IConfigObject head = NavigationUtilities.GetHeadmodule(methodData.ConfigObject);
            if (head == null)
            {
                return;
            }

            // get sharedio multicast method
            IMethodData sharedIoMAtchMethodData = head.ConfigObject.HwcnBasicsFacade.CreateMethodData();

            // check if assigned
            uint sharedIo = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", new AttributeAccessCode());
            // Disabled only notifies the head module when an in-project AR assignment exists. Any
            // other value is treated as an assignment outside the project.
            if (sharedIo == (uint)SharedIoAssignment.Disabled)
            {
                if (NavigationUtilities.GetIODeviceConnectorViaAssignedArRelation(methodData.ConfigObject.CoreObject) != null)
                {
                    // inside of project assignment
                    sharedIoMAtchMethodData.Name = "InterfaceSharedAccessChangedInsideOfProject";
                    head.BaseActions.CallMethod(sharedIoMAtchMethodData);
                }
                // was not assigned before, so skip this call if not assigned
            }
            else
            {
                // outside of project assignment
                string interfaceName = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
                sharedIoMAtchMethodData.Name = "InterfaceAccessChangedToOutsideOfProject";
                sharedIoMAtchMethodData.Arguments.Add("InterfaceName", interfaceName);
                head.BaseActions.CallMethod(sharedIoMAtchMethodData);
            }
        }

        /// <summary>
        /// Calculates the maximum power on to communication ready time of the given interface submodules.
        /// </summary>
        /// <param name="interfaceSubmodules">The interface submodules.</param>
        /// <returns>The maximum delay.</returns>
        private int GetMaxDelay(List<IConfigBase> interfaceSubmodules)
        {
            int maxDelay = 0;
            if (interfaceSubmodules != null)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                foreach (IConfigBase interfaceSubmodule in interfaceSubmodules)
                {
                    accessCode.Reset();
                    int powerOnToCommReady = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoPowerOnToCommReady", accessCode, 0);
                    if (powerOnToCommReady > maxDelay)
                    {
                        maxDelay = powerOnToCommReady;
                    }
                }
            }

            return maxDelay;
        }

        /// <summary>
        /// Maps the difference of the power on times to a hello delay step.
        /// </summary>
        /// <param name="maxPowerOnToCommReady">The maximum power on time on the path.</param>
        /// <param name="currPowerOnToCommReady">The power on time of the current interface.</param>
        /// <returns>The hello delay.</returns>
        private int GetHelloDelay(int maxPowerOnToCommReady, int currPowerOnToCommReady)
        {
            // The difference is bucketed down to a fixed step: 0, 50, 100, 500 or 1000. For
            // example, max 600 and current 150 give 450, which is under 500, so the delay is 100.
            // A negative difference, where this interface is the slowest, falls into the first
            // bucket and yields 0.
            long difference = maxPowerOnToCommReady - currPowerOnToCommReady;
            int helloDelay = 0;
            if (difference < 50)
            {
                helloDelay = 0;
            }
            else if (difference < 100)
            {
                helloDelay = 50;
            }
            else if (difference < 500)
            {
                helloDelay = 100;
            }
            else if (difference < 1000)
            {
                helloDelay = 500;
            }
            else
            {
                helloDelay = 1000;
            }

            return helloDelay;
        }

        /// <summary>
        /// Switches off the clock synchronous mode of all isochronous modules after an exchange.
        /// </summary>
        /// <param name="stepNo">The step number.</param>
        /// <param name="data">The action data.</param>
        private void IsochronSettingsPostExchange(int stepNo, IActionData data)
        {
            IExchangeActionData exchangeData = (IExchangeActionData)data;
            IActionDataExchangeItem exchangeItem = exchangeData.GetFirstItem(data.CurrentObject, ActionObjectRoles.ExchangeFrom) as IActionDataExchangeItem;
            if (exchangeItem == null)
            {
                return;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            IEnumerable<IConfigBase> isochronModules = GeneralUtilities.GetDefaultRuntimeElementsWithBLExtension(
                    exchangeItem.Target.CoreObject,
                    new IsochronModules(exchangeItem.Target.CoreObject))
                .Select(element => exchangeItem.Target.HwcnBasicsFacade.GetConfigObject(element));
            foreach (IConfigObject module in isochronModules)
            {
                if (module.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", accessCode.GetNew(), false))
                {
                    module.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", false);
                }
            }
        }

        /// <summary>
        /// Checks if the device is already assigned to a different interface.
        /// </summary>
        /// <param name="data">The check consistency method data.</param>
        private void CheckMultiAssignmentConsistency(ICheckConsistencyMethodData data)
        {
            IConfigBase interfaceSubmodule = data.ConfigObject;
            ICoreObject coreObject = interfaceSubmodule.CoreObject;
            MultiAssignmentChecker.MultiAssignmentChecker checker = new MultiAssignmentChecker.MultiAssignmentChecker(coreObject);
            RedundantConfigurationDto configuration = new RedundantConfigurationDto(coreObject, interfaceSubmodule.HwcnBasicsFacade.HwcnMetaService);
            IMultiAssignmentCheckResultDto result = checker.IsValid(configuration);
            MessageCellParameters messageCellParameters = GetMessageCellParameters(configuration, result);
            Log(data, result, messageCellParameters);
        }

        /// <summary>
        /// Checks if the MRP domain is correctly synchronized on a redundant device.
        /// </summary>
        /// <param name="data">The check consistency method data.</param>
        private void CheckMRPDomainSync(ICheckConsistencyMethodData data)
        {
            MRPDomainConsistencyChecks checks = new MRPDomainConsistencyChecks();
            if (!checks.CheckMRPDomainOnRedundantDevice(data))
            {
                string treePath = string.Format("{0}.{1}", "AdvancedOptions", "sec_MediaRedundancyHeader");
                ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(data.ConfigObject, "LogicalNet", treePath, string.Empty, null);
                data.Log(data.ConfigObject, "PnFunctionsSystemRedundancyFeedback", "CC_ERROR_MRPDOMAIN_NOT_SYNCHRONIZED", new MessageCellParameters(navigator, null), string.Empty);
                data.SetReturnCode(data.ConfigObject, ActionReturnCode.Error);
            }

            data.SetReturnCode(data.ConfigObject, ActionReturnCode.Ok);
        }

        /// <summary>
        /// Builds the message parameters for the multi assignment check.
        /// </summary>
        /// <param name="configuration">The checked configuration.</param>
        /// <param name="result">The check result.</param>
        /// <returns>The message parameters.</returns>
        private MessageCellParameters GetMessageCellParameters(IRedundantConfigurationDtoExtended configuration, IMultiAssignmentCheckResultDto result)
        {
            ILocationNavigator defaultNavigator = GeneralUtilities.GetLocationNavigator(configuration.ConsistencyTarget, "LogicalNet", string.Empty, string.Empty, null);
            IMultiAssignmentCheckResultDtoExtended extendedResult = result as IMultiAssignmentCheckResultDtoExtended;
            if (extendedResult != null)
            {
                ILocationNavigator navigator = extendedResult.LocationNavigator ?? defaultNavigator;
                object[] parameters = extendedResult.MessageParameters?.ToArray();
                return new MessageCellParameters(navigator, parameters);
            }

            List<object> messageParameters = new List<object>() { AttributeUtilities.GetName(configuration.ConsistencyTarget) };
            return new MessageCellParameters(defaultNavigator, messageParameters.ToArray());
        }

        /// <summary>
        /// Logs the result of the multi assignment check.
        /// </summary>
        /// <param name="data">The check consistency method data.</param>
        /// <param name="result">The check result.</param>
        /// <param name="messageCellParameters">The message parameters.</param>
        private void Log(ICheckConsistencyMethodData data, IMultiAssignmentCheckResultDto result, MessageCellParameters messageCellParameters)
        {
            if (!result.IsValid)
            {
                data.Log(data.ConfigObject, result.ServiceId, result.MessageId, messageCellParameters, string.Empty);
                data.SetReturnCode(data.ConfigObject, ActionReturnCode.Error);
            }

            data.SetReturnCode(data.ConfigObject, ActionReturnCode.Ok);
        }

        /// <summary>
        /// Gets the interface of the redundant partner with the same position number.
        /// </summary>
        /// <param name="ioControllerInterface">The IO controller interface.</param>
        /// <returns>The redundant interface or null.</returns>
        private IConfigBase GetRedundantInterfaceIfExists(IConfigBase ioControllerInterface)
        {
            IConfigBase redundantPartner = ioControllerInterface != null
                ? ioControllerInterface.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).LinkAccess.GetLinkedObject((int)DeviceItemBaseData.LeadingRedundantPartner)
                : null;
            if (redundantPartner == null)
            {
                return null;
            }

            // An R1 device has no partner interface to substitute, so null keeps the original
            // controller interface.
            if (RedundancyLevelHelper.GetRedundancyLevel(ConfigObject.CoreObject, ConfigObject.HwcnBasicsFacade) == RedundancyLevel.R1)
            {
                return null;
            }

            // The partner's interface is matched by PositionNumber. When none matches, null is
            // returned.
            int positionNumber = ioControllerInterface.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            foreach (IConfigBase interfaceSubmodule in NavigationUtilities.GetInterfaceSubmodules(redundantPartner))
            {
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0) == positionNumber)
                {
                    return interfaceSubmodule;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the PVC page extensions of the interface.
        /// </summary>
        /// <returns>The PVC page extensions.</returns>
        private IEnumerable<IPvcPageExtension> GetPvcExtensions()
        {
            IMethodData methodData = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPnIOIFPvcExtension";
            ConfigObject.BaseActions.CallMethod(methodData);
            return methodData.Arguments["PvcPageExtensionList"] as IEnumerable<IPvcPageExtension>;
        }

        /// <summary>
        /// Adds the ACFs of the controller interface to the assigned IO device after loading.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event Arguments.</param>
        private void AddTsnAcfsToIoDeviceAssignedToTsnIOC(object sender, AcfsLoadedEventArgs eventArgs)
        {
            IConfigObject deviceInterface = NavigationUtilities.GetInterfaceFromSubDeviceItem(eventArgs.AcfManager.ConfigObject);
            IConfigObject controllerInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterface);
            if (controllerInterface == null || deviceInterface == null)
            {
                return;
            }

            IMethodData methodData = controllerInterface.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "AddAcfsToInterfaceOnIOAssignmentOrLoad";
            methodData.Arguments["IoDeviceInterfaceSubmodule"] = deviceInterface;
            controllerInterface.BaseActions.CallMethod(methodData);
        }
        #endregion private methodes

        #region NotificationHandler

        private void MethodIOSystemConnectionChanged(IMethodData methodData)
        {
            IConfigBase currentObject = methodData.ConfigObject;
            IOSystemConnectionChanged.States state = (IOSystemConnectionChanged.States)methodData.Arguments["State"];
            // The action cache is switched on for the handlers and then restored to its previous
            // state. An exception in a handler skips the restore.
            bool cacheBefore = GeneralUtilities.ActivateActionCache(methodData.ConfigObject.HwcnBasicsFacade.WorkingContext);

            IConfigBase objExchTo = methodData.Arguments["IoConnectorOfInterface"] as IConfigBase;
            IConfigBase objExchFrom = methodData.Arguments["controllerInterfaceSubmodule"] as IConfigBase;
            
            // Connect to an IO-System?
            if (state == IOSystemConnectionChanged.States.Connected)
            {
                this.OnConnectedToIOSystem(currentObject, objExchFrom, objExchTo);
            }
            else
            {
                // Disconnect from an IO-System
                this.OnDisconnectedFromIOSystem(currentObject, objExchTo);
            }

            GeneralUtilities.DeactivateActionCache(
                methodData.ConfigObject.HwcnBasicsFacade.WorkingContext,
                cacheBefore);
        }

        private void MulticastMethodSubnetConnectionChanged(IMethodData methodData)
        {
            if ((SubnetConnectionChanged.States)methodData.Arguments["State"] == SubnetConnectionChanged.States.Disconnected)
            {
                NavigationUtilities.GetIODevices(methodData.ConfigObject);
            }
        }

        /// <summary>
        /// Called when the interface was connected to an IO system.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="controllerInterface">The controller interface.</param>
        /// <param name="ioDevice">The IO device connector.</param>
        protected virtual void OnConnectedToIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase controllerInterface, IConfigBase ioDevice)
        {
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            if (controllerInterface == null)
            {
                throw new ArgumentNullException("controllerInterface");
            }

            if (ioDevice != null)
            {
                Utility.RemoveNotAssignedLink(ioDevice);
            }

            // reset the number of external IO controllers if the controller does not support shared device
            if (deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAR", new AttributeAccessCode(), 0u) > 0
                && !controllerInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoSharedDeviceAssignmentSupp", new AttributeAccessCode(), false))
            {
                deviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>("PnIoNumberOfAR", 0u);
            }

            if (controllerInterface.AttributeAccess.GetAnyAttribute<bool>("PnNRTFeedInLoadLimitationSupported", new AttributeAccessCode(), false))
            {
                controllerInterface.AttributeAccess.SetAnyAttribute<bool>("PnNRTFeedInLoadLimitationActivated", true);
            }

            // CIR attributes are only added when the controller needs them and an IO device
            // connector was passed.
            if (new CirAttributeCheckerFactory().Create(CheckerType.Decentral).AreAttributesNeeded(controllerInterface.CoreObject) && ioDevice != null)
            {
                foreach (ICoreObject cirObject in new CirObjectCollectorFactory().Create(CollectorType.Decentral).GetObjects(ioDevice.CoreObject))
                {
                    CirAttributeProvider.AddAttributes(cirObject);
                }
            }
        }

        /// <summary>
        /// Called when the interface was disconnected from an IO system.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="ioDevice">The IO device connector.</param>
        protected virtual void OnDisconnectedFromIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase ioDevice)
        {
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("deviceInterfaceSubmodule");
            }

            if (ioDevice != null)
            {
                Utility.CreateNotAssignedLink(ioDevice);
                IIoSystemLinkLogging linkLogging = IoSystemLinkEventSource.Log;
                string ioDeviceId = ioDevice.CoreObject.Id.ToString();
                IConfigBase headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(ioDevice.CoreObject.GetParent().GetConfigObject());
                string headDeviceId = headDevice?.CoreObject.Id.ToString();
                linkLogging.CreateNotAssignedLink(ioDeviceId, headDeviceId, IoSystemLinkEventSource.Log.GetProjectId(ioDevice.CoreObject));
            }

            // Addresses of the owner are updated after the not-assigned link exists, so the update
            // sees the disconnected state.
            AddressUtility.UpdateAddresses(NavigationUtilities.GetOwnerOfInterface(deviceInterfaceSubmodule).CoreObject, RewireTagsMode.Update);

            OptionalDeviceGUIDecentral optionalDeviceGUI = new OptionalDeviceGUIDecentral(ConfigObject);
            optionalDeviceGUI.OptionalDeviceEnabled = false;

            // During upload the fast startup priority is kept, because it comes from the uploaded
            // data.
            if (deviceInterfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.Upload))
            {
                return;
            }

            deviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnIoDeviceFSUPriority", false);
        }

        #endregion NotificationHandler

        #region Attribute call-back routines

        /// <summary>
        /// Callback to find the number of bytes transferred by all my children IO- and technology-modules
        /// </summary>
        /// <param name="configAttributes">Interface to attribute storage</param>
        /// <param name="properties">Attribute class wrapper</param>
        /// <param name="accessCode">Error code return value (from Enum AttributeAccessCode)</param>
        /// <param name="defaultValue">Optional value to return (instead of NULL)</param>
        /// <returns>Number of bytes transferred IN</returns>
        private int GetInputDataLength(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, int defaultValue)
        {
            // Step 1: Get my assigned modules in module order
            IList<IConfigBase> moduleList = PnNavigationUtility.GetModulesSorted(this.AcfManager.ConfigObject, null);

            // Sum up the respective input-lengths
            int sizeIn = 0;

            foreach (IConfigBase module in moduleList)
            {
                // Find the IO-length of this module
                // It must always exist because userstructure items are handled after this point by the adapter
                if (module != null)
                {
                    IPropertyContainer addrIn = null;
                    IPropertyContainer addrOut = null;
                    bool isModuleGsd;

                    AddressUtility.GetAddressObjectsOfModule(module.CoreObject, out addrIn, out addrOut, out isModuleGsd);

                    // PROFIBUS module
                    if (addrIn != null)
                    {
                        // Address lengths are in bits and integer division truncates, so 12 bits
                        // count as 1 byte and 7 bits count as 0.
                        int submoduleSizeInBits = addrIn.GetLength(0);
                        int submoduleSizeInBytes = submoduleSizeInBits / 8;  // results are always in bytes
                        sizeIn += submoduleSizeInBytes;
                    }
                    else // Profinet module (could have submodules)
                    {
                        IEnumerable<IConfigBase>submodulesList = NavigationUtilities.GetSubModules(module);

                        // Find submodules that are IO-active
                        foreach (IConfigBase submodule in submodulesList)
                        {
                            // Only submodules that report input signals are queried, so pure
                            // output submodules add nothing to the input length.
                            if (AttributeUtilities.HasInputSignals(submodule))
                            {
                                AddressUtility.GetAddressObjectsOfModule(submodule.CoreObject, out addrIn, out addrOut, out isModuleGsd);

                                if (addrIn != null)
                                {
                                    int submoduleSizeInBits = addrIn.GetLength(0);
                                    int submoduleSizeInBytes = submoduleSizeInBits / 8;  // results are always in bytes
                                    sizeIn += submoduleSizeInBytes;
                                }
                            }
                        }
                    }
                }
            }

            return sizeIn;
        }

        /// <summary>
        /// Callback to find the number of bytes transferred by all my children IO- and technology-modules
        /// </summary>
        /// <param name="configAttributes">Interface to attribute storage</param>
        /// <param name="properties">Attribute class wrapper</param>
        /// <param name="accessCode">Error code return value (from Enum AttributeAccessCode)</param>
        /// <param name="defaultValue">Optional value to return (instead of NULL)</param>
        /// <returns>Number of bytes transferred OUT</returns>
        private int GetOutputDataLength(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, int defaultValue)
        {
            // Step 1: Get my assigned modules in module order
            IList<IConfigBase> moduleList = PnNavigationUtility.GetModulesSorted(this.AcfManager.ConfigObject, null);

            // Sum up the respective output-lengths
            int sizeOut = 0;

            foreach (IConfigBase module in moduleList)
            {
                // Find the IO-length of this module
                // It must always exist because userstructure items are handled after this point by the adapter
                if (module != null)
                {
                    IPropertyContainer addrIn = null;
                    IPropertyContainer addrOut = null;
                    bool isModuleGsd;

                    AddressUtility.GetAddressObjectsOfModule(module.CoreObject, out addrIn, out addrOut, out isModuleGsd);

                    // PROFIBUS module
                    if (addrOut != null)
                    {
                        int submoduleSizeInBits = addrOut.GetLength(0);
                        int submoduleSizeInBytes = submoduleSizeInBits / 8;  // results are always in bytes
                        sizeOut += submoduleSizeInBytes;
                    }
                    else // Profinet module (could have submodules)
                    {
                        IEnumerable<IConfigBase>submodulesList = NavigationUtilities.GetSubModules(module);

                        // Find submodules that are IO-active
                        foreach (IConfigBase submodule in submodulesList)
                        {
                            if (AttributeUtilities.HasOutputSignals(submodule))
                            {
                                AddressUtility.GetAddressObjectsOfModule(submodule.CoreObject, out addrIn, out addrOut, out isModuleGsd);

                                if (addrOut != null)
                                {
                                    int submoduleSizeInBits = addrOut.GetLength(0);
                                    int submoduleSizeInBytes = submoduleSizeInBits / 8;  // results are always in bytes
                                    sizeOut += submoduleSizeInBytes;
                                }
                            }
                        }
                    }
                }
            }

            return sizeOut;
        }

        /// <summary>
        /// Callback to retrieve the DFP-capable device "internal DFP enable" flag
        /// </summary>
        /// <param name="configAttributes">Interface to attribute storage</param>
        /// <param name="properties">Attribute class wrapper</param>
        /// <param name="accessCode">Error code return value (from Enum AttributeAccessCode)</param>
        /// <param name="defaultValue">Optional value to return (instead of NULL)</param>
        /// <returns>Value of "internal DFP enable" attrib for DFP-flag</returns>
        private int GetDeviceFunctionStatus(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, int defaultValue)
        {
            return 1;
        }

        /// <summary>
        /// Callback to retrieve the Occupied Slave Slots Count
        /// </summary>
        /// <param name="configAttributes">Interface to attribute storage</param>
        /// <param name="properties">Attribute class wrapper</param>
        /// <param name="accessCode">Error code return value (from Enum AttributeAccessCode)</param>
        /// <param name="defaultValue">Optional value to return (instead of NULL)</param>
        /// <returns>The count of used slave slots</returns>
        private int GetUsedSlaveSlots(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, int defaultValue)
        {
            // At the moment, ET200eco doesn't support addition slot
            return 0;
        }

        /// <summary>
        /// Gets the update time of PN device interface.
        /// </summary>
        /// <param name="configAttributes">The configuration attributes.</param>
        /// <param name="attributeProperties">The attribute properties.</param>
        /// <param name="accessCode">The access code.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>Update time of PN device interface.</returns>
        private long GetHandlerUpdateTime(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
        {
            long updateTime = 0;
            IConfigBase pnIODevice = NavigationUtilities.GetIODevice(configAttributes.ConfigObject, null);
            if (pnIODevice == null)
            {
                return defaultValue;
            }

            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(pnIODevice);
            // The method is invoked on the IO device and fills the dictionary passed in by
            // reference.
            IMethodData method = pnIODevice.HwcnBasicsFacade.CreateMethodData();
            method.Name = "RefreshSLCInputData";
            Dictionary<int, List<IPnFrameData>> pnFrameDataList = new Dictionary<int, List<IPnFrameData>>();
            method.Arguments["PnFrameDataList"] = pnFrameDataList;
            method.Arguments["IOController"] = controller;
            pnIODevice.BaseActions.CallMethod(method);
            if (pnFrameDataList != null && pnFrameDataList.Count > 0)
            {
                // The first key of the dictionary is taken. Dictionary key order is not a defined
                // ordering, so this relies on there being a single IOCR in practice.
                List<int> ioCrList = new List<int>(pnFrameDataList.Keys);
                int ioCr = ioCrList[0];
                // Only the frame data at index 2 of the first IOCR key is used, so fewer than
                // three entries yields 0.
                if (pnFrameDataList[ioCr].Count > 2)
                {
                    // UpdateTime=DataCycle*Timebase of IOCR
                    // DataCycle=SCF*DataHoldFaktor
                    updateTime = (long)(pnFrameDataList[ioCr][2].SendClockFactor * pnFrameDataList[ioCr][2].DeviceLocalReductionRatio * m_PnTimeBase);
                }
            }

            return updateTime;
        }
        #endregion Attribute call-back routines

        #region Copy handler

        /// <summary>
        /// Initializes the internal storage.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnCopyInit(object sender, ActionInitEventArgs eventArgs)
        {
            IConfigBase myconfig = this.AcfManager.ConfigObject;
            IConfigBase pnInterfaceModule = NavigationUtilities.GetOwnerOfInterface(myconfig);
            IConfigBase ndevice = NavigationUtilities.GetDevice(myconfig);

            IPasteActionData pasteActionDataObj = (IPasteActionData)eventArgs.ActionData;

            if ((ndevice != null) && (pnInterfaceModule != null))
            {
                ActionObjectRoles interfaceModuleCoreObjectRoles = pasteActionDataObj.GetRoles(pnInterfaceModule);
                ActionObjectRoles deviceCoreObjectRoles = pasteActionDataObj.GetRoles(ndevice);

                // Check if the interface module or its device was created anew during copy/paste or import (new project)
                if (((interfaceModuleCoreObjectRoles & ActionObjectRoles.Create) != 0)
                        || ((deviceCoreObjectRoles & ActionObjectRoles.Create) != 0))
                {
                    // If the interface module or its device was created anew during copy/paste or import, then
                    // the member puids still contain their values from the PnInterfaceModule prototype.
                    // Therefore, the slot-names and the station addresses need to be set anew in step #5001
                    eventArgs.ActionManager.RegisterForStep(5001, this.AfterCopyMain);
                }
            }
        }

        /// <summary>
        /// Called during the copy/paste and upload and restores the links and sets a puid.
        /// </summary>
        /// <param name="stepNo">The step number.</param>
        /// <param name="data">The data.</param>
        private void AfterCopyMain(int stepNo, IActionData data)
        {
            IConfigObject myconfig = this.AcfManager.ConfigObject;

            // add the @ + number at the end of the interface to make the name unique
            int linkNo = (int)DeviceItemData.DeviceItems;
            foreach (IConfigObject subDeviceitem in myconfig.LinkAccess.GetLinkedObjects(linkNo))
            {
                if (DeviceItemType.IsPort(subDeviceitem.ConfigObject))
                {
                    // The uniqueness check is repeated for each port found, but it targets the
                    // interface itself, so the name is fixed at most once.
                    if (!Utility.HasObjectUniqueName(myconfig))
                    {
                        Utility.MakeNameUnique(myconfig);
                    }
                }
            }

            // add the @ + number at the end of the ioModule to make the name unique
            IList<IConfigBase> modulesList = PnNavigationUtility.GetModulesSorted(myconfig, null);
            foreach (IConfigObject module in modulesList)
            {
                if (module != null)
                {
                    int elementsLinkNo = (int)DeviceItemData.Elements;
                    foreach (IConfigBase subModule in module.LinkAccess.GetLinkedObjects(elementsLinkNo))
                    {
                        if (DeviceItemType.IsPort(subModule))
                        {
                            if (!Utility.HasObjectUniqueName(subModule))
                            {
                                Utility.MakeNameUnique(subModule);
                            }
                        }
                    }
                }
            }

            // only set a new puid if the system is not in init state
            if (myconfig != null)
            {
                SdbUtility.GenerateNewPnArUuid(myconfig);
            }
        }


        /// <summary>
        /// Called if there is an attachment of an InterfaceSubmodule to an IODeviceSubmodule.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event Arguments.</param>
        private void OnDeviceItemAssigned(object sender, ConfigObjectEventArgs eventArgs)
        {
            // Only links recreated during undo re-trigger the ACF transfer. Normal assignments are
            // handled elsewhere.
            if (eventArgs != null && eventArgs.CreatedDuringUndo)
            {
                IConfigObject deviceInterface = NavigationUtilities.GetInterfaceFromSubDeviceItem(eventArgs.ConfigObject);
                IConfigObject controllerInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(deviceInterface);
                if (controllerInterface == null || deviceInterface==null) 
                {
                    return;
                }

                IMethodData methodData=controllerInterface.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name ="AddAcfsToInterfaceOnIOAssignmentOrLoad";
                methodData.Arguments["IoDeviceInterfaceSubmodule"]=deviceInterface;
                controllerInterface.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>
        /// Called when the External Send Clock Factor is Changed. 
        /// We need to update all our AddressContainers in our Sync Domain, and update their Status-SLC Values.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguments</param>
        private void OnExternalSCFChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e != null)
            {
                // Increase every sync domain Module AddressContainers SLC
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(NavigationUtilities.GetSyncDomainOfInterface(e.ConfigObject));
            }
        }
        #endregion Copy handler

        #region Notification handler

        /// <summary>
        /// Wrapper method to check the consistency of this object
        /// </summary>
        /// <param name="methodData">The method data</param>
        private void MethodCheckConsistencyPrepare(IMethodData methodData)
        {
            ICheckConsistencyMethodData checkConsistencyData = (ICheckConsistencyMethodData)methodData;
            if (checkConsistencyData!=null)
            {
                // The cache keeps the checks to one run per interface within a single consistency
                // pass, even when several participants forward to it.
                if (checkConsistencyData.CacheData.Contains(methodData.ConfigObject.CoreObject))
                {
                    return;
                }
                checkConsistencyData.CacheData[methodData.ConfigObject.CoreObject] = 1;
                this.CheckConsistencyPrepare(checkConsistencyData);
            }
        }

        /// <summary>
        /// Wrapper method to check the consistency of this object
        /// </summary>
        /// <param name="data">The method data</param>
        protected virtual void CheckConsistencyPrepare(ICheckConsistencyMethodData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            // The switched S1 check only applies when the device interface belongs to more than
            // one IO system.
            if (NavigationUtilities.GetIOSystemsFromIODeviceInterfaceSubmodule(data.ConfigObject.CoreObject).Count
                > 1)
            {
                this.CheckConsistencySwitchedS1(data);
            }

            // check if device is already assigned to a different interface
            this.CheckMultiAssignmentConsistency(data);

            // check if MRP domain is corectly synchronized
            CheckMRPDomainSync(data);

            // check if at least one port is enabled
            CheckConsistencyUtility.CheckConsistency_ALL_PORTS_DEACTIVATED(data, "PnFunctionsInterfaceSubmodulesFeedback");

            FastStartupUtility.CheckConsistencyFastStartup(data, "PnFunctionsInterfaceSubmodulesFeedback");

            ToolChangerUtility.ConsistencyCheck_ToolChangerDecentral(data, "PnFunctionsInterfaceSubmodulesFeedback");

            if (MachineTailorUtility.IsOptionalDeviceEnabled(data.ConfigObject))
            {
                OptionalDeviceGUIDecentral optionalDeviceGUI = new OptionalDeviceGUIDecentral(data.ConfigObject);
                optionalDeviceGUI.OptionalDevice.CheckConsistency(data, "PnFunctionsInterfaceSubmodulesFeedback");
            }

            CheckConsistencyUtility.ConsistencyCheck_DeviceExchangeWithoutMMC(data, "PnFunctionsInterfaceSubmodulesFeedback");

            CheckConsistencyUtility.ConsistencyCheck_NumberOfSubmodules(data, "PnFunctionsInterfaceSubmodulesFeedback");

            CheckConsistencyUtility.ConsistencyCheck_CommunicationProtocol(data, "PnFunctionsInterfaceSubmodulesFeedback");

            this.CheckConsistencyOneBigRingInR1(data);

            SharedIDeviceConsistencyChecks sharedIDeviceConsistencyChecks = new SharedIDeviceConsistencyChecks(data, null);
            // The shared IDevice checks run only when the checker reports them as required.
            if (sharedIDeviceConsistencyChecks.IsRequired)
            {
                sharedIDeviceConsistencyChecks.CheckTransferAreaOrTelegramMustNotHaveStateUnknown();
                sharedIDeviceConsistencyChecks.CheckIDeviceMustNotHavePDevInStateUnknown();
                sharedIDeviceConsistencyChecks.CheckAllPlcsHaveSubmoduleAssigned();
            }
        }

        /// <summary>
        /// Check the logical device which has p12 port interconnection with current interface.
        /// </summary>
        /// <param name="data">Check cosistency method data.</param>
        private void CheckConsistencyOneBigRingInR1(ICheckConsistencyMethodData data)
        {
            ICoreObject coreObj = (data.ConfigObject as IConfigObject).CoreObject;
            IR1MrpAttributeUtility r1MrpAttributeUtility = new R1MrpAttributeUtility();
            IR1MrpNavigation r1MrpNavigation = new R1MrpNavigation(r1MrpAttributeUtility);
            IDecentralR1RingChecker decentralR1RingChecker = new DecentralR1RingChecker(coreObj, r1MrpAttributeUtility, r1MrpNavigation);
            IDecentralR1RingCheckerDto decentralR1RingCheckerDto = decentralR1RingChecker.CheckForOneBigRingInR1(true);
            if (!decentralR1RingCheckerDto.IsConsistent)
            {
                data.SetReturnCode(data.ConfigObject, ActionReturnCode.Error);
                ICCMessageLogger messageLogger = new CCMessageLogger(data, coreObj);
                this.LogMessage(messageLogger, decentralR1RingCheckerDto.StationName, decentralR1RingCheckerDto.MrpDomainName);
            }
        }

        /// <summary>
        /// To Log CC Error messages in case of R1 one big ring with decentral devices.
        /// </summary>
        /// <param name="messageLogger">Message logger.</param>
        /// <param name="stationName">Name of the check consistent station.</param>
        /// <param name="mrpDomainName">The name of the mrp ring.</param>
        private void LogMessage(ICCMessageLogger messageLogger, string stationName, string mrpDomainName)
        {
            object[] messageParams = new object[] { stationName, mrpDomainName };
            string treePath = string.Format("{0}.{1}", "AdvancedOptions", "sec_MediaRedundancyHeader");
            messageLogger.LogCCMessage("LogicalNet", treePath, "PnFunctionsSystemRedundancyFeedback", AcfPnIOIFDecentral.s_OneBigRingR1DecentralErrorMessageID, messageParams);
        }

        /// <summary>
        /// To Check for Switched S1 Consistency
        /// </summary>
        /// <param name="data">CheckConsistentMethodData object</param>
        private void CheckConsistencySwitchedS1(ICheckConsistencyMethodData data)
        {
            ISystemRedundancyConsistencyService switchedS1ConsistencyService = new SystemRedundancyConsistencyService();
            ISwitchedS1ConsistencyRoleExtended switchedS1Consistency = new SwitchedS1ConsistencyRole(data);

            if (!switchedS1ConsistencyService.IsValid(switchedS1Consistency))
            {
                ICoreObject model = switchedS1Consistency.DecentralInterfaceSubmodule.CoreObject.GetParent();
                var centralModel = switchedS1Consistency.CentralInterfaceSubmodule.ConfigObject.CoreObject.GetParent();
                string[] messageParams = new string[] { AttributeUtilities.GetName(model), AttributeUtilities.GetName(centralModel) };
                switchedS1Consistency.MethodData.Log(switchedS1Consistency.DecentralInterfaceSubmodule.ConfigObject, "PnFunctionsSystemRedundancyFeedback", "CC_ERROR_SYSRED_UNSUPPORTED_CONFORMITY",
                        new MessageCellParameters(GeneralUtilities.GetLocationNavigator(model, "LogicalNet", string.Empty, string.Empty, null), messageParams), string.Empty);
                switchedS1Consistency.MethodData.SetReturnCode(switchedS1Consistency.DecentralInterfaceSubmodule.ConfigObject,
                    ActionReturnCode.Error);
            }
        }

        /// <summary>
        /// Wrapper method for forwarding the check consistency method
        /// </summary>
        /// <param name="methodData">The method data</param>
        private void ForwardConsistencyCheck(IMethodData methodData)
        {
            // The check is not forwarded while the device model is being updated.
            if((this.AcfManager.ConfigObject.OperationalMode & OperationalModes.DeviceModelUpdated) != 0)
            {
                return;
            }
            IConfigBase currentObject = methodData.ConfigObject;
            List<IConfigObject> ioDevices = NavigationUtilities.GetIODevices(currentObject);
            if (ioDevices != null)
            {
                ICheckConsistencyMethodData checkConsistencyData = (ICheckConsistencyMethodData) methodData;

                // Get central station
                ICoreObject centralStation = this.GetStationFromCache(checkConsistencyData);

                // Call for each connected IO-Device the consistency check. The IO-Device is only needed to get the
                // CheckConsistency method working.
                foreach (IConfigObject ioDevice in ioDevices)
                {
                    // Get connected station
                    ICoreObject connectedStation = GetConnectedStationFromIoDeviceConnector(ioDevice.ConfigObject.CoreObject);

                    // IO devices are checked when no central station is cached, when the
                    // controller station is unknown, or when it is the cached central station.
                    // Devices of other controllers are skipped.
                    if ((centralStation == null) ||
                        (connectedStation == null) ||
                        (connectedStation == centralStation))
                    {
                        // The method is only called when the return code slot could be
                        // initialized, and that device's result is then merged into this
                        // interface's code.
                        if (checkConsistencyData.InitializeReturnCode(ioDevice.ConfigObject))
                        {
                            // call the method
                            ioDevice.BaseActions.CallMethod(methodData);

                            // Adapt the return code.
                            checkConsistencyData.SetReturnCode(currentObject, checkConsistencyData.GetReturnCode(ioDevice.ConfigObject));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Station Object from the IO Controller Object.
        /// </summary>
        /// <param name="ioDeviceConnector">On which IO Device Connector will we get the station object.</param>
        /// <returns>ICoreObject of the IO-Station or Null if IO-Controller-Connector does not exist</returns>
        private static ICoreObject GetConnectedStationFromIoDeviceConnector(ICoreObject ioDeviceConnector)
        {
            ICoreObject connectorIOController = NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(ioDeviceConnector);
            if (connectorIOController == null)
            {
                return null;
            }

            return NavigationUtilities.GetDevice(connectorIOController);
        }

        /// <summary>
        /// Gets the station for the current method.
        /// </summary>
        /// <param name="data">Data Container for the CheckConsistency Methods.</param>
        /// <returns>THe station object or null, if the not station was cached.</returns>
        private ICoreObject GetStationFromCache(ICheckConsistencyMethodData data)
        {
            if (data == null)
            {
                return null;
            }

            // Get the caches objects for checkconsistency. The central station can be received from the cache, if
            // it was previous called from the ceentral station. If is called in a shared io case, the cache will not exist,
            // because the shared io check has another acf class.
            ObjectId centralStationId;
            object centralStationIdObj = data.CacheData["CachedCentralDeviceIdForCommpile"];
            // The cache entry exists only when the check started at a central station. Shared IO
            // checks come from another ACF and leave it empty, so null is returned.
            if (centralStationIdObj is ObjectId)
            {
                centralStationId = (ObjectId) centralStationIdObj;
            }
            else
            {
                return null;
            }

            return this.ConfigObject.CoreObject.Context.LookupInstance(centralStationId);
        }

        #endregion Notification handler

        #region Print baggase

        /// <summary>
        /// Adds a property page for the PN Decentralized Interface IO-Cycle to the print.
        /// </summary>
        /// <param name="printItem">The action print item.</param>
        /// <param name="rootPrintSection">The root print section.</param>
        /// <param name="pvcPropertyAdapters">The PVC property adapters.</param>
        /// <param name="pnIOIFDecentralPvc">The respective PVC.</param>
        protected void AddIoCyclePropertyPage(IActionDataPrintItem printItem, IPrintingSection rootPrintSection, IPropertyContainer pvcPropertyAdapters, PnIOIFDecentralPvc pnIOIFDecentralPvc)
        {
            if (printItem == null || rootPrintSection == null || pvcPropertyAdapters == null || pnIOIFDecentralPvc == null)
            {
                return;
            }

            // Check if this interface is connected to other IO-Controllers in addition to one assigned IO-Controller.
            List <ConnectorInfos> connectorInfosList = this.GetConnectorInfos(pnIOIFDecentralPvc.BLWrapper);

            // Printing is skipped for an unusable connector list, whether null, containing null or
            // empty.
            if (connectorInfosList == null ||connectorInfosList.Contains(null) || connectorInfosList.Count == 0)
            {
                return;
            }

            IPrintActionData printData = printItem.ActionData as IPrintActionData;
            ResourceManager resManager = new ResourceManager("Siemens.Simatic.HwConfiguration.PNFunctions.PNFunctions", typeof(PNFunctions).Assembly);
            string sectionName = resManager.GetString(s_RealtimeSettingsResourceEntry, printData.Culture);

            rootPrintSection.SetSectionValues(sectionName, rootPrintSection.SortIndex, PrintingSectionStyle.Normal, 1000);

            IPrintingSection ioSubSection = this.AddIoCycleSubsection(rootPrintSection, resManager, printData, printItem);
            this.AddSharedAccessSubsection(ioSubSection, resManager, printData, printItem, pvcPropertyAdapters, pnIOIFDecentralPvc);

            // Sort indices start at 2 because the shared access subsection uses 1.
            int i = 2;
            foreach (ConnectorInfos connectorInfo in connectorInfosList)
            {
                // Add update time for each connector.
                this.AddUpdateTimeSubsection(connectorInfo, ioSubSection, resManager, printData, printItem, pnIOIFDecentralPvc, pvcPropertyAdapters, i);

                // Add watchdog factor for each connector.
                this.AddWatchdogSubsection(connectorInfo, ioSubSection, resManager, printData, printItem, pnIOIFDecentralPvc, pvcPropertyAdapters, i);

                ++i;
            }
        }

        /// <summary>
        /// Get the connector informations(connector, controller name, id) depends on the single or multi controllers.
        /// </summary>
        /// <param name="myWrapper">The interface BL wrapper.</param>
        /// <returns>The informations list of connectors. 
        /// If many controllers, return the infos of multi connectors.
        /// If only one controller, return the info of the default connector.
        /// </returns>
        private List<ConnectorInfos> GetConnectorInfos(IPnIOIFDecentralBLWrapperBase myWrapper)
        {
            var connectorInfosList = new List<ConnectorInfos>();
            if (myWrapper != null && myWrapper.IsPisdUseCase)
            {
                IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> connectors = (myWrapper as INewPnIOIFDecentralBLWrapper)?.AssignedConnectors;
                if (connectors == null)
                {
                    return null;
                }
                foreach (var connector in connectors)
                {
                    // Connector ids and controller names get a "_" prefix. They are appended to
                    // property and section ids, which keeps them distinct per controller.
                    connectorInfosList.Add(new ConnectorInfos() { connector = connector.IOConnector, controllerName = "_" + connector.ControllerName, Id = "_" + connector.IOConnector.CoreObject.Id.ToString() });
                }
            }
            else
            {
                //IoController's one connector
                IConfigBase connector = NavigationUtilities.GetIODeviceIOSystemConnector(ConfigObject);
                if (connector != null)
                {
                    // With a single controller, the empty suffixes keep the plain property and
                    // section ids.
                    connectorInfosList.Add(new ConnectorInfos() { connector = connector, controllerName = "", Id = "" });
                }
            }

            return connectorInfosList;
        }
        
        /// <summary>
        /// Add the subsection "IO-Cycle" as subsection of the property page "Real-Time Settings".
        /// </summary>
        /// <param name="rootPrintSection">The root Print section.</param>
        /// <param name="resourceManager">The text resource manager.</param>
        /// <param name="printData">The print action data.</param>
        /// <param name="printItem">The print data container.</param>
        /// <returns>The sub section of IO-Cycle.</returns>
        private IPrintingSection AddIoCycleSubsection(IPrintingSection rootPrintSection, ResourceManager resourceManager, IPrintActionData printData, IActionDataPrintItem printItem)
        {
            IPrintingSection ioSubSection = rootPrintSection.GetSubSection("sec_IoCycleHeader") ??
                   rootPrintSection.AddSubSection("sec_IoCycleHeader", resourceManager.GetString(s_IoCycleResourceEntry, printData.Culture), 1, PrintingSectionStyle.Normal, 100, printItem);

            return ioSubSection;
        }

        /// <summary>
        /// Add the subsection "Shared Access" as subsection of the subsection "IO-Cycle".
        /// </summary>
        /// <param name="printingSection">The IO-Cycle sub section.</param>
        /// <param name="resourceManager">The text resource manager.</param>
        /// <param name="printData">The print action data.</param>
        /// <param name="printItem">The print data container.</param>
        /// <param name="pvcPropertyAdapters">The property adapters of pvc.</param>
        /// <param name="pnIOIFDecentralPvc">The instance of PnIOIFDecentraPvc.</param>
        private void AddSharedAccessSubsection(IPrintingSection printingSection, ResourceManager resourceManager, IPrintActionData printData, IActionDataPrintItem printItem,
            IPropertyContainer pvcPropertyAdapters, PnIOIFDecentralPvc pnIOIFDecentralPvc)
        {
            bool sharedDeviceSupported = false;
            ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(this.ConfigObject.CoreObject);
            if (headDevice != null)
            {
                CoreAttributeAccess.GetAttribute(headDevice, "PnIoSharedDeviceSupported", typeof(IPersistentExpandoData).FullName, out sharedDeviceSupported, false, true);
            }

            IPrintingSection ioSharedAccessSubSection = null;
            // Add shared access subsection if Shared IO Device is supported
            if (sharedDeviceSupported)
            {
                ioSharedAccessSubSection = printingSection.GetSubSection(s_SharedAccesSectionId) ??
                printingSection.AddSubSection(s_SharedAccesSectionId, resourceManager.GetString(s_SharedAccessEntry, printData.Culture), 1, PrintingSectionStyle.Normal, 100, printItem);

                if (ioSharedAccessSubSection != null)
                {
                    PrintablePropertes printProp = new PrintablePropertes(printData, ioSharedAccessSubSection, printItem, resourceManager);

                    // Do not use OperationModeApplicationID. Information from connected controller is not available on uploading scenario
                    uint numberExternalIoControllers = this.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAR", new AttributeAccessCode());
                    printProp.Add("ExternalIoControllerComboBox", numberExternalIoControllers.ToString(), "Heading_ExternalIoController", 1);

                    if (pvcPropertyAdapters.Properties.Contains(pnIOIFDecentralPvc.IdExternalSendClockTextBox))
                    {
                        IPropertyAdapter pvcPropertyAdapter = pvcPropertyAdapters[pnIOIFDecentralPvc.IdExternalSendClockTextBox];
                        // External send clock is printed only when the adapter is enabled,
                        // convertible and not already printed.
                        if (
                            pvcPropertyAdapter.TypeConverter != null && pvcPropertyAdapter.Enable && ioSharedAccessSubSection.GetProperty("ExternalSendClockComboBox") == null)
                        {
                            printProp.Add("ExternalSendClockComboBox", pvcPropertyAdapter.TypeConverter.ConvertToString(pvcPropertyAdapter.PropertyValue), "Heading_ExternalSendClock", "Heading_Ms", 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add the subsection "Update Time" as subsection of the subsection "IO-Cycle".
        /// </summary>
        /// <param name="connectorInfos">The connectorInfo of the IoController.</param>
        /// <param name="printingSection">The IO-Cycle sub section.</param>
        /// <param name="resourceManager">The text resource manager.</param>
        /// <param name="printData">The print action data.</param>
        /// <param name="printItem">The print data container.</param>
        /// <param name="pnIOIFDecentralPvc">The instance of PnIOIFDecentraPvc.</param>
        /// <param name="pvcPropertyAdapters">The property adapters of pvc.</param>
        /// <param name="sortIndex">The sort Index for printingSection.</param>
        private void AddUpdateTimeSubsection(ConnectorInfos connectorInfos, IPrintingSection printingSection, ResourceManager resourceManager, IPrintActionData printData, IActionDataPrintItem printItem,
            PnIOIFDecentralPvc pnIOIFDecentralPvc, IPropertyContainer pvcPropertyAdapters, int sortIndex)
        {
            // Check if the update time properties exist and if they are enabled.
            string propName = pnIOIFDecentralPvc.IdAutomaticUpdateTimeRadioButton + connectorInfos.Id;
            IPropertyAdapter prop = pvcPropertyAdapters[propName];
            // Update time is not printed when the per-connector adapter is missing or disabled.
            if (prop == null || !prop.Enable)
            {
                return;
            }

            string printingSectionName = AcfPnIOIFDecentral.s_UpdateTimeSectionId + connectorInfos.Id;
            IPrintingSection updateTimeSection = printingSection.GetSubSection(printingSectionName) ??
                printingSection.AddSubSection(printingSectionName, resourceManager.GetString(s_UpdateTimeResourceEntry, printData.Culture) + connectorInfos.controllerName, sortIndex, PrintingSectionStyle.Normal, 100, printItem);

            if (updateTimeSection != null)
            {
                // Add printing properties of update time.
                PrintablePropertes printProp = new PrintablePropertes(printData, updateTimeSection, printItem, resourceManager);
                PnUpdateTimeMode updateTimeMode = (PnUpdateTimeMode)connectorInfos.connector.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode", new AttributeAccessCode());
                if (updateTimeMode == PnUpdateTimeMode.Automatic)
                {
                    this.propAddAutomatic(printProp, connectorInfos.connector);
                }
                else if (updateTimeMode == PnUpdateTimeMode.SetPerModule || updateTimeMode == PnUpdateTimeMode.FactorDependent)
                {
                    this.propAddGranular(printProp, updateTimeMode);
                }
                else
                {
                    this.propAddDefault(printProp, connectorInfos.connector, updateTimeMode);
                }
            }
        }

        /// <summary>
        /// Add the subsection "Watchdog" as subsection of the subsection "IO-Cycle".
        /// </summary>
        /// <param name="connectorInfos">The connectorInfo of the IoController.</param>
        /// <param name="printingSection">The IO-Cycle sub section.</param>
        /// <param name="resourceManager">The text resource manager.</param>
        /// <param name="printData">The print action data.</param>
        /// <param name="printItem">The print data container.</param>
        /// <param name="pnIOIFDecentralPvc">The instance of PnIOIFDecentraPvc.</param>
        /// <param name="pvcPropertyAdapters">The property adapters of pvc.</param>
        /// <param name="sortIndex">The sort Index for printingSection.</param>
        private void AddWatchdogSubsection(ConnectorInfos connectorInfos, IPrintingSection printingSection, ResourceManager resourceManager, IPrintActionData printData, IActionDataPrintItem printItem,
            PnIOIFDecentralPvc pnIOIFDecentralPvc, IPropertyContainer pvcPropertyAdapters, int sortIndex)
        {
            // Check if the watchdog and the watchdog factor properties exist and if they are enabled.
            string propName = pnIOIFDecentralPvc.IdWatchdogFactorComboBox + connectorInfos.Id;
            IPropertyAdapter prop = pvcPropertyAdapters[propName];

            if (prop == null || !prop.Enable)
            {
                return;
            }

            string printingSectionName = AcfPnIOIFDecentral.s_WatchdogSectionId + connectorInfos.Id;
            IPrintingSection watchdogTimeSection = printingSection.GetSubSection(printingSectionName) ??
                    printingSection.AddSubSection(printingSectionName, resourceManager.GetString(s_WatchdogResourceEntry, printData.Culture) + connectorInfos.controllerName, sortIndex, PrintingSectionStyle.Normal, 100, printItem);

            if (watchdogTimeSection != null)
            {
                // Add printing properties of watchdog factor.
                PrintablePropertes printProp = new PrintablePropertes(printData, watchdogTimeSection, printItem, resourceManager);

                long watchdogValue = connectorInfos.connector.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", new AttributeAccessCode());
                printProp.Add("WatchdogFactorComboBox", watchdogValue.ToString(), "Heading_WatchdogFactorPre", "Heading_WatchdogFactorPost", 1);
                // Watchdog time = update time × factor, shown to three decimals. For example, 2 ms
                // × 3 gives "6.000".
                printProp.Add("WatchdogTextBox", (Utility.GetUpdateTimeOfIODevice(connectorInfos.connector, true) * Convert.ToSingle(watchdogValue)).ToString("0.000"), "Heading_Watchdog", "Heading_Ms", 2);
            }
        }

        /// <summary>
        /// Adds the printing properties of the automatic update time.
        /// </summary>
        /// <param name="prop">The printable properties.</param>
        /// <param name="connector">The IO connector.</param>
        private void propAddAutomatic(PrintablePropertes prop, IConfigBase connector)
        {
            prop.Add("AutomaticUpdateTimeRadioButton", "True", "Heading_UpdateTimeAutomatic", 1);
            prop.Add("AdjustableUpdateTimeComboBox", Utility.GetUpdateTimeOfIODevice(connector, true).ToString("0.000"), s_UpdateTimeResourceEntry, "Heading_Ms", 2);
            prop.Add("AdjustableUpdateTimeRadioButton", "False", "Heading_UpdateTimeAdjustable", 3);
        }

        /// <summary>
        /// Adds the printing properties of the module granular update time.
        /// </summary>
        /// <param name="prop">The printable properties.</param>
        /// <param name="mode">The update time mode.</param>
        private void propAddGranular(PrintablePropertes prop, PnUpdateTimeMode mode)
        {
            prop.Add("AutomaticUpdateTimeRadioButton", "False", "Heading_UpdateTimeAutomatic", 1);
            prop.Add("AdjustableUpdateTimeRadioButton", "False", "Heading_UpdateTimeAdjustable", 2);
            prop.Add("SetModuleGranularRadioButton", "True", "Heading_SetModuleGranular", 3);
            prop.Add("FactorDepUpdateTimeCheckBox", (mode == PnUpdateTimeMode.FactorDependent).ToString(), "Heading_UpdateTimeFactorDependent", 4);
        }

        /// <summary>
        /// Adds the printing properties of the adjustable update time.
        /// </summary>
        /// <param name="prop">The printable properties.</param>
        /// <param name="connector">The IO connector.</param>
        /// <param name="mode">The update time mode.</param>
        private void propAddDefault(PrintablePropertes prop, IConfigBase connector, PnUpdateTimeMode mode)
        {
            prop.Add("AutomaticUpdateTimeRadioButton", "False", "Heading_UpdateTimeAutomatic", 1);
            prop.Add("AdjustableUpdateTimeRadioButton", "True", "Heading_UpdateTimeAdjustable", 2);
            prop.Add("AdjustableUpdateTimeComboBox", Utility.GetUpdateTimeOfIODevice(connector, true).ToString("0.000"), s_UpdateTimeResourceEntry, 3);
            prop.Add("FactorDepUpdateTimeCheckBox", (mode == PnUpdateTimeMode.AdjustableFactorDependent).ToString(), "Heading_UpdateTimeFactorDependent", 4);
        }

        /// <summary>
        /// The control data container for the print.
        /// </summary>
        private class PrintablePropertes
        {
            private readonly IPrintActionData m_printData;
            private readonly IPrintingSection m_printSection;
            private readonly IActionDataPrintItem m_printItem;
            private readonly ResourceManager m_resourceManager;
            
            /// <summary>
            /// Initializes a new instance of the <see cref="PrintablePropertes" /> class.
            /// </summary>
            /// <param name="printData">The print action data.</param>
            /// <param name="printSection">The print section.</param>
            /// <param name="printItem">The print item.</param>
            /// <param name="resourceManager">The text resource manager.</param>
            internal PrintablePropertes(IPrintActionData printData, IPrintingSection printSection, 
                IActionDataPrintItem printItem, ResourceManager resourceManager)
            {
                this.m_printData = printData;
                this.m_printSection = printSection;
                this.m_printItem = printItem;
                this.m_resourceManager = resourceManager;
            }

            /// <summary>
            /// Adds the specified control to the respective sub section.
            /// </summary>
            /// <param name="name">The control's name.</param>
            /// <param name="value">The control's value.</param>
            /// <param name="sectionNameId">The section that is to contain the control.</param>
            /// <param name="index">The index where the property is added.</param>
            internal void Add(string name, string value, string sectionNameId, int index)
            {
                // Without a unit id the unit is null and no unit text is printed.
                this.Add(name, value, sectionNameId, null, index);
            }

            /// <summary>
            /// Adds the specified control to the respective sub section.
            /// </summary>
            /// <param name="name">The control's name.</param>
            /// <param name="value">The control's value.</param>
            /// <param name="sectionNameId">The section that is to contain the control.</param>
            /// <param name="unitId">The unit's id.</param>
            /// <param name="index">The index where the property is added.</param>
            internal void Add(string name, string value, string sectionNameId, string unitId, int index)
            {
                string sectionName = this.m_resourceManager.GetString(sectionNameId, this.m_printData.Culture);
                string unit = unitId == null ? null : this.m_resourceManager.GetString(unitId, this.m_printData.Culture);

                // A property that already exists is never overwritten, so the first value added
                // wins.
                if (this.m_printSection.GetProperty(name) == null)
                {
                    this.m_printSection.AddProperty(name, sectionName, value, unit, index, false, 100, this.m_printItem);
                }
            }
        }

        /// <summary>
        /// Class for collecting IO-Controller information.
        /// </summary>
        public class ConnectorInfos
        {
            public IConfigBase connector { get; set; }
            public string controllerName { get; set; }
            public string Id { get; set; }
        }

        #endregion Print baggase
    }
}
