using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Drawing.WinForms;
using Siemens.Automation.FrameApplication.Interfaces.Common;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Collections;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters;

using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Addresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Automation.Basics.Services;

using Siemens.Automation.ObjectFrame;
using EngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    /// <summary>
    /// ACF PnIsochronCentral
    /// </summary>
    [AcfAttribute("AcfPnIsochronCentral", 0x0F, 1, 0, 0)]
	internal class AcfPnIsochronCentral : AcfPnIsochronBase, IFinalizeImportOrMigration
	{
        /// <summary>
        /// Gets the clock sending facade to calculate send clock.
        /// </summary>
        /// <value>
        /// The send clock facade.
        /// </value>
        private IsoSendClockFacade SendClockFacade
        {
            get
            {
                if (m_SendClockFacade == null)
                {
                    m_SendClockFacade = new IsoSendClockFacade();
                }
                return m_SendClockFacade;
            }
        }

        private IsoSendClockFacade m_SendClockFacade;

        /// <summary>
        /// Method name used to start PVC dialog via UpDownloadMethod in order 
        /// to edit global TiTo values. Has to be identical to resource file entry.
        /// </summary>
        private const string s_DeviceDialogName = "PN_Dialog_Isochron";

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="acfInfo">
		/// ACF info object
		/// </param>
		public AcfPnIsochronCentral(IAcfInfo acfInfo)
            : base(acfInfo)
		{
			System.Diagnostics.Debug.Assert(acfInfo != null);
		}

		#region Acf methods
        #region Generic methods

        /// <summary>
        /// Generic method to get data records of type IOController to download to CPU.
        /// </summary>
        /// <param name="methodData">
        /// Information data about caller and arguments
        /// </param>
        private void GenericMethodGetCentralIOControllerDataRecordsConf(IMethodData methodData)
        {
            IConfigBase config = methodData.ConfigObject;
            if (config == null)
            {
                return;
            }

            // If the isochron mode is not enabled then no data records configuration should be provided
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // A missing or unreadable "PnIsochron" attribute reads as false, so no record is
            // produced.
            bool isoMode = config.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", accessCode, false);
            if (!isoMode)
            {
                return;
            }

            // Retrieves compile service DLC
            IIsochronCompileServiceDlc compileServiceDlc = config.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IsochronCompileServiceDlc")
                                                            as IIsochronCompileServiceDlc;
            if (compileServiceDlc == null)
            {
                return;
            }

            // The same config is passed for both arguments because the central controller is both
            // the owner and the subject of the isochronous data. An empty result adds no record.
            byte[] dataRecord = compileServiceDlc.GetCentralIsochronousModeData(config, config);
            if (dataRecord.Length > 0)
            {
                // Copies the actual parameter structure into the record set dictionary
                Dictionary<uint, byte[]> dataRecords =
                        methodData.Arguments["DataRecords"] as Dictionary<uint, byte[]>;
                // Dictionary.Add throws if record 0x8010 is already present, so this method must
                // run only once per download collection, and the caller must pass a non-null
                // "DataRecords" dictionary.
                dataRecords.Add(0x8010, dataRecord);
                // The dictionary is written back under the same key so the caller reads the
                // updated arguments even if it only looks at the argument entry.
                methodData.Arguments["DataRecords"] = dataRecords;
            }
        }

        /// <summary>
        /// Method to get IsochronSendClock from Compilation Service
        /// </summary>
        /// <param name="methodData">
        /// Information data about caller and arguments
        /// </param>
        private void GenericMethodGetIsochronSendClock(IMethodData methodData)
        {
            // Safety Check
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }
            
            // Throws a null reference if methodData has no config object; only methodData itself
            // is checked above.
            var sendClockFactor = SendClockFacade.GetSendClockFactor(methodData.ConfigObject.CoreObject);
            // The factor counts 31250 units per step, so the return is in those units; a factor of
            // 32 gives 1000000, and a factor of 0 gives 0.
            methodData.ReturnValue = sendClockFactor * 31250L;
        }

        /// <summary>
        /// For central we need read the ti/to value from the IM in the shadow in case this values are in limit. Otherwise we create a value <=> limit (RFM 876; there where also ideas to do it in VAS which would be better)
        /// </summary>
        /// <param name="configAttributes">configAttributes</param>
        /// <param name="attributeProperties">attributeProperties</param>
        /// <param name="accessCode">accessCode</param>
        /// <param name="defaultValue">defaultValue</param>
        /// <returns></returns>
        protected override long GetOBPnIsoTiTo(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
        {
            // The configAttributes argument is ignored; the value is always read through this
            // ACF's own config object and the requested attribute name.
            return GetOBPnIsoTiToValue(ConfigObject, attributeProperties.Name, accessCode, defaultValue);
        }

        #endregion
        /// <summary>
        /// InitAcf
        /// </summary>
        /// <param name="acfManager">
        /// Acf manager
        /// </param>
        public override void InitAcf(IAcfManager acfManager)
		{
			base.InitAcf(acfManager);
            
            var actions = acfManager.ConfigObject.BaseActions;
            if (actions != null)
            {
                // Both handlers are only attached when base actions exist, yet PrepareRemove
                // detaches them unconditionally; detaching a handler that was never attached has
                // no effect.
                actions.FinalizeInit += this.FinalizeInit;
                actions.ExchangeInit += this.OnExchangeInit;
            }

            // Registered after base init so the config object and its events exist; paired with
            // the unregistration in CloseActions.
            AcfManager.ConfigObject.Events.RegisterAttributeChanged("PnIoSendClockFactor", 
                                                                this.OnSendClockChanged);
        }

        /// <summary>
        ///  Propagates send clock change to property form.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ConfigObjectEventArgs"/> instance containing the event data.</param>
        private void OnSendClockChanged(object sender, ConfigObjectEventArgs e)
        {
            // If event was created during Ctrl-Z, it should be ignored.
            if (e.CreatedDuringUndo == true)
            {
                return;
            }
            
            // The factor is scaled by 0.03125 and then by 1000000, so one factor step is 31250 in
            // the notified unit; a factor of 32 gives 1000000. A missing attribute reads as 0 and
            // sends a new value of 0.
            decimal sendClockInNanoseconds = ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 0L) * 0.03125m * 1000000m;
            
            var busCycleChangedNotification = new BusCycleChangedInputParameters
            {  
                CpuName = ConfigObject.CoreObject.GetName(),
                BuilderWrapper = new Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.BuilderWrapper(ConfigObject.CoreObject),
                Filter = new CentralSendclockFilter(new Dictionary<string, object>()),
                HwcnIsoInfoProvider = GeneralUtilities.GetWorkingContext(this.AcfManager.ConfigObject).DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.HwcnIsochronInfoProvider") as IHwcnIsochronInfoProvider,
                NewValue = sendClockInNanoseconds
            };

            // Dependents are told through the central send clock filter, which is built with an
            // empty dictionary, so no extra filter arguments are passed.
            IsochronUtility.BusParameterChanged(ConfigObject, busCycleChangedNotification);
        }

        /// <summary>
        /// Registration of all methods to action component
        /// </summary>
        protected override void InitActions()
        {
            base.InitActions();
            AcfManager.BaseActions.RegisterMethod("GetCentralIOControllerDataRecordsConf", this.GenericMethodGetCentralIOControllerDataRecordsConf);
            AcfManager.BaseActions.RegisterMethod("GetIsochronSendClock", this.GenericMethodGetIsochronSendClock);
            // "RefreshPVC" holds no meaning of its own; OnPnIsochronChanged toggles it so that
            // views bound to it refresh.
            AcfManager.ConfigObject.AttributeAccess.AddAnyAttribute<bool>("RefreshPVC", null, false, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
        }
        
		/// <summary>
		/// Registration of all attributes to configuration object
		/// </summary>
		protected override void RegisterAttributes()
		{
			base.RegisterAttributes();

			// Add global attributes
            PnIsochronUtilities.InitGlobalTiToAttributes(ConfigObject);

            ConfigObject.AttributeAccess.AddArrayAttribute<uint>("AssignedPipNumbers", this.OnGetAssignedPipNumbers, null);
		}
		
		/// <summary>
		/// Consistency checks for some configragation methods e.g. ValidateSlavePlacement, ValidateCPUPlacement 
		/// </summary>
		/// <param name="methodData">Action method data</param>
		protected override void MethodConsistencyCheck(IMethodData methodData)
		{
		}

		#endregion

#region Checks

	    private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
	    {
            this.ProcessExchangeAction(eventArgs.ActionData as IExchangeActionData, eventArgs.ActionManager);
        }

		private void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
		{
			if (exchangeActionData == null)
			{
				throw new ArgumentNullException(nameof(exchangeActionData));
			}
			if (exchangeActionManager == null)
			{
				throw new ArgumentNullException(nameof(exchangeActionManager));
			}

			// if the IO-Controller will replaced by an OLM check if the new OLM supports the IO-Controllers isochron operatation mode
			if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.TargetNew) != ActionObjectRoles.None)
			{
				// The feedback is written only during the check pass, not during the actual
				// exchange.
				if (exchangeActionManager.IsCheckOnly)
				{
                    var actionDataItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.TargetNew);
                    var accessCode = new AttributeAccessCode();
                    // The value is discarded; only the access code is used, to learn whether the
                    // new device has a "PnIsochron" attribute at all.
                    actionDataItem.Target.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", accessCode, false);
                    // A device without the attribute cannot run isochronous mode, so the user is
                    // warned that the mode is being introduced or lost.
                    if (accessCode.IsOkay == false)
					{
						exchangeActionData.FeedbackContext.Log("PnFunctionsCentralIsochronFeedback", "ISO_MODE_INTRODUCED", DisplayStrategy.Text, null);
					}
				}
			}
		}
	
		/// <summary>
        /// Finalize actions, executes when engineering system commited changes 
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="args">Notify event arguments</param>
        protected override void FinalizeInit(object sender, ActionInitEventArgs args)
		{
            base.FinalizeInit(sender, args);

            var state = AcfManager.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            // The upload step is registered only while the engineering system is in upload state;
            // other finalize runs leave the mode and clock alone.
            if ((state & EngineeringSystemState.Upload) != EngineeringSystemState.Undef)
            {
                // Step 9000 is chosen so this runs late in the finalize sequence, after the
                // interface submodules and IO systems it searches have been created.
                args.ActionManager.RegisterForStep(9000, FinalizeUpload);
            }
        }

        /// <summary>
        /// Provides finalization in case of upload. Adds sub-slot number of IO-Controller's interface to configuration object.
        /// </summary>
        /// <param name="step">Step identifier</param>
        /// <param name="data">Action data</param>
        private void FinalizeUpload(int step, IActionData data)
        {
            // Throws if "LeadingIOSystemLADDR" is absent from the custom arguments;
            // Convert.ToUInt32 maps a null value to 0, which yields mode 0.
            var ladder = Convert.ToUInt32(data.CustomArguments["LeadingIOSystemLADDR"]);
            int mode = this.GetInterfacePositionNumberOfLeadingIOSystem(ladder);
            // The mode is the position number of the interface that leads the IO system, or 0 when
            // none matches.
            this.ConfigObject.AttributeAccess.SetAnyAttribute("PnIsoSynchronizationMode", mode);
            if (mode != 0)
            {
                // With a leading interface found, the send clock is reset to the device default
                // factor, or 32 when no default is defined, and stored as a long.
                long busCycleTimeInMsecsMinimum = this.ConfigObject.AttributeAccess.GetAnyAttribute<int>("Xdd:PnIoSendClockFactor/DEFAULT_VALUE", new AttributeAccessCode(), 32);
            	this.ConfigObject.AttributeAccess.SetAnyAttribute<long>("PnIoSendClockFactor", busCycleTimeInMsecsMinimum);
            }
        }
        

        /// <summary>
	    /// Retrieves interface position number of IO-System through LADDR from attribute in data.
	    /// </summary>
	    /// <param name="leadingIOSystemLADDR">Pass Interface LADDR or zero.</param>
        /// <returns>1..3, if zero or failure then 0</returns>
	    private int GetInterfacePositionNumberOfLeadingIOSystem(uint leadingIOSystemLADDR)
	    {
	        // A zero LADDR means no leading IO system, so no search is done.
	        if (leadingIOSystemLADDR == 0)
	        {
	            return 0;
	        }

	        // The linked object collection is disposed after the search, including on the early
	        // return from inside the loop.
	        using (var submodules = this.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemData.Elements))
	        {
	            var cSubmodules = from element in submodules.Cast<ICoreObject>() 
                                  where DeviceItemType.IsInterfaceSubmodule(element) select element;
                foreach (var submodule in cSubmodules)
                {
                    var ioSystem = submodule.GetIOSystemFromIOContollerInterfaceSubmodule();
                    if (ioSystem != null)
                    {
                        var ioSystemConfigObject = ioSystem.GetConfigObject();
                        if (leadingIOSystemLADDR == ioSystemConfigObject.GetLAddress())
                        {
                            return submodule.GetPositionNumber();
                        }
                    }
                }
            }

	        return 0;
	    }
        
		#endregion

		/// <summary>
		/// Prepare for configuration object removal, need for closing actions, attribtues and unregistration notify messages
		/// </summary>
		public override void PrepareRemove()
		{
			base.PrepareRemove();
            this.AcfManager.ConfigObject.BaseActions.FinalizeInit -= this.FinalizeInit;
            this.AcfManager.ConfigObject.BaseActions.ExchangeInit -= this.OnExchangeInit;
		}

        /// <summary>
        /// Unregistration of actions
        /// </summary>
        protected override void CloseActions()
		{
			base.CloseActions();
            AcfManager.BaseActions.UnregisterMethod("GetCentralIOControllerDataRecordsConf");
            AcfManager.BaseActions.UnregisterMethod("GetIsochronSendClock");
            AcfManager.ConfigObject.Events.UnregisterAttributeChanged("PnIoSendClockFactor", this.OnSendClockChanged);
		}

		/// <summary>
		/// Unregistration of attributes
		/// </summary>
		protected override void UnregisterAttributes() 
		{
			base.UnregisterAttributes();

            ConfigObject.AttributeAccess.RemoveAttribute("AssignedPipNumbers");
		}
		
        /// <summary>
        /// Reaction if pn isochron mode is changed. This method is called from base ACF.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected override void OnPnIsochronChanged(object sender, ConfigObjectEventArgs e)
        {
            // Changes made by undo, import or migration are ignored, because those paths restore
            // or finalize the submodule settings themselves.
            if ((e.CreatedDuringUndo == true) ||
                (this.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & (EngineeringSystemState.Import | EngineeringSystemState.Migration)) != EngineeringSystemState.Undef)
            {
                return;
            }

            bool isoModeActive = this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsochron");

            bool displaySettingChanged = false;
            // Work is done only on a real change of the cached state, so repeated notifications
            // with the same value do nothing.
            if (IsoModeActive != isoModeActive)
            {
                if (isoModeActive == false)
                {
                    // Switching the mode off passes every clock-sync-capable IO module to the
                    // submodule update so they leave synchronized operation.
                    this.SetClockSyncmodePnSubmodules(IoModulesWithClockSyncSupport());
                }

                bool refreshPVC = ConfigObject.AttributeAccess.GetAnyAttribute<bool>("RefreshPVC");
                // Flipping rather than setting guarantees a change event on every toggle, whatever
                // the previous value was.
                ConfigObject.AttributeAccess.SetAnyAttribute("RefreshPVC", !refreshPVC);
                IsoModeActive = isoModeActive;
                displaySettingChanged = true;
            }

            if (displaySettingChanged)
            {
                // Rebuilding the IO system recalculates addresses so the property display shows
                // the new isochronous properties.
                InvalidateIoSystemBuilder();
            }
        }


        /// <summary>
        /// Requests IO-System builder to invalidate. Build of IO-System causes rebuilding of addresses, 
        /// so that the new isochron mode properties of IO-Controller are shown in property display.
        /// </summary>
        private void InvalidateIoSystemBuilder()
        {
            var methodData = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "InvalidateBuilder";
            ConfigObject.BaseActions.CallMethod(methodData);
        }

        
        /// <summary>
        /// Getter callback of 'AssignedPipNumbers' attribute.
        /// </summary>
        /// <param name="configAttributes">Attribute access</param>
        /// <param name="properties">Attribute properties</param>
        /// <param name="accessCode">Read access code</param>
        /// <param name="defaultValue">Default value of read access</param>
        /// <returns>Assigned PiP numbers to the OLM</returns>
        private IArrayAccess<uint> OnGetAssignedPipNumbers(IConfigObject configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode,
            IArrayAccess<uint> defaultValue)
        {
            var configObject = configAttributes.ConfigObject;

            // Get all pip-numbers from sub-modules which supports clock synchronized mode
            var pips = this.GetPipsFromModules();

            // Creates array with pip-numbers
            var evtaLinrray = configObject.ConfigObject.AttributeAccess.CreateEmptyArray<uint>(pips.Count);
            // Indexes run from 0 up to pips.Count minus 1, matching the array size created above.
            var index = 0;
            foreach (var pip in pips)
            {
                evtaLinrray.SetValue(index++, pip);
            }

            return evtaLinrray;
        }

        /// <summary>
        /// Gets a list of unique pip-numbers from all sub-modules in isochron mode.
        /// </summary>
        /// <returns>
        /// List of pip-numbers.
        /// </returns>
        private List<uint> GetPipsFromModules()
        {
            var pips = new List<uint>();
            var submodules = this.IoModulesWithClockSyncSupport();
            foreach (var submodule in submodules)
            {
                var addressesProperties = AddressUtility.GetAllAddresses(submodule.CoreObject);
                pips.AddRange(AddressUtility.GetPipsFromAddressObjects(addressesProperties));
            }

            // Distinct removes PIP numbers shared by several submodules; the order of first
            // occurrence is kept.
            return pips.Distinct().ToList();
        }

        /// <summary>
        /// If isochronous central tito cache is in use, then it will be enabled and initialized w/ accurate DCache lifetime.
        /// </summary>
        internal override void EnableAndClearGlobalTiToCache()
        {
            // The cache is optional; without one both enabling and disabling do nothing.
            if (GlobalTiToCache == null)
            {
                return;
            }

            GlobalTiToCache.EnableAndClearGlobalTiToCache(ConfigObject.CoreObject);
        }

        /// <summary>
        /// If isochronous central tilo cache is in use, then it will be disabled. Applied Tilo immediately available in DCache.AttributeAcces, but not yet stored in database(reload from H or PG not consistent).
        /// </summary>
        internal override void DisableGlobalTiToCache()
        {
            if (GlobalTiToCache == null)
            {
                return;
            }

            GlobalTiToCache.DisableGlobalTiToCache(ConfigObject.CoreObject);
        }

        /// <summary>
        /// Processes printing by adding anchor.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        internal override void ProcessPrintAnchor(IMethodData methodData)
        {
            var printActionItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            var printSection = methodData.Arguments["PrintSection"] as IPrintingSection;

            // Throws a null reference if "PrintActionItem" is absent or of another type; the
            // section is null-checked, the item is not.
            if ((printActionItem.ActionData is IPrintActionData) && (printSection != null) &&
                printSection.SectionId.Contains(PnConstants.ParameterIsochronMenu))
            {
                var configObject = ConfigObject;
                var wfcProvider = new PrintingUtilitiesWorkingContextProvider(Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(configObject));

                // The controller is created read-write with no dialog list only to build property
                // adapters, and is disposed once both print sections are added.
                using (var controller = new PnIsochronCentralPvc(configObject, s_DeviceDialogName,
                                                                 new List<string>(), wfcProvider, false))
                {
                    var isoPropertyContainer = new ConfigPropertyContainer();
                    controller.CreatePropertyAdaptersForPrinting(isoPropertyContainer);
                    AddIsochronPage(printActionItem, printSection, isoPropertyContainer);
                    AddOverviewSection(printActionItem, printSection, controller);
                }
            }
        }

        /// <summary>
        /// Prepares editing Pn isochron diagnostics by initializing property display controller.
        /// </summary>
        /// <param name="sequenceNumber">sequence number of editing action</param>
        /// <param name="data">parameters for editing action</param>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            var dataEdit = data as IEditActionData;
            // The cast runs before the null check of dataEdit, so a non-edit action data throws
            // here instead of being skipped.
            var wcf = (IServiceProvider)dataEdit.CustomArguments["WorkingContextProvider"];
            if (dataEdit != null)
            {
                var dialogs = new List<string>();
                dialogs.Add(PnConstants.ParameterIsochronMenu);
                var readOnly =
                    dataEdit.CustomArguments["ReadOnly"] as bool? ?? false;
                var propertyView = new PnIsochronCentralPvc(data.CurrentObject, s_DeviceDialogName, dialogs, wcf, readOnly);
                propertyView.Initialize(dataEdit);
            }
        }

        /// <summary>
        /// Create PropertyAdapterFactory which should support the properties of module or submodule.
        /// </summary>
        /// <param name="configbase">The config object.</param>
        /// <returns>The IEomPropertyAdapterFactory to create PropertyAdapters for openness support.</returns>
        protected override IEomPropertyAdapterFactory GetIsochronEomPropertyAdapterFactory(IConfigBase configbase)
        {
            return new CentralIsochronEomPropertyAdapterFactory(configbase);   
        }

        /// <summary>
        /// Gets list of modules or sub-modules which support clock-sync
        /// </summary>
        /// <returns>List of modules which support clock-sync</returns>
        public virtual List<IConfigBase> IoModulesWithClockSyncSupport()
        {
            var ioControllers = this.ConfigObject.GetModulesOrSubmodulesOfIsochronCentralStation();
            // An empty list is returned as it is, without filtering.
            if (ioControllers.Count < 1)
            {
                return ioControllers;
            }

            return (from iom in ioControllers where this.IsIoModule(iom) select iom).ToList();
        }

        /// <summary>
        /// Check if it is a I/O module with clock syncronized mode
        /// </summary>
        /// <param name="module">Config object of module</param>
        /// <returns>true - if configObject is IO-Device in maintained collection</returns>
        protected bool IsIoModule(IConfigBase module)
        {
            if (module != null)
            {
                // Objects without a device item type are never counted as IO modules, even if they
                // report clock sync support.
                var deviceItemType = DeviceItemType.Get(module);
                if (deviceItemType != null)
                {
                    if (DeviceItemType.IsModule(module) || DeviceItemType.IsSubModule(module))
                    {
                        return module.SupportsClockSynchronizedMode();
                    }
                }
            }

            return false;
        }
	}
}
