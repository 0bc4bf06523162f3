/*
 * Adds real-time and synchronization behaviour to a network interface plugin object on top of the
 * IO interface plugin it derives from. InitAcf registers two attributes that share one value
 * accessor, registers a "GetPDIRData" method and subscribes to LinkDeleted; PrepareRemove undoes
 * the method and event registrations. EditPrepare either builds the full property view control or
 * hands out single property adapters. The consistency check adds sync-domain boundary,
 * shared-device, frame-data and sync-role checks to the base checks. Printing builds sections for
 * three tabs from one container of adapters and adds I/O cycle and synchronization pages under the
 * realtime section.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.WorkingContextServices;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface;
using Siemens.Automation.ObjectFrame;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    /// <summary>
    /// ACF-class for PROFINET-IRT-IOController- and IO-Device-interface
    /// </summary>
    [AcfAttribute("AcfPnIrtIFDecentral", 10, 5, 0, 0)]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Corresponds to the standard.")]
    class AcfPnIrtIFDecentral : AcfPnIOIFDecentral
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AcfPnIrtIFDecentral(IAcfInfo acfInfo)
          : base(acfInfo)
        {
        }

        /// <summary>
        /// Loads the ACF (Plugin) for the object
        /// </summary>
        /// <param name="mgr">the AcfManager managing this Acf on the ConfigObject</param>
        /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if the parameter mgr is null.</exception>
        public override void InitAcf(IAcfManager mgr)
        {
            // The null check comes before the base call, so base.InitAcf never receives a null
            // manager.
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // Base initialization runs before the local registrations, which read AcfManager and
            // ConfigObject.
            base.InitAcf(mgr);

            // Attributes are added before actions. Everything InitActions registers is removed
            // again by CloseActions in PrepareRemove.
            InitAttributes();
            InitActions();
        }

        /// <summary>
        /// Prepares the acf for delete/upgrade/downgrade. You can also use this to initiate a cancel action.
        /// </summary>
        /// <remarks>
        /// Default action, unregisters events, actions, etc. so the acf is possible to reload
        /// or removed from memory 
        /// You SHOULD override this method and close anything of your acf that has not been closed in your
        /// base object or forgotten.
        /// </remarks>
        public override void PrepareRemove()
        {
            // Unregisters "GetPDIRData" and detaches the LinkDeleted handler before base removal.
            // If the handler stayed attached, the event would still hold this instance and call
            // into it after removal.
            CloseActions();
            base.PrepareRemove();
        }
                        

        /// <summary>
        /// Starts the generic PropertyViewControl.
        /// </summary>
        /// <param name="sequenceNumber">A sequence number, for cases where one Method Class may call another.</param>
        /// <param name="data">Optional method data provided by caller.</param>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            // Missing data, or data that is not edit data, ends the method quietly rather than
            // throwing, unlike PrintMain.
            if (data == null)
            {
                return;
            }

            var editArgs = data as IEditActionData;

            if (editArgs == null)
            {
                return;
            }
      
            // Both edit branches share this tab list. The printing path builds its own list, which
            // also includes the media redundancy tab.
            IList<string> tabsToDisplay = new List<string>
                                          {
                                              "ParameterRealtimeSettingsMenu",
                                              "ParameterInterfaceOptionsMenu",
                                          };

            // The two page modes build and initialize a full control. "SelectedProperties" only
            // creates individual adapters. Any other edit mode does nothing here.
            if (editArgs.EditMode == "EmbeddedPropertyPage" || editArgs.EditMode == "PropertyPage")
            {
                // The provider comes from the caller's custom arguments and is passed to both the
                // media redundancy helper and the new control.
                var workingContextProvider = (IServiceProvider)editArgs.CustomArguments["WorkingContextProvider"];

                // Tells the media redundancy helper whether several redundancy instances exist on
                // this config object.
                bool isMultipleUsed = MultipleMrpUtilities.AreMultipleInstancesAvailable(this.ConfigObject);

                // Find a TreeNode to anchor a child TreeNode. For PN/PROFIdrive without IRT no tree node is available. We need a parent tree node.
                AddMediaRedundancyMenuToTreeAnchor(data, tabsToDisplay, workingContextProvider, isMultipleUsed);

                // Create Property View Control with your Pvc
                var pvc = new PnIrtIFDecentralPvc(workingContextProvider, data.CurrentObject, s_DeviceDialogName, tabsToDisplay);

                // The control reads its remaining settings from the edit arguments.
                pvc.Initialize(editArgs);
            }
            
            else if (editArgs.EditMode == "SelectedProperties")
            {
                // retreive the ConfigObject (PROFINET/IRT Interface) and find PropertyElementContainer
                IConfigBase configObject = ((IConfigObject)AcfManager).ConfigObject;
                // The edit item in the adapter role for this interface collects every adapter
                // created below.
                IActionDataEditItem editItem = editArgs.GetFirstItem(configObject, ActionObjectRoles.Adapter) as IActionDataEditItem;

                PropertyAdapterBase propertyAdapter = null;
                // Created with no working context provider because here it only serves as a
                // factory for single adapters.
                var pvc = new PnIrtIFDecentralPvc(null, configObject, s_DeviceDialogName, tabsToDisplay);
 
                // propertyAdapter is reset for each name, so a name whose case is unmatched adds
                // nothing.
                foreach (var s in editItem.AdapterNames)
                {
                    propertyAdapter = null;
                    // Three names get a locally created adapter. The three update-time names hand
                    // the whole request to base.EditPrepare and return, so later names in the list
                    // are not handled here. For example, with names [RtClassRtRadioButton,
                    // AutomaticUpdateTimeRadioButton, SyncRoleComboBox], the first adapter is
                    // added, the base runs, and the sync role adapter is never created.
                    switch (s)
                    {
                        case "RtClassRtRadioButton":
                            propertyAdapter = pvc.CreateAdapterRtClassRtRadioButton();
                            break;
                        case "RtClassIrtRadioButton":
                            propertyAdapter = pvc.CreateAdapterRtClassIrtRadioButton();
                            break;
                        case "SyncRoleComboBox":
                            propertyAdapter = pvc.CreateAdapterSyncRoleComboBox();
                            break;
                        case "AdjustableUpdateTimeComboBox":
                        case "AutomaticUpdateTimeRadioButton":
                        case "FactorDepUpdateTimeCheckBox":
                            base.EditPrepare(sequenceNumber, data);
                            return;
                    } // switch

                    // Add the Attribute or Property to List
                    if (propertyAdapter != null)
                    {
                        // Adapters are only offered to the edit item; the Try method decides
                        // whether each one is taken.
                        editItem.TryAddPropertyAdapter(propertyAdapter);
                    }
                }
            } // if
        }


        /// <summary>
        /// Does all actual consistency checks
        /// </summary>
        /// <param name="methodData">The method data, also used to report problems</param>
        /// <exception cref="ArgumentNullException">Throws ArgumentNullException if the parameter methodData is null.</exception>
        
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Corresponds to the standard.")]
        protected override void MethodConsistencyCheck(IMethodData methodData)
        {
            // Unlike EditPrepare, a null argument throws here.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // Base checks run first, so their log entries come before the IRT-specific ones.
            base.MethodConsistencyCheck(methodData);

            // The data is cast directly, so it must implement the consistency-check interface.
            var checkData = (ICheckConsistencyMethodData)methodData;

            // Each returned slave is logged and marked as an error on its own, not on this
            // interface. An empty result adds nothing.
            var slavesOutsideBoundary = DomainManagementUtility.CheckSlavesOutsideOfTheBoundariesOfSyncDomain(
                                                                methodData.ConfigObject
                                                                );
            foreach (var slaveOutsideBoundary in slavesOutsideBoundary)  
            {
                checkData.Log(slaveOutsideBoundary, 
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_PORT_MAYNOTBE_BOUNDARY_PORTOPTIONS_K3", 
                    new MessageCellParameters(null, Utility.GetNameWithContainer(slaveOutsideBoundary)),
                    "PnIrtPortSyncDomainBoundary");
                checkData.SetReturnCode(slaveOutsideBoundary, ActionReturnCode.Error);
            }

            // The factory is loaded by its full type name through the working context's DlcManager
            // and then cast to the factory interface.
            var bLServiceFactory = methodData.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;

            // The using block disposes the service as soon as the shared-device check has finished
            // with it.
            using (IBLService blService = bLServiceFactory.GetBLService<ICompileCacheBehavior>(checkData.ConfigObject, "PnIrtIFDecentralBL"))
            {
                SharedDeviceUtility.ConsistencyCheck_IRTAndDeviceWithSharedInterface(checkData, blService);
            }


            #region check SyncDomain - max. IOCR limit

            // Without a sync domain the method returns here. That skips both the frame-data check
            // and the feature-gated sync-role check below.
            IConfigBase syncDom = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)this.ConfigObject);
           
            if (syncDom == null)
            {
                return;
            }

            // The sync domain's plugin is looked up by name. If it is absent or of another type,
            // only the frame-data check is skipped.
            IAcfSyncDomain acNode = ((IConfigObject)((IConfigObject)syncDom).ConfigObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;

            if (acNode != null)
            {
                CheckConsistencyUtility.CheckMaxNoIrFrameData(this.ConfigObject, acNode, checkData, false);
            }

            #endregion

            // The sync-role and IOCR check runs only when the named feature is enabled in the
            // current feature set.
            if (Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-nIOCR"))
            {
                CheckSyncRoleWithNiocr(checkData);
            }
        }

        /// <summary>
        /// Add Multicast Method supporting for GetPropertyViewControlId() by returning supported Property View names list.
        /// </summary>
        /// <param name="methodData">method data.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Corresponds to the standard.")]
        protected override void MulticastMethodGetPropertyViewControlId(IMethodData methodData)
        {
            // Only forwards to the base implementation and adds nothing.
            base.MulticastMethodGetPropertyViewControlId(methodData);
        }

        /// <summary>
        /// Gets the object of the specified attribute
        /// </summary>
        /// <param name="configObject">configObject</param>
        /// <param name="attributeName">Name for the Attribute</param>
        /// <returns>the desired configObject</returns>
        public override IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            // Only forwards to the base implementation and returns its result unchanged.
            return base.GetObjectToSetUploadImportAttribute(configObject, attributeName);
        }

        /// <summary>
        /// Creates the printing sections for the IrtInterface.
        /// </summary>
        /// <param name="step">Print Step, not used</param>
        /// <param name="data">current printingdata</param>
        protected override void PrintMain(int step, IActionData data)
        {
            // Null data throws, while ProcessPrintAnchor returns quietly on null.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The data is cast directly, so it must be print action data.
            var printData = (IPrintActionData)data;
            var configObject = printData.CurrentObject;

            // Wraps the object's working context so the control can be built outside an editor.
            var wcProvider = new PrintingUtilitiesWorkingContextProvider(GeneralUtilities.GetWorkingContext(configObject));
            // The order here is interface options, then realtime settings, then media redundancy.
            IList<string> tabsToDisplay = new List<string>();
            tabsToDisplay.Add("ParameterInterfaceOptionsMenu");
            tabsToDisplay.Add("ParameterRealtimeSettingsMenu");
            tabsToDisplay.Add("ParameterMediaRedundancyMenu");
           
            // The control is disposed when the using block ends, after all sections and pages have
            // read its adapters.
            using (var pvc = new PnIrtIFDecentralPvc(wcProvider, configObject, s_DeviceDialogName, tabsToDisplay))
            {
                // The control prefix is passed with every AddPrintingDataToSection call so its
                // adapter keys can be matched.
                var prefix = pvc.GetControlPrefix();

                // One container receives all four adapter groups. Each of the three sections below
                // draws from the same container.
                var dataSource = new ConfigPropertyContainer();
                pvc.CreatePropertyAdaptersDeviceInterfaceOptions(dataSource);
                pvc.CreatePropertyAdaptersIoCycle(dataSource);
                pvc.CreatePropertyAdaptersRedundancySettings(dataSource);
                pvc.CreatePropertyAdaptersSynchronization(dataSource);

                // Collects header keys only for sections that do not exist yet. The list is handed
                // to DoGetPrintingData afterwards.
                var headerKeysForAutomaticPrinting = new List<string>();
                IPrintingSection rootSection;
                string rootSectionKey;

                // Section names follow "<tab>_Print" and keys follow "<header>@<tab>", for example
                // "ParameterInterfaceOptionsMenu_Print" and
                // "sec_InterfaceOptionsHeader@ParameterInterfaceOptionsMenu". A missing section
                // queues the key, an existing empty section is filled directly, and a section that
                // already has properties is left as is.
                rootSection = PrintingUtilities.GetPrintingSection(printData, string.Format(CultureInfo.CurrentCulture, "{0}_Print", "ParameterInterfaceOptionsMenu"));
                rootSectionKey = string.Format(CultureInfo.CurrentCulture, "{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu");
                if (rootSection == null)
                {
                    headerKeysForAutomaticPrinting.Add(rootSectionKey);
                }
                else if (rootSection.Properties.Count() == 0)
                {
                    PrintingUtilities.AddPrintingDataToSection(rootSection, printData, dataSource, s_DeviceDialogName, rootSectionKey, prefix, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);
                }

                // Same three-way handling for the realtime settings tab.
                rootSection = PrintingUtilities.GetPrintingSection(printData, string.Format(CultureInfo.CurrentCulture, "{0}_Print", "ParameterRealtimeSettingsMenu"));
                rootSectionKey = string.Format(CultureInfo.CurrentCulture, "{0}@{1}", "sec_RealtimeSettingsHeader", "ParameterRealtimeSettingsMenu");
                if (rootSection == null)
                {
                    headerKeysForAutomaticPrinting.Add(rootSectionKey);
                }
                else if (rootSection.Properties.Count() == 0)
                {
                    PrintingUtilities.AddPrintingDataToSection(rootSection, printData, dataSource, s_DeviceDialogName, rootSectionKey, prefix, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);
                }

                // Same three-way handling for the media redundancy tab.
                rootSection = PrintingUtilities.GetPrintingSection(printData, string.Format(CultureInfo.CurrentCulture, "{0}_Print", "ParameterMediaRedundancyMenu"));
                rootSectionKey = string.Format(CultureInfo.CurrentCulture, "{0}@{1}", "sec_MediaRedundancyHeader", "ParameterMediaRedundancyMenu");
                if (rootSection == null)
                {
                    headerKeysForAutomaticPrinting.Add(rootSectionKey);
                }
                else if (rootSection.Properties.Count() == 0)
                {
                    PrintingUtilities.AddPrintingDataToSection(rootSection, printData, dataSource, s_DeviceDialogName, rootSectionKey, prefix, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);
                }

                // Handles the queued header keys from the same adapter container. An empty second
                // key list is passed.
                PrintingUtilities.DoGetPrintingData(printData, dataSource, s_DeviceDialogName, headerKeysForAutomaticPrinting, new List<string>(), typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);

                // Looked up again instead of reusing rootSection, which at this point holds the
                // media redundancy section. If the section is still missing, both extra pages are
                // skipped.
                rootSection = PrintingUtilities.GetPrintingSection(printData, string.Format(CultureInfo.CurrentCulture, "{0}_Print", "ParameterRealtimeSettingsMenu"));
                if (rootSection != null)
                {
                    // The first item is passed through an "as" cast, so it arrives as null if it
                    // is not a print item.
                    AddIoCyclePropertyPage(printData.FirstItem as IActionDataPrintItem, rootSection, dataSource, pvc);
                    AddSynchronizationPropertyPage(printData.FirstItem as IActionDataPrintItem, rootSection, dataSource, pvc);
                }
            } // using
        }

        /// <summary>
        /// Processes Anchor for Device-Port-Node if functionality called via ACF.
        /// </summary>
        /// <param name="methodData">methodData</param>
        protected override void ProcessPrintAnchor(IMethodData methodData)
        {
            // Null method data is ignored rather than rejected.
            if (methodData == null)
            {
                return;
            }

            // Both inputs are read from the argument map by key and cast with "as", so a value of
            // the wrong type becomes null.
            var actionItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            var parentPrintingSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            var printingData = actionItem.ActionData as IPrintActionData;

            // Nothing is printed unless both the print data and the parent section are available.
            if (printingData != null && parentPrintingSection != null)
            {
                var currentObject = ConfigObject;
                var wcProvider = new PrintingUtilitiesWorkingContextProvider(GeneralUtilities.GetWorkingContext(currentObject));
                // An empty tab list is enough, because the control is only used to create adapters
                // and read its prefix and service.
                using (var pvc = new PnIrtIFDecentralPvc(wcProvider, currentObject, s_DeviceDialogName, new List<string>()))
                {
                    var prefix = pvc.GetControlPrefix();

                    var dataSource = new ConfigPropertyContainer();

                    // Stays empty unless one of the first two branches sets it; the other branches
                    // never use it.
                    string rootSectionKey = string.Empty;

                    // The branch is chosen by a substring of the parent section's name, tested in
                    // this order, and the first match wins. For example,
                    // "ParameterRealtimeSettingsMenu_Print", the name PrintMain builds, reaches
                    // the third branch.
                    if (parentPrintingSection.Name.Contains("ParameterInterfaceOptionsMenu"))
                    {
                        pvc.CreatePropertyAdaptersDeviceInterfaceOptions(dataSource);
                        rootSectionKey = string.Format(CultureInfo.CurrentCulture, "{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu");
                        PrintingUtilities.AddPrintingDataToSection(parentPrintingSection, printingData, dataSource, s_DeviceDialogName, rootSectionKey, prefix, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);
                    }
                    else if (parentPrintingSection.Name.Contains("ParameterMediaRedundancyMenu"))
                    {
                        pvc.CreatePropertyAdaptersRedundancySettings(dataSource);
                        rootSectionKey = string.Format(CultureInfo.CurrentCulture, "{0}@{1}", "sec_MediaRedundancyHeader", "ParameterMediaRedundancyMenu");
                        PrintingUtilities.AddPrintingDataToSection(parentPrintingSection, printingData, dataSource, s_DeviceDialogName, rootSectionKey, prefix, typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);
                    }
                    else if (parentPrintingSection.Name.Contains("ParameterRealtimeSettingsMenu"))
                    {
                        // Only this branch fills two adapter groups. The I/O cycle page is always
                        // added, while the synchronization page depends on the condition below.
                        pvc.CreatePropertyAdaptersIoCycle(dataSource);
                        pvc.CreatePropertyAdaptersSynchronization(dataSource);

                        AddIoCyclePropertyPage(actionItem, parentPrintingSection, dataSource, pvc);

                        // The IRT support flag is read through the control's business-logic
                        // service.
                        if (!pvc.BLService.GetBLProperty<bool>("IsIrtNotSupported").PropertyValue // IRT feature is enabled - supported by device
                             && ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major >= 12) // Project version with S7-1500 and ET200SP|PRO
                        {
                            // We need this check in case of calling this method by ACF through TreeAnchor.
                            AddSynchronizationPropertyPage(actionItem, parentPrintingSection, dataSource, pvc);
                        }
                    }
                    else if (parentPrintingSection.Name.Contains(s_TreeNodeEthernetNode) || parentPrintingSection.Name.Contains(s_TreeNodeEthernetNodeOther))
                    {
                        // Printing of ethernet interface parameters must also be realized for PN/IRT interfaces.
                        var configObject = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetNode(methodData.ConfigObject, NodeType.Profinet);
                        // The same method data is passed on to the Profinet node's base actions.
                        // If that node is not found, nothing is printed.
                        if (configObject != null)
                        {
                            ((IConfigObject)configObject).BaseActions.CallMethod(methodData);
                        }
                    }
                    else if(parentPrintingSection.Name.Contains(s_TreeNodeIsochron))
                    {
                        // With a direct cast, a null lookup result passes through to the null
                        // check, but a plugin of another type would throw.
                        var acf = (AcfPnIsochronIFDecentral)((IConfigObject)currentObject).AcfManager.GetAcfByName("AcfPnIsochronIFDecentral");
                        if (acf != null)
                        {
                            acf.ProcessPrintAnchor(methodData);
                        }
                    }
                } // using
            }   // if printingData
        }

        /// <summary>
        /// Both attributes share one accessor and the same getter and setter pair, which work on
        /// the object's core object.
        /// </summary>
        private void InitAttributes()
        {
            // A single accessor instance serves both attribute registrations below.
            IPn23ValueAccessor p23ValueAccessor = new Pn23ValueAccessor(ConfigObject.CoreObject);


            // added to be able to separate PN23 interface related attributes from the canonical names
            ((IConfigObject)AcfManager).AttributeAccess.AddAnyAttribute<uint>("PnIrtSwitchActualBridgingDelay", p23ValueAccessor.GetPn23Value, p23ValueAccessor.SetPn23
                );

            ((IConfigObject)AcfManager).AttributeAccess.AddAnyAttribute<uint>("PnIrtPackgroupNumber", p23ValueAccessor.GetPn23Value, p23ValueAccessor.SetPn23
                );
        }

        /// <summary>
        /// CloseActions must remove exactly what is registered here. Otherwise a second InitAcf
        /// would register the method again and attach a second handler.
        /// </summary>
        private void InitActions()
        {
            ((IConfigObject)((IConfigObject)AcfManager).ConfigObject).BaseActions.RegisterMethod("GetPDIRData",
                GenericMethodGetPDIRData);

            ((IConfigObject)AcfManager).Events.LinkDeleted += OnDeviceItemToAssignedArDeleted;
        }

        /// <summary>
        /// Mirrors InitActions step by step, with the same method name and the same handler.
        /// </summary>
        private void CloseActions()
        {
            ((IConfigObject)((IConfigObject)AcfManager).ConfigObject).BaseActions.UnregisterMethod(
                "GetPDIRData");

            ((IConfigObject)AcfManager).Events.LinkDeleted -= OnDeviceItemToAssignedArDeleted;
        }

        /// <summary>
        /// Add Method - "GetPDIRData"
        /// </summary>
        /// <param name="methodData">methodData data</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Corresponds to the standard.")]
        private void GenericMethodGetPDIRData(IMethodData methodData)
        {
            // Finds the single plugin on the object that implements the SDB strategy interface and
            // asks it for its module list. It then combines both with the object to form the
            // return value.
            var configObject = methodData.ConfigObject;
            var pnSdbServiceService = configObject.AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;
            var moduleInfoSdb = pnSdbServiceService.GetModules();
            methodData.ReturnValue = Utility.GetPDIRDataPlus(configObject, pnSdbServiceService, moduleInfoSdb);
        }



        /// <summary>
        /// The sync role attribute may be only 'Not synchronized' when no IOCR is overwritten by port attributes.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Breaking down the method would be counterintuitive.")]
        private void CheckSyncRoleWithNiocr(ICheckConsistencyMethodData checkData)
        {
            // The early returns run in this order: controller supports MRPD with nIOCR, no IO
            // connectors, no MRP role, multiple IOCRs not generated. Only when none of them
            // applies are the connectors checked.
            IConfigBase devicePnIrt = ((IConfigObject)AcfManager).ConfigObject;

            IConfigObject ctrlInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface((IConfigObject)devicePnIrt);

            AttributeAccessCode status = new AttributeAccessCode();
            // Reads the flag from the controller interface, not from this device interface, and
            // uses false when the attribute cannot be read.
            var pnMrpdWithNiocrSupported = ctrlInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoMrpdWithNiocrSupported", status, false);

            if (pnMrpdWithNiocrSupported)
            {
                // Gen-2 or later devices support this feature.
                // Therefore it does not matter if IOCRs are generated.
                return;
            }

            // A null result ends the check. An empty collection reaches the loop and logs nothing.
            var ioConnectors = NavigationUtilities.GetIOConnectors(devicePnIrt.CoreObject);

            if (ioConnectors == null)
            {
                return;
            }

            // A role of 0, which is also the fallback when the attribute cannot be read, counts as
            // no MRP.
            uint mrpRole = ((IConfigObject)devicePnIrt).AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), 0);

            if (mrpRole == 0)
            {
                // no mrp
                return;
            }

            if (!SubmoduleGranularUtility.IsMultipleIOCRsGenerated(devicePnIrt))
            {
                // only the four iocr that are compatible with earlier devices are generated
                return;
            }

            // One connector with a sync role other than NotSynchronized is enough to fail the
            // check. The error is logged once and the loop stops.
            foreach (var ioc in ioConnectors)
            {
                // Check if some port has sync role 'Sync master' or 'Sync slave'.
                // In this case show an error message.
                // We only check the port attribute here. We cannot check the IOCR attribute, because
                // if sync role was overwritten by IOCR we would not detect this.
                if (PnAttributeUtility.GetAdjustedSyncRole(ioc) != AttributeValues.PnIrtSyncRole.NotSynchronized)
                {
                    // The page path becomes
                    // "AdvancedOptions.sec_RealtimeSettingsHeader.sec_IoCycleHeader". The
                    // navigator points the message at the update time property on that page.
                    const string ioCyclePageName = "AdvancedOptions" + "." + "sec_RealtimeSettingsHeader" + "." + "sec_IoCycleHeader";
                    ILocationNavigator locNavUpdateTime = GeneralUtilities.GetLocationNavigator((IConfigObject)devicePnIrt, "LogicalNet", ioCyclePageName, "PnUpdateTime", null);
                    // The error is set on the device interface, not on the offending connector.
                    checkData.SetReturnCode(devicePnIrt, ActionReturnCode.Error);
                    checkData.Log(devicePnIrt, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRPD_NIOCR_NOTALLOWED", new MessageCellParameters(locNavUpdateTime, null), "AdvancedOptions");
                    break;
                }
            }
        }



        /// <summary>
        /// Runs on every LinkDeleted event of this object but only acts on one relation.
        /// </summary>
        private void OnDeviceItemToAssignedArDeleted(object sender, ConfigObjectEventArgs e)
        {
            // Deletions that come from undo or abort handling are ignored, so the RT class is not
            // rewritten while that state is restored.
            var isAbortOrUndoAction = e.ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.AbortOrUndoAction);

            if (e.CreatedDuringUndo || isAbortOrUndoAction)
            {
                return;
            }

            // Any other event argument type, or any other relation ID, falls through without
            // changes.
            var args = e as LinkDeletedEventArgs;
            if (args != null &&
                args.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo)
            {
                IConfigBase configObject = e.ConfigObject;

                // singleton connector as target of a sharedDevice
                bool isIppWithoutSingleton = ProjectIntegratedSharedDeviceService.GetAssignedConnectors(configObject).Count >= 2;
                // When two or more connectors are still assigned, the RT class is set to
                // Class_1_RT through the business-logic service, which the using block then
                // disposes. For example, 2 connectors leads to a reset, while 1 or 0 leaves the
                // class unchanged.
                if (isIppWithoutSingleton)
                {
                    using (var blService = BLServiceFactory.GetBLService<IBaseBehavior>(configObject, "PnIrtIFDecentralBL"))
                    {
                        blService.GetBLProperty<byte>("RtClass").PropertyValue = (byte)AttributeValues.PnRtClass.Class_1_RT;
                    }
                }
            }
        }


        /// <summary>
        /// Printing of the synchronization properties.
        /// </summary>
        /// <param name="printItem">Currently print item.</param>
        /// <param name="rootPrintSection">Root print section of the current ACF.</param>
        /// <param name="pvcPropertyAdapters">Property container for property view control property adapters.</param>
        /// <param name="pnIrtIFDecentralPvc">Property view control.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "3#", Justification = "Corresponds to the standard.")]
        private void AddSynchronizationPropertyPage(IActionDataPrintItem printItem, IPrintingSection rootPrintSection, Siemens.Automation.Basics.DataBinding.IPropertyContainer pvcPropertyAdapters, PnIrtIFDecentralPvc pnIrtIFDecentralPvc)
        {
            // The print item's action data is cast directly to print data; its culture is used for
            // every string lookup below.
            var printData = (IPrintActionData)printItem.ActionData;
            // Reads display strings from the assembly's resources in the print culture.
            var rm = new ResourceManager("Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions).Assembly);

            // An existing synchronization subsection is reused, so repeated calls add to the same
            // subsection instead of creating a second one.
            var subsection = rootPrintSection.GetSubSection("sec_SynchronizationHeader");

            if (subsection == null)
            {
                subsection = rootPrintSection.AddSubSection("sec_SynchronizationHeader", rm.GetString(s_SnychronizationResourceEntry, printData.Culture), 2, PrintingSectionStyle.Heading1, 100, printItem);
            }

            // Guards against AddSubSection returning no subsection, in which case nothing is
            // printed.
            if (subsection != null)
            {
                // The three properties are added in order 1, 2, 3. Sync domain name and RT class
                // need an enabled adapter with a value, while sync role only needs a value.
                string propertyName = pnIrtIFDecentralPvc.IdSyncDomainNameTextBox;
                string propertyValue = string.Empty;
                string propertyDisplayName = string.Empty;
                Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter = pvcPropertyAdapters[propertyName];
                if (propertyAdapter !=  null && propertyAdapter.Enable && propertyAdapter.PropertyValue != null)
                {
                    propertyValue = propertyAdapter.PropertyValue.ToString();
                    propertyDisplayName = rm.GetString("Heading_SyncDomainName", printData.Culture);
                    if (subsection.GetProperty(propertyName) == null) // Check if section has not already added this property. -> Print each property only once.
                    {
                        subsection.AddProperty(propertyName, propertyDisplayName, propertyValue, null, 1, false, 100, printItem);                    
                    }
                }

                propertyName = pnIrtIFDecentralPvc.IdRtClassRtRadioButton;
                propertyAdapter = pvcPropertyAdapters[propertyName];
                if (propertyAdapter != null && propertyAdapter.Enable && propertyAdapter.PropertyValue != null)
                {
                    // The raw value is converted to a byte and printed as the enum member's name.
                    // A value equal to Class_1_RT prints "Class_1_RT".
                    propertyValue = ((AttributeValues.PnRtClass)Convert.ToByte(propertyAdapter.PropertyValue)).ToString();
                    propertyDisplayName = rm.GetString("Heading_RtClass", printData.Culture);
                    if (subsection.GetProperty(propertyName) == null) // Check if section has not already added this property. -> Print each property only once.
                    {
                        subsection.AddProperty(propertyName, propertyDisplayName, propertyValue, null, 2, false, 100, printItem);
                    }
                }

                propertyName = pnIrtIFDecentralPvc.IdSyncRoleComboBox;
                propertyAdapter = pvcPropertyAdapters[propertyName];
                if (propertyAdapter != null && propertyAdapter.PropertyValue != null)
                {
                    // Converted the same way. A value equal to NotSynchronized prints
                    // "NotSynchronized", and it is printed even when the adapter is disabled.
                    propertyValue = ((AttributeValues.PnIrtSyncRole)Convert.ToByte(propertyAdapter.PropertyValue)).ToString();
                    propertyDisplayName = rm.GetString("Heading_SyncRole", printData.Culture);
                    if (subsection.GetProperty(propertyName) == null) // Check if section has not already added this property. -> Print each property only once.
                    {
                        subsection.AddProperty(propertyName, propertyDisplayName, propertyValue, null, 3, false, 100, printItem);
                    }
                }
            }
        }
    }
}
