using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.UICommon;
using IePbLinkOperatingModes = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IePbLinkOperatingModes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Strategy.SdbStrategy;
    using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;

    [Acf("AcfPnDeviceIFBaseLink", 1, 0, 0, 0)]
    internal class AcfPnDeviceIFBaseLink : AcfPnIOIFDecentral
    {
        #region Fields

        /// <summary>
        /// Method: Create IO device object if one interface is connected / remove the object on the other hand.
        /// </summary>
        private const string s_IePbLinkInterfaceCreateYourIoDeviceObject = "IePbLinkInterfaceCreateYourIoDeviceObject";

        /// <summary>
        /// Method: Get the station numbers to be uploaded.
        /// </summary>
        private const string s_IePbLinkInterfaceGetStationNumbersDuringUpload = "IePbLinkInterfaceGetStationNumbersDuringUpload";

        /// <summary>
        /// IO cycle section id
        /// </summary>
        private const string s_SectionIdIOCycle = "Heading_IoCycleIePbLinkSlaves";

        /// <summary>
        /// Factor 1/32 required to get send clock time in ms
        /// </summary>
        private const float s_SendClockGetFactor = 1.0f / 32.0f;

        private IInterfaceSubmoduleIODeviceCarrierAspect m_Aspect = null;

        #endregion Fields

        #region CTOR/DTOR

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">ACF information</param>
        public AcfPnDeviceIFBaseLink(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// ACF initialization.
        /// </summary>
        /// <param name="mgr">ACF manager.</param>
        /// <remarks>Inherited from <see cref="IAcf.InitAcf"/></remarks>
        public override void InitAcf(IAcfManager mgr)
        {
            // With a null manager nothing is registered and m_Aspect stays null. The registered
            // methods dereference m_Aspect.
            if (mgr != null)
            {
                base.InitAcf(mgr);

                m_Aspect = new InterfaceSubmoduleIODeviceCarrierAspect(this.AcfManager.ConfigObject.CoreObject);

                mgr.BaseActions.RegisterMethod(s_IePbLinkInterfaceCreateYourIoDeviceObject, this.GenericMethod_CreateIoDeviceObject);
                mgr.BaseActions.RegisterMethod(s_IePbLinkInterfaceGetStationNumbersDuringUpload, this.GenericMethod_GetStationNumbersDuringUpload);
                mgr.BaseActions.RegisterMethod("PnGetDeviceAddressMode", this.GenericMethod_PnGetDeviceAddressMode);
                // The priority 7000 and the method name must match the values used to unregister
                // in PrepareRemove.
                mgr.BaseActions.RegisterMulticastMethod("IOSystemConnectionChanged", 7000, new MethodCallback(this.MethodIOSystemConnectionChanged));
                mgr.AttributeAccess.AddAnyAttribute<string>("PnStationNumbersForUpload", this.GetPnStationNumbersForUpload, this.SetPnStationNumbersForUpload);

                mgr.BaseActions.ExchangeInit += OnExchangeInit;
                mgr.BaseActions.FinalizeInit += FinalizeInit;
            }
        }

        /// <summary>
        /// This method is called by the engine if the module is to be removed from the configuration.
        /// </summary>
        public override void PrepareRemove()
        {
            AcfManager.BaseActions.UnregisterMethod(s_IePbLinkInterfaceCreateYourIoDeviceObject);
            AcfManager.BaseActions.UnregisterMethod(s_IePbLinkInterfaceGetStationNumbersDuringUpload);
            AcfManager.BaseActions.UnregisterMethod("PnGetDeviceAddressMode");
            AcfManager.BaseActions.UnregisterMulticastMethod("IOSystemConnectionChanged", 7000, new MethodCallback(this.MethodIOSystemConnectionChanged));

            AcfManager.BaseActions.ExchangeInit -= OnExchangeInit;
            AcfManager.BaseActions.FinalizeInit -= FinalizeInit;

            base.PrepareRemove();
        }

        #endregion CTOR/DTOR

        #region Private Access Methods to the attributes

        /// <summary>
        /// Gets the station numbers to be uploaded.
        /// </summary>
        /// <param name="configAttributes">The config object of the CoreAttributes.</param>
        /// <param name="attributeProperties">The attribute properties.</param>
        /// <param name="accessCode">The AccessCode of the requested Value.</param>
        /// <param name="defaultValue">The value which should be returned if no value defined.</param>
        /// <returns>The value of the attribute.</returns>
        private string GetPnStationNumbersForUpload(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, string defaultValue)
        {
            // Returns the distinct station numbers of all IO connectors, sorted ascending and
            // joined with commas and no spaces, for example "3,7,12". It returns an empty string
            // when there are none.
            StringBuilder returnValue = new StringBuilder(50);
            List<int> stationNumbersList = new List<int>();

            IList<IConfigObject> ioDevices = configAttributes.ConfigObject.GetIOConnectors();

            foreach (IConfigObject ioDevice in ioDevices)
            {
                IArrayAccess<int> stationNumbers = ioDevice.GetPnStationNumbers();

                for (int i = 0; i <= stationNumbers.CountEntries() - 1; i++)
                {
                    int value;

                    // Entries that cannot be read are skipped rather than failing the getter.
                    if (stationNumbers.TryGetValue(i, out value))
                    {
                        if (!(stationNumbersList.Contains(value)))
                        {
                            stationNumbersList.Add(value);
                        }
                    }
                }
            }

            stationNumbersList.Sort();

            foreach (int value in stationNumbersList)
            {
                if (returnValue.Length != 0)
                {
                    returnValue.Append(',');
                }

                returnValue.Append(value.ToString());
            }

            return returnValue.ToString();
        }

        /// <summary>
        /// Sets the station numbers to be uploaded.
        /// </summary>
        /// <param name="configAttributes">The config object of the CoreAttributes.</param>
        /// <param name="attributeProperties">The attribute properties.</param>
        /// <param name="accessCode">The AccessCode of the requested Value.</param>
        /// <param name="newValue">The new value of the attribute.</param>
        /// <param name="checkOnly">If true only check; if false check and set.</param>
        private void SetPnStationNumbersForUpload(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, string newValue, bool checkOnly)
        {
            if (checkOnly)
            {
                return;
            }

            // The value goes only to the transient attribute, which is created on first use. The
            // getter above computes its result from the connectors, so a value set here is
            // returned by GenericMethod_GetStationNumbersDuringUpload and not by this getter.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            configAttributes.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnStationNumbersForUploadTransient", attributeAccessCode, "");

            // If transient attribute doesn't exist, add the attribute
            if (attributeAccessCode.Code == AttributeAccessCode.AccessCode.DoesNotExist)
            {
                configAttributes.ConfigObject.AttributeAccess.AddAnyAttribute<string>("PnStationNumbersForUploadTransient", null, "", false, false);
            }

            // Update the transient attribute value
            configAttributes.ConfigObject.AttributeAccess.SetAnyAttribute<string>("PnStationNumbersForUploadTransient", newValue);
        }

        #endregion Private Access Methods to the attributes

        #region Generic methods

        /// <summary>
        /// Generic method to check if address assignment is mandatory or not.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <remarks>
        /// Attention!!! that methodData contains another arguments and strings!!!!
        /// </remarks>
        private void GenericMethod_PnGetDeviceAddressMode(IMethodData methodData)
        {
            // The default answer is the link-master address mode. It switches to the PB slave mode
            // only when a PnStationNumber argument is given and differs from the station number of
            // the first assigned IO connector.
            methodData.ReturnValue = PnDeviceSdbStrategyLinkMaster.GetDeviceAddressModeStatic();

            // address of IO devices
            if (m_Aspect.NumberOfIODevices > 0)
            {
                if (methodData.Arguments["PnStationNumber"] != null)
                {
                    int? ownStationNumber = m_Aspect.GetFirstAssignedIoConnectorOrDefault()?.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnStationNumber", new AttributeAccessCode(), 0);
                    // The argument must be a boxed int for this cast to succeed. When there is no
                    // assigned connector, ownStationNumber is null and the master mode is kept.
                    if (ownStationNumber.HasValue && (int)methodData.Arguments["PnStationNumber"] != ownStationNumber)
                    {
                        methodData.ReturnValue = PnDeviceSdbStrategyLinkPbSlave.GetDeviceAddressModeStatic();
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the current device is an Asom based S2 device
        /// </summary>
        /// <returns>true if S2, false otherwise</returns>
        private bool IsAsomBasedS2Device()
        {
            List<ICoreObject> ioSystems = ConfigObject.CoreObject.GetIOSystemsFromIODeviceInterfaceSubmodule();

            // True only with exactly two IO systems whose controllers are both Asom based. Any
            // other count gives false.
            if (ioSystems.Count == 2)
            {
                foreach (ICoreObject ioSystem in ioSystems)
                {
                    if (!ioSystem.GetConfigObject().GetControllerOfIOSystem().IsAsomBased())
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        #endregion Generic methods

        #region ACF services

        #region Consistency check

        /// <summary>
        /// Method CheckConsistencyPrepare..
        /// </summary>
        /// <param name="data"></param>
        protected override void CheckConsistencyPrepare(ICheckConsistencyMethodData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            base.CheckConsistencyPrepare(data);
            ConsistencyCheck_UpdateTime(data);

            // The update time is checked only if DP slaves are attached
            IConfigObjectCollection attachedheadModules = GetSlaveHeadmodules();

            // The link-specific update time and L-address steps run only when DP slave head
            // modules are attached.
            if (attachedheadModules != null)
            {
                if (attachedheadModules.Count > 0)
                {
                    // Check the update time of the PROFINET interface submodule of a DPV1-Slave
                    // This works only for Link (and not for PN I/O)
                    IePbLinkUtility.CheckConsistencyUpdateTimeIePbLink(data, "PnFunctionsInterfaceSubmodulesFeedback");
                    if (IsAsomBasedS2Device())
                    {
                        this.ManageExternalLAddressesForDpSlavesIfNecessary();
                    }
                }
            }

            // Check the frame class settings of the master and the slave
            foreach (ICoreObject ioDevice in m_Aspect.IoDevices)
            {
                IConfigBase ioDeviceConfigObj = ioDevice.GetConfigObject();
                // Frame classes are checked only for devices that have an IO system and a
                // controller.
                if (GetIOSystem(ioDeviceConfigObj) != null)
                {
                    IConfigBase ioController = NavigationUtilities.GetIOControllerFromIODevice(ioDeviceConfigObj);
                    IConfigObject controllerInterface = ioController?.LinkAccess.ParentObject as IConfigObject;
                    if (ioController != null)
                    {
                        ValidateFrameClass(controllerInterface, ioDeviceConfigObj, data.ConfigObject);
                    }
                }
            }
        }

        /// <summary>
        /// Update the Extended LAddresses of Slaves
        /// </summary>
        /// <param name="slaves"></param>
        private void UpdateExtendedLaddressesOfSlaves(IConfigObjectCollection slaves)
        {
            IMethodData methodData = this.ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "LAddressCreateAddressesEx";

            foreach (IConfigObject slave in slaves)
            {
                methodData.Arguments["NumberOfAddresses"] = 2;
                slave.BaseActions.CallMethod(methodData);
            }
        }

        #endregion Consistency check

        #region Methods

        /// <summary>
        /// Returns the station numbers last stored through SetPnStationNumbersForUpload.
        /// </summary>
        private void GenericMethod_GetStationNumbersDuringUpload(IMethodData methoddata)
        {
            AttributeAccessCode am = new AttributeAccessCode();
            // Returns "" while the transient attribute has not yet been written.
            methoddata.ReturnValue = methoddata.ConfigObject.AttributeAccess.GetAnyAttribute<string>("PnStationNumbersForUploadTransient", am, "");
        }

        private void GenericMethod_CreateIoDeviceObject(IMethodData methoddata)
        {
            // Only the presence of the "Create" argument matters, not its value. Any non-null
            // value creates the device, and a missing argument deletes every connected one.
            if (methoddata.Arguments["Create"] != null)
            {
                // check if an IO device object already exists, only create new one if none exists yet
                if (m_Aspect.NumberOfIODevices == 0)
                {
                    // create the IO device
                    this.CreateIODevice(methoddata.ConfigObject);

                    // refresh the IO device aspect
                    m_Aspect = new InterfaceSubmoduleIODeviceCarrierAspect(this.AcfManager.ConfigObject.CoreObject);
                }
            }
            else
            {
                // purge all connected IO device objects
                foreach (ICoreObject ioDevice in m_Aspect.IoDevices)
                {
                    // purge I/O Connector
                    methoddata.ConfigObject.PurgeIoConnectorFromConnectorsCollection(ioDevice.GetConfigObject());

                    // delete object itself from the configuration
                    ioDevice.GetConfigObject().DeleteObject();
                }
            }
        }

        #endregion Methods

        #region Consistency check methods

        /// <summary>
        /// Retrive configuration object collection for Dp slave head modules
        /// </summary>
        /// <returns></returns>
        protected IConfigObjectCollection GetSlaveHeadmodules()
        {
            return AcfPnIODeviceIePbLink.GetDpSlaveHeadmodules(this.ConfigObject);
        }

        /// <summary>
        /// Retrieve Frame data list if any
        /// </summary>
        /// <returns></returns>
        protected IPnFrameData GetFrameDataOfASlave()
        {
            IConfigObjectCollection dpSlaves = GetSlaveHeadmodules();

            if ((dpSlaves != null) && (dpSlaves.Count > 0))
            {
                // Frame data is looked up by the hash of the first DP slave head module's Id. Only
                // the first frame data entry is used.
                int ioSystemHashCode = dpSlaves[0].ConfigObject.CoreObject.Id.GetHashCode();
                IList<IPnFrameData> frameDataOfIoDevice = null;
                IConfigObject ioDevice = this.m_Aspect.GetFirstAssignedIoConnectorOrDefault()?.GetConfigObject();
                frameDataOfIoDevice = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice, ioSystemHashCode, false, null);

                if ((frameDataOfIoDevice != null) && (frameDataOfIoDevice.Count > 0))
                {
                    return frameDataOfIoDevice[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Add ConsistencyCheck for updatetime
        /// </summary>
        /// <param name="data"></param>
        private void ConsistencyCheck_UpdateTime(ICheckConsistencyMethodData data)
        {
            IConfigBase configObj = data.ConfigObject;

            if (data == null)
            {
                return;
            }

            IConfigObject parentObject = data.ConfigObject.LinkAccess.ParentObject;

            if (parentObject != null)
            {
                // In Adjustable mode the update time checks are skipped entirely. Devices without
                // a controller are skipped too. When there is no parent object, both tests are
                // bypassed and the checks still run.
                var expectedAdjustable = (IePbLinkOperatingModes)parentObject.AttributeAccess.GetAnyAttribute<int>("IePbLinkOperatingMode", new AttributeAccessCode(), 0);
                if (expectedAdjustable == IePbLinkOperatingModes.Adjustable)
                {
                    return;
                }

                if (NavigationUtilities.GetControllerOfDevice(data.ConfigObject) == null)
                {
                    return;
                }
            }

            IPnFrameData frameData = GetFrameDataOfASlave();

            if (frameData != null)
            {
                // Factor = 0 coming from default value
                float sendClock = frameData.DeviceLocalReductionRatio * frameData.SendClockFactor * s_SendClockGetFactor;

                if ((sendClock * frameData.WatchdogFactor) > 1920.0f)
                {
                    object[] messageParameters = new object[] { configObj.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).GetName(), 1920 };
                    data.SetReturnCode(configObj, ActionReturnCode.Error);
                    data.Log(configObj, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MAX_WATCHDOGTIME", new MessageCellParameters((ILocationNavigator)null, messageParameters), "MAX_WATCHDOGTIME");
                }

                IHwcnCoreObjectCollection slaveCoreObjects = (IHwcnCoreObjectCollection)configObj.HwcnBasicsFacade.LinkNavigator.GetObjects(configObj.CoreObject, Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetIODeviceConnector");
                IConfigObject ioDevice = null;
                if (slaveCoreObjects != null && slaveCoreObjects.Count > 0)
                {
                    ioDevice = m_Aspect.GetFirstAssignedIoConnectorOrDefault()?.GetConfigObject();
                }

                // Stays 0 when there is no IO device connector link or no assigned connector,
                // which skips the comparison below.
                long devUpdateTime = ioDevice == null ? 0 : ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoSdbUpdateTimeIePbLink");

                if (sendClock != 0 && frameData.UpdateTimeMode == 0 && devUpdateTime != 0)
                {
                    // Compared in raw 1/32 ms units, not in ms. The message shows both values
                    // converted to ms. For example, devUpdateTime 64 against 1 × 32 is reported as
                    // 2 ms versus 1 ms.
                    if ((frameData.DeviceLocalReductionRatio * frameData.SendClockFactor) != devUpdateTime)
                    {
                        IConfigBase member = configObj.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                        object[] messageParameters = new object[3];
                        messageParameters[0] = member.GetName();
                        messageParameters[1] = devUpdateTime * s_SendClockGetFactor;
                        messageParameters[2] = sendClock;
                        data.SetReturnCode(configObj, ActionReturnCode.Warning);
                        data.Log(configObj, "PnFunctionsSLCCytato", "CC_SLC_UPDATETIME_CHANGED_AUTOMATICALLY", new MessageCellParameters((ILocationNavigator)null, messageParameters), "MAX_WATCHDOGTIME");
                    }
                }
            }
        }

        #endregion Consistency check methods

        #region Edit action

        /// <summary>
        /// Called in case of the Edit action (prepare phase)
        /// </summary>
        /// <param name="sequenceNumber">the index of the method to be called</param>
        /// <param name="data">the current data context</param>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            IEditActionData editData = data as IEditActionData;

            if (editData != null)
            {
                IServiceProvider serviceProvider = (IServiceProvider)editData.CustomArguments["WorkingContextProvider"];

                // Collects menus to be propagated to hw devices
                IList<string> menuIds = new List<string> { "ParameterRealtimeSettingsMenu",
                                                                  "ParameterInterfaceOptionsMenu",
                                                                  "ParameterMediaRedundancyMenu"
                };

                new PnIOIFDecentralIePbLinkPvc(serviceProvider, data.CurrentObject, s_DeviceDialogName, menuIds).Initialize(editData);
            }
        }

        #endregion Edit action

        #region Printing action

        /// <summary>
        /// ProcessPrintAnchor processes the print methods invoked in the
        /// printing anchor phase and will add the Hardware Catalog properties, DCP properties
        /// and tag information to the print section.
        /// </summary>
        /// <param name="methodData">
        /// The method data passed as an argument for printing methods
        /// </param>
        protected override void ProcessPrintAnchor(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // Get the printAction item and printSection from the methodData
            IActionDataPrintItem printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            IPrintingSection rootPrintSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            base.ProcessPrintAnchor(methodData);

            if ((printItem != null) && (rootPrintSection != null))
            {
                this.AddIoCyclePropertyPageIePbLink(printItem, rootPrintSection);
            }
        }

        /// <summary>
        /// Gets the Update time value in ms
        /// </summary>
        protected float GetUpdateTimeIePbLink(IConfigBase interfaceSubmodule)
        {
            IConfigObject deviceObject = interfaceSubmodule.LinkAccess.ParentObject;

            if (deviceObject != null)
            {
                IConfigObject headModule = m_Aspect.GetFirstAssignedIoConnectorOrDefault()?.GetConfigObject();
                if (headModule != null)
                {
                    if (deviceObject.IsInGatewayOnlyMode())
                    {
                        // Gateway-only mode reports 0. The method also returns 0 when there is no
                        // head module, no IO device or no frame data.
                        return 0;
                    }

                    if (m_Aspect.NumberOfIODevices > 0)
                    {
                        var updateTimeMode = (PnUpdateTimeMode)headModule.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeModeIePbLink");

                        if (updateTimeMode == PnUpdateTimeMode.Adjustable)
                        {
                            // Adjustable mode returns the user value scaled to ms. For example,
                            // 128 gives 4 ms.
                            return Convert.ToSingle(headModule.AttributeAccess.GetAnyAttribute<long>("PnIoUserAdjustedUpdTimeIePbLink") * s_SendClockGetFactor, CultureInfo.InvariantCulture);
                        }

                        List<IPnFrameData> frameData = PnIOIFDecentralIePbLinkBLWrapper.GetFrameDataOfSlaves(headModule);
                        if (frameData != null && frameData.Count > 0)
                        {
                            // SendClockFactor/32 × ReductionRatio. For example, 32/32 × 2 gives 2
                            // ms.
                            float updateTime = Convert.ToSingle(frameData[0].SendClockFactor * s_SendClockGetFactor * frameData[0].DeviceLocalReductionRatio, CultureInfo.InvariantCulture);

                            // value of PnDeviceLocalReductionRatioIePbLink not filled in frame data when DeviceLocalReductionRatio is 0
                            if (frameData[0].DeviceLocalReductionRatio == 0 && updateTimeMode == PnUpdateTimeMode.FactorDependent)
                            {
                                // In this case the attribute value is returned directly, without
                                // the 1/32 factor.
                                updateTime = headModule.AttributeAccess.GetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink");
                            }

                            return updateTime;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Adds IO cycle property page
        /// </summary>
        /// <param name="printItem">printItem</param>
        /// <param name="rootPrintSection">rootPrintSection</param>
        private void AddIoCyclePropertyPageIePbLink(IActionDataPrintItem printItem, IPrintingSection rootPrintSection)
        {
            // fetch the print action argument
            IPrintActionData data = printItem.ActionData as IPrintActionData;

            // add a new resource manager
            ResourceManager resources = new ResourceManager("Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions", typeof(PNFunctions).Assembly);

            // Return if this is not RealtimeSettings page.
            if (!(rootPrintSection.Name.Contains("ParameterRealtimeSettingsMenu_printing") ||
                rootPrintSection.Name.Contains(resources.GetString(s_RealtimeSettingsResourceEntry, data.Culture))))
            {
                return;
            }

            // Rename the section "ParameterRealtimeSettingsMenu_printing" into "Realtime settings"-
            rootPrintSection.SetSectionValues(resources.GetString(s_RealtimeSettingsResourceEntry, data.Culture), rootPrintSection.SortIndex, PrintingSectionStyle.HeadingWithValue);

            // variables to hold the property name, value and description.
            string propName = string.Empty;
            string propValue = string.Empty;
            string propDesc = string.Empty;
            string propUnit = string.Empty;

            // get the IO Connector
            IConfigBase ioConnector = this.ConfigObject.GetIODeviceIOSystemConnector();

            // get the IO Cycle section
            IPrintingSection ioCycleSection = rootPrintSection.GetSubSection(s_SectionIdIOCycle);
            if (ioCycleSection == null)
            {
                ioCycleSection = rootPrintSection.AddSubSection(s_SectionIdIOCycle, resources.GetString(s_SectionIdIOCycle, data.Culture), 1, PrintingSectionStyle.HeadingWithValue);
            }

            if (ioCycleSection != null)
            {
                // create the update time subsection
                IPrintingSection sectionUpdateTime = ioCycleSection.GetSubSection(s_UpdateTimeSectionId);
                if (sectionUpdateTime == null)
                {
                    sectionUpdateTime = ioCycleSection.AddSubSection(s_UpdateTimeSectionId, resources.GetString(s_UpdateTimeResourceEntry, data.Culture), 2, PrintingSectionStyle.HeadingWithValue);
                    if (sectionUpdateTime == null)
                    {
                        // If the update time subsection cannot be created, the watchdog subsection
                        // is skipped as well.
                        return;
                    }
                }

                var updateTimeMode = (PnUpdateTimeMode)ioConnector.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeModeIePbLink");

                if (updateTimeMode == PnUpdateTimeMode.Automatic)
                {
                    propName = "AutomaticUpdateTimeIePbLinkRadioButton";
                    propValue = Boolean.TrueString;
                    propDesc = resources.GetString("Heading_UpdateTimeAutomatic", data.Culture);
                    // Each property is added only when it is missing, so printing the same section
                    // again adds no duplicates. The order arguments fix the order in which the
                    // properties are printed.
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, null, 1, false);
                    }

                    propName = "AutomaticUpdateIePbLinkTimeTextBox";
                    // ToString("0.000") uses the current thread culture, so the decimal separator
                    // follows the user's culture.
                    propValue = GetUpdateTimeIePbLink(this.ConfigObject).ToString("0.000");
                    propDesc = resources.GetString(s_UpdateTimeResourceEntry, data.Culture);
                    propUnit = resources.GetString("Heading_Ms", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, propUnit, 2, false);
                    }

                    propName = "AdjustableUpdateTimeIePbLinkRadioButton";
                    propValue = Boolean.FalseString;
                    propDesc = resources.GetString("Heading_UpdateTimeAdjustable", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, null, 3, false);
                    }
                }
                else
                {
                    propName = "AutomaticUpdateTimeIePbLinkRadioButton";
                    propValue = Boolean.FalseString;
                    propDesc = resources.GetString("Heading_UpdateTimeAutomatic", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, null, 1, false);
                    }

                    propName = "AdjustableUpdateTimeIePbLinkRadioButton";
                    propValue = Boolean.TrueString;
                    propDesc = resources.GetString("Heading_UpdateTimeAdjustable", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, null, 2, false);
                    }

                    propName = "AdjustableUpdateTimeIePbLinkComboBox";
                    propValue = GetUpdateTimeIePbLink(this.ConfigObject).ToString("0.000");
                    propDesc = resources.GetString(s_UpdateTimeResourceEntry, data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, null, 3, false);
                    }

                    propName = "FactorDepUpdateTimeIePbLinkCheckBox";
                    propValue = Convert.ToBoolean(updateTimeMode == PnUpdateTimeMode.FactorDependent).ToString();
                    propDesc = resources.GetString("Heading_UpdateTimeFactorDependent", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, null, 4, false);
                    }
                }

                // create the Watchdog subsection
                sectionUpdateTime = ioCycleSection.GetSubSection(s_WatchdogSectionId);
                if (sectionUpdateTime == null)
                {
                    sectionUpdateTime = ioCycleSection.AddSubSection(s_WatchdogSectionId, resources.GetString(s_WatchdogResourceEntry, data.Culture), 3, PrintingSectionStyle.HeadingWithValue);
                }

                if (sectionUpdateTime != null)
                {
                    // add the watchdog factor
                    propName = "WatchdogFactorIePbLinkComboBox";
                    long watchdogFactor = ioConnector.AttributeAccess.GetAnyAttribute<long>("PnWatchdogFactorIePbLink");
                    propValue = watchdogFactor.ToString();
                    propDesc = resources.GetString("Heading_WatchdogFactorPre", data.Culture);
                    propUnit = resources.GetString("Heading_WatchdogFactorPost", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, propUnit, 1, false);
                    }

                    // add the watchdog time
                    propName = "WatchdogIePbLinkTextBox";
                    // Watchdog time = update time × watchdog factor. For example, 2 ms × 3 prints
                    // as 6.000.
                    propValue = (this.GetUpdateTimeIePbLink(this.ConfigObject) * Convert.ToSingle(watchdogFactor)).ToString("0.000");
                    propDesc = resources.GetString("Heading_Watchdog", data.Culture);
                    propUnit = resources.GetString("Heading_Ms", data.Culture);
                    if (sectionUpdateTime.GetProperty(propName) == null)
                    {
                        sectionUpdateTime.AddProperty(propName, propDesc, propValue, propUnit, 2, false);
                    }
                }
            }
        }

        #endregion Printing action

        #endregion ACF services

        #region Overrides
        /// <summary>
        /// This method will be invoked to create IO Device.
        /// </summary>
        /// <param name="currentObject">current configObject.</param>
        /// <remarks>Overrided because the IODeviceManager changes the PnIoFrameClass to RT.</remarks>
        protected override void CreateIODevice(IConfigBase currentObject)
        {
            IIODeviceManager ioDeviceManager = currentObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager") as IIODeviceManager;
            IIODeviceManagerContext iIODeviceManagerContext = new IODeviceManagerContext();
            iIODeviceManagerContext.AddParameter(IODeviceManagerContextParameter.IsDecentralInterface, true);
            iIODeviceManagerContext.AddParameter(IODeviceManagerContextParameter.IsIEPBLink, true);
            ioDeviceManager.OnIODeviceCreation(currentObject, iIODeviceManagerContext);
        }

        /// <summary>
        /// Is called when any IO controller is connected to the interface
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The MPs(CPU, CPM) interface module.</param>
        /// <param name="controllerInterface">Created IO Device.</param>
        /// <param name="ioDevice">IO Controller to which the IO Device is attached.</param>
        protected override void OnConnectedToIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase controllerInterface, IConfigBase ioDevice)
        {
            IConfigObject deviceObject = this.AcfManager.LinkAccess.ParentObject;
            IConfigObject dpMasterSubmodule = deviceObject is IConfigObject ? deviceObject.GetDpMasterSubmodule() : null;
            IConfigObject node = dpMasterSubmodule == null ? null : dpMasterSubmodule.ConfigObject.GetNode(0);
            // Only a node of type 2 is switched to type 1. It is disconnected from its subnet
            // first. Subtype is stored as the string "1".
            if (node != null && node.GetNodeType() == 2)
            {
                if (node.GetSubnet() != null)
                {
                    IMethodData methodData = node.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    methodData.Name = "DisconnectFromSubnet";
                    node.BaseActions.CallMethod(methodData);
                }

                node.AttributeAccess.SetAnyAttribute<int>("NodeType", 1);
                node.AttributeAccess.SetAnyAttribute<string>("Subtype", 1.ToString());
            }

            if (deviceObject != null)
            {
                // Connecting to an IO system turns Adjustable into NonAdjustable, which re-enables
                // the update time checks in ConsistencyCheck_UpdateTime.
                if (deviceObject.AttributeAccess.GetAnyAttribute<uint>("IePbLinkOperatingMode") == (uint)BusinessLogic.Constants.AttributeValues.IePbLinkOperatingModes.Adjustable)
                {
                    deviceObject.AttributeAccess.SetAnyAttribute<uint>("IePbLinkOperatingMode", (uint)BusinessLogic.Constants.AttributeValues.IePbLinkOperatingModes.NonAdjustable);
                }
            }

            base.OnConnectedToIOSystem(deviceInterfaceSubmodule, controllerInterface, ioDevice);
            this.AssignToNewAddressContainer();
            // ReOrderStationNumbers returns without changes while the IO device has no linked IO
            // system.
            this.ReOrderStationNumbers(ioDevice);
            NotifyLinkRefreshMastersystemNumber();
            this.ManageExternalLAddressesForDpSlavesIfNecessary();
            if (Subtype.Get(deviceInterfaceSubmodule).IWLAN)
            {
                this.AddMaxNumberWlanLinksPerSegmentToIoSystem(deviceInterfaceSubmodule);
            }
        }

        /// <summary>
        /// Is called when an IO controller is disconnected from the interface.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The MPs(CPU, CPM) interface module.</param>
        /// <param name="ioDevice">IO Controller to which the IO Device is attached.</param>
        protected override void OnDisconnectedFromIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase ioDevice)
        {
            base.OnDisconnectedFromIOSystem(deviceInterfaceSubmodule, ioDevice);
            this.AssignToNewAddressContainer();
        }

        /// <summary>
        /// Notify DP Master to refresh the master system number
        /// </summary>
        private void NotifyLinkRefreshMastersystemNumber()
        {
            IConfigObject interfaceSubmodule = AcfManager.LinkAccess.ParentObject;
            if (interfaceSubmodule != null)
            {
                IConfigObject dpMasterSubModule = interfaceSubmodule.GetDpMasterSubmodule();
                if (dpMasterSubModule != null)
                {
                    IMethodData methodData = dpMasterSubModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    methodData.Name = "LinkRefreshMastersystemNumber";
                    dpMasterSubModule.BaseActions.CallMethod(methodData);
                }
            }
        }

        /// <summary>
        /// Should be triggered whenever something changed that requires an adapt of external LAddresses to be checked or performed
        /// </summary>
        private void ManageExternalLAddressesForDpSlavesIfNecessary()
        {
            IConfigObject parent = this.AcfManager.LinkAccess.ParentObject;
            if (parent != null)
            {
                IConfigObject dpMasterSubModule = parent.GetDpMasterSubmodule();
                if (dpMasterSubModule != null)
                {
                    IMethodData methodData = dpMasterSubModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    methodData.Name = "ManageExternalLAddressesForDpSlaves";
                    dpMasterSubModule.BaseActions.CallMethod(methodData);
                }
            }
        }

        /// <summary>
        /// Gets the Attributes from IO-Device which is not represented by DPV1 parameters and builds a back pack using the values for PROFINET specific parameters.
        /// </summary>
        /// <param name="backPackAttributes"> The back pack attributes in which the PROFINET relevant information are packed.</param>
        protected override void GetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            if (backPackAttributes == null)
            {
                throw new ArgumentNullException("backPackAttributes");
            }

            IConfigObject ioDevice = m_Aspect.GetNotEsObjectOnlyIoConnector()?.GetConfigObject();

            if (m_Aspect.NumberOfIODevices > 0)
            {
                // Dictionary.Add throws if key 1032 already exists. This entry is added before the
                // base class adds its own entries. The value is the mode byte written as a decimal
                // string.
                backPackAttributes.Add(
                    1032L,
                    ioDevice.AttributeAccess.GetAnyAttribute<byte>
                    ("PnUpdateTimeModeIePbLink", new AttributeAccessCode(), 0).ToString());
            }

            base.GetBackPackStuffIfAny(ref backPackAttributes);
        }

        /// <summary>
        /// Passes the all information which are not represented by DPV1-Parameters from backpack to IO-Device
        /// </summary>
        /// <param name="backPackAttributes">The back pack attributes in which the PROFINET link information are packed.</param>
        protected override void SetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            // The dictionary is passed by ref, so the base call may replace it. The null check
            // therefore comes after the base call.
            base.SetBackPackStuffIfAny(ref backPackAttributes);
            if (backPackAttributes == null)
            {
                throw new ArgumentException("backPackAttributes has been set to null");
            }

            string backpackEntry;

            if (backPackAttributes.TryGetValue(1032L, out backpackEntry))
            {
                ICoreObject ioDevice = m_Aspect.GetFirstAssignedIoConnectorOrDefault();
                if (ioDevice == null)
                {
                    return;
                }

                // Convert.ToByte throws on text that is not a number from 0 to 255.
                ioDevice.GetConfigObject().AttributeAccess.SetAnyAttribute<byte>("PnUpdateTimeModeIePbLink", Convert.ToByte(backpackEntry));
            }
        }
        #endregion Overrides
        #region Exchange handling

        /// <summary>
        /// Method Exchange validation
        /// </summary>
        /// <param name="stepNo"></param>
        /// <param name="data"></param>
        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            // The cast chain expects itemized exchange data with a target item. A missing item
            // ends in an exception.
            IExchangeActionData eaData = (IExchangeActionData)(((IItemizedActionData)(IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.Target) as IActionDataExchangeItem).ActionData;

            if ((eaData.GetRoles(eaData.CurrentObject) & ActionObjectRoles.Target) != 0)
            {
                foreach (ICoreObject ioDevice in m_Aspect.IoDevices)
                {
                    ICoreObject ioSystem = this.GetIOSystem(ioDevice);
                    ICoreObject controllerIfSubmodule = ioDevice.GetIOControllerConnectorFromIODeviceConnector();

                    if (ioSystem != null && controllerIfSubmodule != null)
                    {
                        IConfigObject controllerInterface = controllerIfSubmodule.GetParent().GetConfigObject();
                        this.ValidateFrameClass(controllerInterface, ioDevice.GetConfigObject(), eaData.CurrentObject);
                    }
                }
            }
        }

        /// <summary>
        /// ExchangeInit registers the pasting and deletion only activities
        /// (in our case the registration and calling to NotifyOtherObjects)
        /// for the last sequence point i.e the post processing of the exchange operation.
        /// </summary>
        /// <param name="sender">the sender o the event.</param>
        /// <param name="eventArgs">the event args. This has the exchange data </param>
        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IExchangeActionData data = (IExchangeActionData)eventArgs.ActionData;
            ActionObjectRoles roles = data.GetRoles(data.CurrentObject);
            // The post-exchange frame class check is registered only for a real run (not
            // check-only) on an object in the Target role.
            if (!(eventArgs.ActionManager.IsCheckOnly) &&
                ((roles & (ActionObjectRoles.Target)) == ActionObjectRoles.Target))
            {
                eventArgs.ActionManager.RegisterForStep((int)ExchangeActionStepNo.ModuleSpecific, ExchangePostExchange);
            }
        }
        #endregion Exchange handling

        /// <summary>
        /// Method FinalizeInit registers the method FinalizeMain in FinalisInit()
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="args">the args associated with the event</param>
        private void FinalizeInit(object sender, ActionInitEventArgs args)
        {
            // FinalizeMain runs only for Paste and CreatePaste.
            if ((args.ActionData.ActionMode & (ActionModes.CreatePaste | ActionModes.Paste)) != 0)
            {
                args.ActionManager.RegisterForStep((int)FinalizeActionStepNo.MainFunctions, FinalizeMain);
            }
        }

        /// <summary>
        /// Method FinalizeMain is the call back-method to FinalisInit()
        /// </summary>
        /// <param name="stepNo">the step number for the callback</param>
        /// <param name="data">the currententextData</param>
        private void FinalizeMain(int stepNo, IActionData data)
        {
            IConfigObject deviceInterfaceSubmodule = data.CurrentObject.ConfigObject;
            if (Subtype.Get(deviceInterfaceSubmodule).IWLAN)
            {
                this.AddMaxNumberWlanLinksPerSegmentToIoSystem(deviceInterfaceSubmodule);
            }
        }

        /// <summary>
        /// Validates whether the system transistion time class setting of the master and the slave match
        /// If they don't the slave setting would be changed to the master's setting
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The CPU's interface submodule</param>
        /// <param name="ioDevice">The IO Device</param>
        /// <param name="deviceInterfaceSubmodule">The IO Device's interface submodule</param>
        private void ValidateFrameClass(IConfigObject controllerInterfaceSubmodule, IConfigBase ioDevice, IConfigBase deviceInterfaceSubmodule)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // A missing frame class attribute is treated as RT class 1.
            PnIoFrameClass ioDeviceFrameClass = (PnIoFrameClass)ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", code, (long)PnIoFrameClass.Rt_Class_1);
            List<PnIoFrameClass> supportedFrameClassList = Utility.GetIntersectionOfSupportedFrameClasses(controllerInterfaceSubmodule, deviceInterfaceSubmodule);

            // IRT frame class is set: it has to be supported
            if (ioDeviceFrameClass == PnIoFrameClass.Rt_Class_2_Acylic || ioDeviceFrameClass == PnIoFrameClass.Rt_Class_3)
            {
                // ... but if not, reset to RT
                if (!supportedFrameClassList.Contains(ioDeviceFrameClass))
                {
                    ioDevice.AttributeAccess.SetAnyAttribute<long>("PnIoFrameClass", (long)PnIoFrameClass.Rt_Class_1);
                }
            }
            else // setting for RT frame class
            {
                // upgrade to IRT if CPU supports it and we don't enforce RTClass1 framing
                if (supportedFrameClassList.Contains(PnIoFrameClass.Rt_Class_2_Acylic)
                    && !deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnioForceUseClass1FramesForIoDevice"))
                {
                    ioDevice.AttributeAccess.SetAnyAttribute<long>("PnIoFrameClass", (long)PnIoFrameClass.Rt_Class_2_Acylic);
                }
            }
        }

        /// <summary>
        /// Reassign all logical addresses to the proper address containers
        /// </summary>
        private void AssignToNewAddressContainer()
        {
            IConfigObject config = this.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            if (config == null)
            {
                return;
            }

            // The master system's registration is updated first, then the whole device item tree
            // of the link.
            IConfigObject dpMasterSubmodule = config.GetDpMasterSubmodule();
            if (dpMasterSubmodule != null)
            {
                IConfigObject master = dpMasterSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem);
                if (master != null)
                {
                    IMethodData method = master.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                    if (method != null)
                    {
                        method.Name = "UpdateAddressRegistration";
                        master.BaseActions.CallMethod(method);
                    }
                }
            }

            LogicalAddressesAssignToNewAddressContainer(config);
        }

        /// <summary>
        /// Reassign logical addresses of a link or a slave or go deeper in case of device items to the proper address container
        /// </summary>
        /// <param name="linkModule">the module: could be the Link or a slave or device item</param>
        private static void LogicalAddressesAssignToNewAddressContainer(IConfigObject linkModule)
        {

            // Depth first: each module is updated before its child device items. Every child must
            // be an IConfigObject.
            IMethodData method = linkModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            if (method != null)
            {
                method.Name = "UpdateAddressRegistration";
                linkModule.BaseActions.CallMethod(method);
            }

            foreach (object deviceItem in linkModule.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems))
            {
                LogicalAddressesAssignToNewAddressContainer((IConfigObject)deviceItem);
            }
        }

        /// <summary>
        /// Gets the IO system for this IO device and slave
        /// </summary>
        /// <param name="ioDevice">the IO device part</param>
        /// <returns>the IO system</returns>
        private IConfigObject GetIOSystem(IConfigBase ioDevice)
        {
            // Both overloads follow the HeadModuleToMastersystem link and return null when the
            // device has no master system.
            return ioDevice.LinkAccess.GetLinkedObject((int)DeviceItemData.HeadModuleToMastersystem);
        }

        /// <summary>
        /// Gets the IO system for this IO device and slave
        /// </summary>
        /// <param name="ioDevice">the IO device part</param>
        /// <returns>the IO system</returns>
        private ICoreObject GetIOSystem(ICoreObject ioDevice)
        {
            return ioDevice.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
        }

        /// <summary>
        /// Calculate the station numbers of all DP slaves in an IO system
        /// </summary>
        /// <param name="ioDevice">the IO device of this interface submodule</param>
        private void ReOrderStationNumbers(IConfigBase ioDevice)
        {
            IConfigObject ioSystem = this.GetIOSystem(ioDevice);
            if (ioSystem == null)
            {
                return;
            }

            IMethodData method = ioSystem.ConfigObject.HwcnBasicsFacade.CreateMethodData();

            method.Name = "GenerateStationNumber";
            method.Arguments["IOSystem"] = ioSystem;
            method.Arguments["DeviceInterfaceSubmodule"] = this.AcfManager;
            if (!ioSystem.ConfigObject.BaseActions.CallMethod(method))
            {
                return;
            }

            // This is the same list object held in the method arguments, so the Add calls below
            // change that list in place.
            List<int> numbers = (List<int>)method.Arguments["ValueList"];
            int min = (int)method.Arguments["RangeMin"];
            int max = (int)method.Arguments["RangeMax"];

            // make sure that the own station number is handled properly, was added by Returnvalue
            if (m_Aspect.NumberOfIODevices > 0)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                ICoreObject ioDev = m_Aspect.GetFirstAssignedIoConnectorOrDefault();
                if (ioDev != null)
                {
                    int stationNumber = ioDev.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnStationNumber", code, 0);
                    if (code.IsOkay)
                    {
                        // The interface's own station number is marked as used, so no slave is
                        // given it.
                        numbers.Add(stationNumber);
                    }
                }
            }

            IConfigObject config = this.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            if (config == null)
            {
                return;
            }

            IConfigObject dpMasterSubmodule = config.GetDpMasterSubmodule();
            if (dpMasterSubmodule == null)
            {
                return;
            }

            IConfigObject master = dpMasterSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem);
            if (master == null)
            {
                return;
            }

            IConfigObjectCollection connections = master.LinkAccess.GetLinkedObjects((int)MastersystemData.HeadModules);
            List<IConfigObject> hwVersionOnly = new List<IConfigObject>();
            foreach (IConfigObject connection in connections)
            {
                int station = connection.GetPnStationNumberOfDpSlave();
                if (!numbers.Contains(station) && station >= min && station <= max)
                {
                    // Writes the number the slave already has, which stores it in PnStationNumber.
                    // It is then added to the used list, so later slaves see it as taken.
                    connection.AttributeAccess.SetAnyAttribute<int>("PnStationNumber", station);
                    numbers.Add(station);
                }
                else
                {
                    hwVersionOnly.Add(connection);
                }
            }

            // all slaves with stationnumbers out of range or already used have to get a new station number
            foreach (IConfigObject connection in hwVersionOnly)
            {
                bool set = false;
                for (int index = min; index <= max; ++index)
                {
                    if (!numbers.Contains(index))
                    {
                        connection.AttributeAccess.SetAnyAttribute<int>("PnStationNumber", index);
                        // Set only when a slave is renumbered inside the range, not in the
                        // overflow case below.
                        connection.AttributeAccess.SetAnyAttribute<bool>("DpPbAddressAsPnStationNumber", false);
                        numbers.Add(index);
                        set = true;
                        break;
                    }
                }

                // could not find any station number left in range
                if (!set)
                {
                    // Starts at -1, so with an empty list the overflow number becomes 0.
                    int max1 = -1;
                    for (int index = 0; index < numbers.Count; ++index)
                    {
                        if (numbers[index] > max1)
                        {
                            max1 = numbers[index];
                        }
                    }

                    connection.AttributeAccess.SetAnyAttribute<int>("PnStationNumber", max1 + 1);
                    numbers.Add(max1 + 1);
                }
            }
        }

        /// <summary>
        /// Called on add an IO device, adds the attribute PnMaxNumberWlanlinksPerSegment to the IO system if it is missing
        /// Default value 64
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The MPs(CPU, CPM) interface module.</param>
        private void AddMaxNumberWlanLinksPerSegmentToIoSystem(IConfigBase deviceInterfaceSubmodule)
        {
            IConfigBase ioSystem = PnNavigationUtility.GetIOSystemOfIODevice(deviceInterfaceSubmodule.GetIODevice());
            if (ioSystem == null)
            {
                return;
            }

            AttributeAccessCode code = new AttributeAccessCode();
            ioSystem.AttributeAccess.GetAnyAttribute<int>("PnMaxNumberWlanlinksPerSegment", code);
            if (code.IsOkay)
            {
                return;
            }

            // The default of 64 is added only when the attribute does not exist. Other failure
            // codes leave the IO system unchanged.
            if (code.Code == AttributeAccessCode.AccessCode.DoesNotExist)
            {
                const int _C_DEFAULT_MAX_NUMBER_LINKS = 64;
                ioSystem.AttributeAccess.AddAnyAttribute<int>("PnMaxNumberWlanlinksPerSegment",
                    "PnMaxNumberWlanlinksPerSegment",
                    _C_DEFAULT_MAX_NUMBER_LINKS, false, true);
            }
        }

        /// <summary>
        /// Copy the exchange actions
        /// </summary>
        /// <param name="exchangeActionData"></param>
        /// <param name="exchangeActionManager"></param>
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
            if (!exchangeActionManager.IsCheckOnly)
            {
                // The WLAN attribute is added only in a real run (not check-only) when the object
                // is a Target or a DropTarget.
                if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.Target) != 0 ||
                    (exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.DropTarget) != 0)
                {
                    if (Subtype.Get(exchangeActionData.CurrentObject).IWLAN)
                    {
                        this.AddMaxNumberWlanLinksPerSegmentToIoSystem(exchangeActionData.CurrentObject);
                    }
                }
            }

            base.ProcessExchangeAction(exchangeActionData, exchangeActionManager);
        }

        /// <summary>
        /// Additional funtionality to set IO device parameters on device side
        /// </summary>
        /// <param name="methodData">The method data.</param>
        protected override void GenericMethodSetIoDevParam(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            bool isLink = true;
            object paramValue = methodData.Arguments["StationNumber"];

            if (paramValue != null)
            {
                // The argument must hold a boxed uint, because unboxing it straight to int would
                // throw InvalidCastException. The unchecked cast then turns values above
                // int.MaxValue into negative station numbers.
                int stationNumber = (int)(uint)paramValue;

                if (m_Aspect.NumberOfIODevices > 0)
                {
                    ICoreObject ioDev = m_Aspect.GetFirstAssignedIoConnectorOrDefault();
                    // If the connector has no station number attribute, -1 is returned, so any
                    // given station number then counts as not the link. If there is no connector,
                    // the value is null and isLink stays true.
                    int? notDefault = ioDev?.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnStationNumber", new AttributeAccessCode(), -1);
                    if (notDefault != null && stationNumber != notDefault)
                    {
                        isLink = false;
                    }
                }
            }

            Dictionary<uint, byte[]> data = methodData.Arguments["DataRecords"] as Dictionary<uint, byte[]>;

            SetIoDevParamData(isLink, data, this.ConfigObject);
        }

        internal void SetIoDevParamData(bool isLink, object dataRecords, IConfigObject interfaceSubmodule)
        {
            Dictionary<uint, byte[]> recordDict = dataRecords as Dictionary<uint, byte[]>;

            // A null argument or an argument that is not a dictionary changes nothing. Record keys
            // other than the three handled here are ignored.
            if (recordDict != null)
            {
                foreach (KeyValuePair<uint, byte[]> records in recordDict)
                {
                    switch (records.Key)
                    {
                        // PNIO_S7_PROPERTIES0_REC
                        case 0x3060:
                            if (records.Value != null && records.Value.Length >= 8)
                            {
                                // Only records of at least 8 bytes are read, and their first 8
                                // bytes are dropped. A record of exactly 8 bytes gives an empty
                                // array to IoDevicePropertiesStruct.
                                byte[] record = new byte[records.Value.Length - 8]; // extract the first 8 bytes
                                Array.Copy(records.Value, 8, record, 0, record.Length);
                                IoDevicePropertiesStruct ioDevPro = new IoDevicePropertiesStruct(record);
                                if (isLink)
                                {
                                    interfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnIoDeviceFSUPriority", ioDevPro.AcceleratedStartupProcedure);
                                }
                            }

                            break;

                        // PNIO_S7_COMMUNICATION_REC
                        case 0x3100:
                            if (isLink)
                            {
                                // Builds a fixed 64-byte buffer. The first 16-bit field holds 64,
                                // bytes 4..23 come from source bytes 8..27, and bytes 36..39 come
                                // from source bytes 28..31. Every other byte stays zero, so the
                                // source record must be at least 32 bytes long.
                                byte[] rgCommunication = new byte[64];
                                Transformator.Write16(rgCommunication, 0, 64);  // data length = 64

                                // build the real PnIoCommunicationStruct with only 64 bytes size
                                Array.Copy(records.Value, 8, rgCommunication, 4, 20);
                                Array.Copy(records.Value, 28, rgCommunication, 36, 4);

                                CommunicationStruct commPro = new CommunicationStruct(rgCommunication);

                                CoreBlob aruuid = new CoreBlob(commPro.ARUuid);

                                interfaceSubmodule.AttributeAccess.SetAnyAttribute<CoreBlob>("PnIoArUuid", aruuid);
                            }

                            break;

                        // PNIO_S7_IOCR0_REC
                        case 0x3102:
                            if ((records.Value != null) && (records.Value.Length >= 10))
                            {
                                // Drops the first 2 bytes. Position 6 in this array is therefore
                                // byte 8 of the downloaded record, and InterpretIOCRData reads the
                                // block count from there. For example, a 10-byte record gives an
                                // 8-byte array.
                                byte[] iocrRecord = new byte[records.Value.Length - 2]; // extract the data except first 2 bytes (not needed i.e. PNIORecordFormat)
                                Array.Copy(records.Value, 2, iocrRecord, 0, iocrRecord.Length);
                                for (int i = 0; i < 6; i++) // reset objectUUID
                                {
                                    iocrRecord[i] = 0;
                                }

                                this.InterpretIOCRData(interfaceSubmodule, iocrRecord, isLink);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Interprets IOCR properties and update settings
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule of the Device</param>
        /// <param name="data">Data block</param>
        /// <param name="isLink"></param>
        public void InterpretIOCRData(IConfigObject interfaceSubmodule, byte[] data, bool isLink)
        {
            if (data != null)
            {
                BlobCreator backToDataRecord = new BlobCreator(data);
                backToDataRecord.BigEndian = true;
                // The counts and lengths are read big-endian. The number of IOCR blocks is the
                // 16-bit value at offset 6, just after the 6 zeroed bytes.
                backToDataRecord.Index = 6;
                UInt16 numberOfIoCrBlocks = (UInt16)backToDataRecord.DeSerializeShort();

                for (int k = 0; k < numberOfIoCrBlocks; k++)
                {
                    UInt16 IOCRBlockLength = (UInt16)backToDataRecord.DeSerializeShort();
                    // Steps back over the length just read, so each block handed to
                    // InterpretCRBlock starts with its own length field. IOCRBlockLength therefore
                    // counts the bytes from that field on.
                    backToDataRecord.Index -= 2;

                    // for each entry check the service type SendClockFactor and watchdogFactor
                    byte[] currentIOCRBlock = backToDataRecord.DeSerializeByteArrayOfKnownSize(IOCRBlockLength);
                    this.InterpretCRBlock(interfaceSubmodule, currentIOCRBlock, isLink);
                }
            }
        }

        /// <summary>
        /// Interprets the CRBlock to update the watch dog factor and the service type SendClockFactor
        /// </summary>
        /// <param name="interfaceSubmodule">Interface Submodule of the Device</param>
        /// <param name="data">CRBlock data to interpret</param>
        /// <param name="isLink"></param>
        public void InterpretCRBlock(IConfigObject interfaceSubmodule, byte[] data, bool isLink)
        {
            if (data != null)
            {
                IOCREntryStruct currentIOCRStruct = new IOCREntryStruct(data);

                // IOCR blocks of any other type are ignored.
                if (currentIOCRStruct.IOCRType == 0x01)
                {
                    // Only input data for CPU
                    // Fetch the interface submodule of the iodevice via the iosystem
                    IConfigBase ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodule);

                    int watchDogFactor = currentIOCRStruct.WatchDogFactor;
                    // isLink chooses which attribute family is written. When it is true the PnIo*
                    // names are used, and when it is false the *IePbLink names are used. The same
                    // choice applies to the update time attributes below.
                    ioDevice.AttributeAccess.SetAnyAttribute<long>(isLink ? "PnIoWatchdogFactor" : "PnWatchdogFactorIePbLink", watchDogFactor);
                    // The frame class is stored exactly as received, before the RT class 3 special
                    // case.
                    ioDevice.AttributeAccess.SetAnyAttribute<long>("PnIoFrameClass", currentIOCRStruct.RTClass);

                    //Check the PNIO Frame Class
                    if (currentIOCRStruct.RTClass == (int)PnIoFrameClass.Rt_Class_3) // it's RtClass3  (IRT)
                    {
                        // Set PnIrtSyncRole of the iodevice
                        ioDevice.AttributeAccess.SetAnyAttribute<byte>("PnIrtSyncRole", (byte)2);
                    }

                    // The reduction ratio and the user-adjusted update time are taken from the
                    // record only when the stored mode is not Automatic. The adjusted time is kept
                    // in 1/32 ms units: SendClockFactor 32 and ReductionRatio 2 give 64, which
                    // GetUpdateTimeIePbLink reports as 2 ms.
                    if (ioDevice.AttributeAccess.GetAnyAttribute<byte>(isLink ? "PnUpdateTimeMode" : "PnUpdateTimeModeIePbLink") != (int)PnUpdateTimeMode.Automatic)
                    {
                        ioDevice.AttributeAccess.SetAnyAttribute<long>(isLink ? "PnIoDeviceLocalReductionRatio" : "PnDeviceLocalReductionRatioIePbLink", currentIOCRStruct.ReductionRatio);
                        ioDevice.AttributeAccess.SetAnyAttribute<long>(isLink ? "PnIoUserAdjustedUpdTime" : "PnIoUserAdjustedUpdTimeIePbLink", currentIOCRStruct.SendClockFactor * currentIOCRStruct.ReductionRatio);
                    }
                }
            }
        }

        private void MethodIOSystemConnectionChanged(IMethodData methodData)
        {
            IConfigBase configObj = methodData.ConfigObject;
            IOSystemConnectionChanged.States state = (IOSystemConnectionChanged.States)methodData.Arguments["State"];

            // Check if master and slave SCTs don't match
            if (state == IOSystemConnectionChanged.States.Connect)
            {
                IList<ICoreObject> controllers = configObj.CoreObject.GetIOControllersFromIODeviceInterface();

                if (controllers.Count > 1)
                {
                    IConfigObject linkModule = configObj.LinkAccess.ParentObject;

                    if (controllers[0].GetCpu().IsAsomBased())
                    {
                        AttributeAccessCode localModeCode = new AttributeAccessCode();
                        linkModule.AttributeAccess.GetAnyAttribute<bool>("LocalCompileAndDownload", localModeCode, false);

                        // SemiAdjustable is set whenever LocalCompileAndDownload exists, whatever
                        // its value.
                        if (localModeCode.IsOkay)
                        {
                            linkModule.AttributeAccess.SetAnyAttribute<uint>("IePbLinkOperatingMode", (uint)IePbLinkOperatingModes.SemiAdjustable);
                        }

                        ActivateLocalGoOnline(linkModule, true);
                    }
                    else
                    {
                        ActivateLocalGoOnline(linkModule, false);
                    }
                }
            }
        }

        private void ActivateLocalGoOnline(IConfigObject linkModule, bool activate)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            linkModule.AttributeAccess.GetAnyAttribute<bool>("DiagnosticsHost", code);
            // DiagnosticsHost is written only when the attribute already exists.
            if (code.IsOkay)
            {
                linkModule.AttributeAccess.SetAnyAttribute<bool>("DiagnosticsHost", activate);
            }
        }
    }
}
