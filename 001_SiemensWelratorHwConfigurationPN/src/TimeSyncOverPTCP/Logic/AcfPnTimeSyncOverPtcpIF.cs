namespace Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.ASOM_SDB;
    using Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.UI;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp;

    /// <summary>
    /// ACF Controller
    /// </summary>
    [Acf("AcfPnTimeSyncOverPtcpIF", 14, 0, 0, 0)]
    public class AcfPnTimeSyncOverPtcpIF : AcfBase
    {
        /// <summary>
        /// TimeOfDay Synchronization submenu
        /// </summary>
        private const string s_ParameterPTCPTimeSynchronizationMenu = "ParameterPTCPTimeSynchronizationMenu";

        /// <summary>
        /// The config object of the acf manager.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Gets Dataobject
        /// </summary>
        public IConfigBase ConfigObject
        {
            get { return m_ConfigObject; }
        }

        /// <summary>
        /// Initializes a new instance of the <c>AcfPnTimeSyncOverPtcpIF</c> class.
        /// </summary>
        /// <param name="acfInfo">acf information, see IAcfInfo interface</param>
        public AcfPnTimeSyncOverPtcpIF(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        
        /// <inheritdoc/>
        public override void InitAcf(IAcfManager acfManager)
        {
            // Without a manager there is nothing to register against, so the base initialisation
            // is skipped too and ConfigObject stays null.
            if (acfManager == null)
            {
                return;
            }

            base.InitAcf(acfManager);

            m_ConfigObject = acfManager.ConfigObject;
            IBaseActions baseActions = acfManager.ConfigObject.BaseActions;
            // Each registration here has a matching unregistration in PrepareRemove. A name or
            // handler added here must also be removed there, with the same values.
            baseActions.RegisterForEditAction(s_EditModes, EditInit);
            baseActions.RegisterMethod("GetPdSyncTimeParameters", GenericMethodGetPDSyncTimeStruct);
            baseActions.RegisterMethod("CheckTimeSyncOverPtcpEnabled", GenericMethodCheckTimeSyncOverPtcpEnabled);
            // PrepareRemove passes the same name, priority 5000 and handler when unregistering, so
            // change them in both places together.
            baseActions.RegisterMulticastMethod("CheckConsistency", 5000, this.MethodCheckConsistency);
            baseActions.RegisterMethod("IsPTCPEnabledInInterface", GenericIsPTCPEnabledInInterface);
        }

        /// <inheritdoc/>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            IBaseActions baseActions = this.AcfManager.ConfigObject.BaseActions;
            baseActions.UnregisterForEditAction(s_EditModes, EditInit);
            baseActions.UnregisterMethod("GetPdSyncTimeParameters");
            baseActions.UnregisterMethod("CheckTimeSyncOverPtcpEnabled");
            baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, this.MethodCheckConsistency);
            baseActions.UnregisterMethod("IsPTCPEnabledInInterface");
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="sequenceNumber">sequence number</param>
        /// <param name="data">action data</param>
        protected void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            IEditActionData edit = data as IEditActionData;
            if (edit != null)
            {
                // Only edit actions open the dialog. The list preselects the time-of-day
                // synchronisation submenu, so the page opens at that section.
                IList<string> openMenu = new List<string>();
                openMenu.Add(s_ParameterPTCPTimeSynchronizationMenu);
                PnTimeSyncOverPtcpPvc peerDevicePvc = new PnTimeSyncOverPtcpPvc(data.CurrentObject, "PN_Controller_Dialog", openMenu);
                peerDevicePvc.Initialize(edit);
            }
        }

        /// <summary>
        /// Event to initialize edit.
        /// </summary>
        /// <param name="sender">object that sends event.</param>
        /// <param name="eventArgs">event data.</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // EditPrepare is queued as step 1000 of the edit action being initialised, once per
            // action.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Generic method to get TimeSync PD structs
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void GenericMethodGetPDSyncTimeStruct(IMethodData methodData)
        {
            // Resolves the interface submodule through the called object's ACF manager, not from
            // the called object itself.
            IConfigBase interfaceSubmodule = methodData.ConfigObject.AcfManager.ConfigObject;
            // When no block is needed, ReturnValue and the arguments are left untouched, so the
            // caller sees whatever it had set before the call.
            if (this.NeedToGeneratePDSyncTimeDataBlock(interfaceSubmodule))
            {
                // Reset first so that any failure below reports false instead of the caller's
                // earlier value.
                methodData.ReturnValue = false;
                if (TimeSyncOverPtcpSdbUtility.FillPdSyncTimeDataStruct(methodData, interfaceSubmodule))
                {
                    byte[] pdSyncTimeStruct = methodData.Arguments["PDSyncTimeStructEntry"] as byte[];
                    if (pdSyncTimeStruct != null)
                    {
                        // ReturnValue is either the raw record as a byte array or the bool true
                        // with the wrapped record stored back in the argument. Callers must handle
                        // both types.
                        if (this.NeedToGenerateRecordWithoutHeader(methodData, interfaceSubmodule))
                        {
                            methodData.ReturnValue = pdSyncTimeStruct;
                        }
                        else
                        {
                            // Each PDSyncTime should be encapsulated in ParameterData Struct
                            ParameterDatasetStruct parameterDatasetStruct = new ParameterDatasetStruct(false);
                            // The wrapped record is sent under dataset number 0x802E, with the raw
                            // PDSyncTime record as its single parameter block.
                            parameterDatasetStruct.ParaDSNumber = 0x802E;
                            parameterDatasetStruct.AddParaBlock(pdSyncTimeStruct);

                            // Overwrites the raw record under the same key, so the caller reads
                            // the wrapped form from the argument it passed in.
                            methodData.Arguments["PDSyncTimeStructEntry"] = parameterDatasetStruct.ToByteArray;
                            methodData.ReturnValue = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check the conditions before generate the PDSyncTime block 
        /// </summary>
        /// <param name="methodData">Method data</param>
        /// <param name="interfaceSubmodule">PN Interface Submodule</param>
        /// <returns>
        /// True if only generate the record without header. False if generate with header
        /// </returns>

        private bool NeedToGenerateRecordWithoutHeader(IMethodData methodData, IConfigBase interfaceSubmodule)
        {
            bool result = false;
            // if the caller is DoSynchronization, then return the record only
            for (int index = 0; index < methodData.Arguments.Count; index++)
            {
                if ((string)methodData.Arguments.AllKeys[index] == "isRecordwithoutHeader")
                {
                    result = true;
                }
            }

            // An interface whose IO-controller operating mode is inactive is treated as a device.
            // It always gets the record without header, even when the key is absent.
            PnInterfaceType interfaceType = PnAttributeUtility.IsPnIoControllerOperatingModeActive(interfaceSubmodule) ? PnInterfaceType.IOController : PnInterfaceType.IODevice;

            // for PN/PN coupler, call DoSynchronization only, the caller will not indicate that only generate the record
            return result || interfaceType == PnInterfaceType.IODevice;
        }


        /// <summary>
        /// Check the conditions before generate the PDSyncTime block 
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule</param>
        /// <returns>
        /// Need to generate PD Sync Time Data block or not.
        /// </returns>
        private bool NeedToGeneratePDSyncTimeDataBlock(IConfigBase interfaceSubmodule)
        {
            // A missing role attribute reads as 0, so an unset role never produces a block.
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnTimeSyncOverPtcpRole", new AttributeAccessCode(), 0) == 0)
            {
                return false;
            }

            // Don't generate PD Sync Time Data Block if it is an ASOM based device and time sync over PTCP is not enabled
            if (this.NeedCheckNetworkDebugSettings(interfaceSubmodule.CoreObject) && !NetworkDebugSettings.IsTimeSyncOverPTCPEnabled(interfaceSubmodule.CoreObject))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adding additional validation to check ASOM-IO-Controller if ASOM IO-device is used.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>If true, check the network debug settings. false if no need to check the network debug settings</returns>
        private bool NeedCheckNetworkDebugSettings(ICoreObject interfaceSubmodule)
        {
            // The check applies when either the interface itself or the IO-controller assigned to
            // it is ASOM based. A non-ASOM device under an ASOM controller is therefore checked as
            // well.
            if (GeneralUtilities.IsAsomBased(interfaceSubmodule))
            {
                return true;
            }

            if (GeneralUtilities.IsAsomBased(NavigationUtilities.GetIOControllerFromIODevice(interfaceSubmodule)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Generic Method to check if TimeSync over PTCP is enabled or not.
        /// </summary>
        /// <param name="methodData">Method Data</param>
        private void GenericMethodCheckTimeSyncOverPtcpEnabled(IMethodData methodData)
        {
            bool timeSyncOverPtcpIsEnabled = false;
            // This reports only the network debug setting. Unlike the data record path, it does
            // not consult the PTCP role.
            if (NetworkDebugSettings.IsTimeSyncOverPTCPEnabled(methodData.ConfigObject.AcfManager.ConfigObject.CoreObject))
            {
                timeSyncOverPtcpIsEnabled = true;
            }

            methodData.ReturnValue = timeSyncOverPtcpIsEnabled;
        }

        /// <summary>
        /// Method to perform the TimeSync consistency check
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void MethodCheckConsistency(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // The cast throws InvalidCastException if the multicast is invoked with any other
            // method data type.
            ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)methodData;
            IConfigBase interfaceSubmodule = methodData.ConfigObject.AcfManager.ConfigObject;

            bool isDeviceSynchronized = Utility.IsDeviceSynchronized(interfaceSubmodule.CoreObject);
            // The role is read in its adjusted form, the same value GetPdSyncTimeData uses to
            // choose master or slave.
            PnTimeSyncOverPtcpRole oldRole = PnAttributeUtility.GetAdjustedTimeSyncRole(interfaceSubmodule);

            // Validation to check Device is synchornized, role is configured and 
            // time sync over PTCP is enabled on IRT capable device like ET200SP and CP-1616.
            if (isDeviceSynchronized && oldRole != PnTimeSyncOverPtcpRole.Off && NetworkDebugSettings.IsTimeSyncOverPTCPEnabled(interfaceSubmodule.CoreObject))
            {
                // Links the error to the time sync header in the time-of-day submenu, with the
                // role parameter as the highlighted field.
                string navigationToOption = string.Format("{0}.{1}", "ParameterTimeOfDaySynchronizationMenu", "sec_TimeSyncOverPTCPHeader");
                string navigationParameter = "PnTimeSyncOverPtcpRole";
                ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(interfaceSubmodule, "LogicalNet", navigationToOption, navigationParameter, null);
                
                checkConsistencyMethodData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_IRT_NOT_SUPPORT_TIME_SYNC_OVER_PTCP", new MessageCellParameters(locationNavigator, Utility.GetNameWithContainer(interfaceSubmodule)), "PnTimeSyncOverPtcpRole");
                checkConsistencyMethodData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Error);
            }

            // Consistency checks related to IO-Controller and IO-Device cross references
            CheckConsistencyPtcpRole(methodData);
        }

        /// <summary>
        /// Check if Controller supports PTCP. If not PTCP role of IO-Device need to be OFF.
        /// </summary>
        /// <param name="methodData">Method Data</param>
        private void CheckConsistencyPtcpRole(IMethodData methodData)
        {
            // Check if this method being executed for an IO-Device
            IPtcpInterfaceSubModule ptcpIoDeviceInterfaceSubModule = PtcpInterfaceSubModuleBuilder.BuildIPtcpInterfaceSubModule(methodData.ConfigObject);
            // Controllers and interfaces without a PTCP view are skipped, because both
            // cross-checks concern an IO-device and its controller.
            if (ptcpIoDeviceInterfaceSubModule != null && ptcpIoDeviceInterfaceSubModule.IoRole == IoRole.Device)
            {
                // The two checks below need opposite results from CheckIfControllerSupportsPtcp,
                // so at most one of the two errors is logged per device.
                TimeSyncOverPtcpConsistencyChecker timeSyncOverPtcpConsistencyChecker = new TimeSyncOverPtcpConsistencyChecker(ptcpIoDeviceInterfaceSubModule);
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                // A missing name reads as empty, and the empty string is then what appears in the
                // messages.
                string ioDeviceInterfaceSubModuleName = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", attributeAccessCode, string.Empty);

                //Check if IO-Device is in Sync and IO-Controller is out of Sync or not supported for sync over PTCP
                if (timeSyncOverPtcpConsistencyChecker.CheckIfControllerSupportsPtcp() &&
                   timeSyncOverPtcpConsistencyChecker.CheckControllerIsNotInSyncWhileDeviceIsInSync())
                {
                    string navigationToOption = string.Format(CultureInfo.CurrentCulture, "{0}.{1}", "ParameterTimeOfDaySynchronizationMenu", "sec_TimeSyncOverPTCPHeader");
                    // This error points at the controller's settings page. The second error points
                    // at the device itself.
                    IConfigObject controllerInterfaceSubmodule = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(methodData.ConfigObject);
                    string controllerInterfaceSubmoduleName = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<string>("Name", attributeAccessCode.GetNew(), string.Empty);
                    ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(controllerInterfaceSubmodule, null, navigationToOption, null, null);

                    this.LogErrorOnModule(methodData.ConfigObject, methodData as ICheckConsistencyMethodData, "CC_ERROR_PTCP_CONTROLLER_NOT_MASTER", new MessageCellParameters(locationNavigator, ioDeviceInterfaceSubModuleName, controllerInterfaceSubmoduleName));
                }

                //Check if PTCP is enabled on IO-Device and the parent IO-Controller does not support PTCP.
                if (timeSyncOverPtcpConsistencyChecker.CheckIfPTCPEnabledInInterface() &&
                   !timeSyncOverPtcpConsistencyChecker.CheckIfControllerSupportsPtcp())
                {
                    //PTCP Port option is not available, hence navigating to advanced options sub menu
                    string navigationToOption = string.Format(CultureInfo.CurrentCulture, "{0}.{1}", "AdvancedOptions", "sec_TimeSyncOverPTCPHeader");
                    ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(methodData.ConfigObject, null, navigationToOption, null, null);

                    this.LogErrorOnModule(methodData.ConfigObject, methodData as ICheckConsistencyMethodData, "CC_ERROR_PTCP_CONTROLLER_NOT_SUPPORTED", new MessageCellParameters(locationNavigator, ioDeviceInterfaceSubModuleName));
                }
            }
        }

        /// <summary>
        /// Generic method returns whether the PTCP option is enabled for the IO-Controller configured for IO-Device.
        /// </summary>
        /// <param name="methodData">method data</param>
        private void GenericIsPTCPEnabledInInterface(IMethodData methodData)
        {
            bool isPTCPEnabled = false;
            // Goes through the head module, so the call gives the same answer from any module of
            // the device.
            IConfigBase ioDeviceInterfaceSubmodule = NavigationUtilities.GetPnioInterfaceSubmodule(NavigationUtilities.GetHeadmodule(methodData.ConfigObject));
            IPtcpInterfaceSubModule ptcpIoDeviceInterfaceSubModule = PtcpInterfaceSubModuleBuilder.BuildIPtcpInterfaceSubModule(ioDeviceInterfaceSubmodule);
            IConfigObject ioControllerInterfaceSubmodule = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(ioDeviceInterfaceSubmodule);
            
            // The result stays false unless the interface is an IO-device with an assigned
            // controller.
            if (ptcpIoDeviceInterfaceSubModule != null && ptcpIoDeviceInterfaceSubModule.IoRole == IoRole.Device && ioControllerInterfaceSubmodule != null)
            {
                TimeSyncOverPtcpConsistencyChecker timeSyncOverPtcpConsistencyChecker = new TimeSyncOverPtcpConsistencyChecker(ptcpIoDeviceInterfaceSubModule);
                isPTCPEnabled = timeSyncOverPtcpConsistencyChecker.CheckIfPTCPEnabledInInterface();
            }

            methodData.ReturnValue = isPTCPEnabled;
        }

        /// <summary>
        /// Adding error log and setting return code.
        /// </summary>
        /// <param name="module">Config Object</param>
        /// <param name="checkConsistencyMethodData">Method Data</param>
        /// <param name="errorMessageID">Error Message ID</param>
        /// <param name="messageCellParameters">Message cell parameters</param>
        private void LogErrorOnModule(IConfigBase module, ICheckConsistencyMethodData checkConsistencyMethodData, string errorMessageID, MessageCellParameters messageCellParameters)
        {
            // Logged without a highlighted parameter, unlike the role error in
            // MethodCheckConsistency.
            checkConsistencyMethodData.Log(module, "PnFunctionsInterfaceSubmodulesFeedback", errorMessageID, messageCellParameters, null);
            checkConsistencyMethodData.SetReturnCode(module, ActionReturnCode.Error);
        }

        /// <summary>
        /// Edit Modes
        /// <param>PropertyPage</param> 
        /// <param>EmbeddedPropertyPage</param>
        /// </summary>
        private static readonly string[] s_EditModes = new[] { "PropertyPage",
                                                               "EmbeddedPropertyPage"};
    }
}
