namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Application.Services;
    using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters;
    using Siemens.Welrator.HwConfiguration.Isochron.ParameterChangedNotifications.InputParameters;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
    using Siemens.Welrator.HwConfiguration.Isochron;

    /// <summary>
    /// Provides editing for interface submodules of PN IO-Controllers that support IRT
    /// </summary>
    [Acf("AcfPnIrtIFCentral", 10, 5, 0, 0)]
    public class AcfPnIrtIFCentral : AcfPnIOIFCentral
    {
        private readonly string[] s_EditModes =
        {
            "PropertyPage", "EmbeddedPropertyPage", "PropertiesForTable",
            "RequestPropertyPageContent", "AccessRestrictedProperties"
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfPnIrtIFCentral"/> class.
        /// </summary>
        /// <param name="acfInfo">The ACF info.</param>
        public AcfPnIrtIFCentral(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #region IAcf Members

        /// <summary>
        /// Initializes this acf.\n
        /// Registers attributes and module actions.
        /// </summary>
        /// <param name="mgr">The acf manager.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // Base initialization runs before this class registers its own actions and attributes.
            base.InitAcf(mgr);

            InitActions();
            InitAttributes();
        }

        /// <summary>
        /// Prepares the PN interface submodule for removal.
        /// </summary>
        public override void PrepareRemove()
        {
            CloseActions();
            base.PrepareRemove();
        }

        #endregion

        #region Callback methods

        /// <summary>
        /// Handles the 'EditPrepare'-Action.
        /// </summary>
        /// <param name="sequenceNumber">The sequence number.</param>
        /// <param name="data">Contains the method data.</param>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            // A null argument is ignored instead of throwing.
            if (data == null)
            {
                return;
            }

            // The cast throws when the action data is not edit action data.
            IEditActionData editActionData = (IEditActionData)data;
            IList<string> groupingNodes = new List<string> { "ParameterRealtimeSettingsMenu", "ParameterInterfaceOptionsMenu" };

            // Only the two property page modes set Handled. SelectedProperties adds adapters but
            // leaves Handled unset.
            if (editActionData.EditMode == "EmbeddedPropertyPage" || editActionData.EditMode == "PropertyPage")
            {
                IServiceProvider workingcontextProvider = (IServiceProvider)editActionData.CustomArguments["WorkingContextProvider"];

                bool multipleMrpEnabled = MultipleMrpUtilities.AreMultipleInstancesAvailable(this.ConfigObject);

                AddMediaRedundancyMenuToTreeAnchor(data, groupingNodes, workingcontextProvider, multipleMrpEnabled);

                new PnIrtIFCentralPvc(data.CurrentObject, s_ControllerDialogName, groupingNodes, workingcontextProvider).Initialize(editActionData);

                editActionData.Handled = true;
            }
            else if (editActionData.EditMode == "SelectedProperties")
            {
                IConfigBase currObj = this.AcfManager.ConfigObject;
                IActionDataEditItem actionDataEditItem = editActionData.GetFirstItem(currObj, ActionObjectRoles.ChildRole) as IActionDataEditItem;
                PropertyAdapterBase adapter = null;

                // No working context provider is passed here, unlike the property page branch.
                PnIrtIFCentralPvc irtIFCentralPvc = new PnIrtIFCentralPvc(data.CurrentObject, s_ControllerDialogName, groupingNodes, null);
                foreach (string propertyName in actionDataEditItem.AdapterNames)
                {
                    if (propertyName == "SyncRoleComboBoxController")
                    {
                        adapter = irtIFCentralPvc.CreateAdapterSyncRoleComboBox();
                    }
                    else if (propertyName == "RtClassComboBox")
                    {
                        adapter = irtIFCentralPvc.CreateAdapterRtClassComboBox();
                    }
                    else if (propertyName == "SendClockComboBox")
                    {
                        adapter = irtIFCentralPvc.CreateSendclockPropertyAdapter();
                    }

                    if (adapter != null)
                    {
                        actionDataEditItem.TryAddPropertyAdapter(adapter);
                    }
                }
            }
        }

        /// <summary>
        ///     Handles the 'Print'-Action.
        /// </summary>
        /// <param name="step">The current execution step.</param>
        /// <param name="data">Contains the action data.</param>
        protected override void PrintMain(int step, IActionData data)
        {
            // Unlike EditPrepare, a null argument throws here.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            IPrintActionData printData = (IPrintActionData)data;
            IConfigBase ioController = printData.CurrentObject;
            PrintingUtilitiesWorkingContextProvider printingWorkingContextProvider = new PrintingUtilitiesWorkingContextProvider(Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(ioController));
            IList<string> groupingNodes = new List<string>();
            groupingNodes.Add("ParameterInterfaceOptionsMenu");
            groupingNodes.Add("ParameterRealtimeSettingsMenu");

            PnIrtIFCentralPvc irtIFCentralPvc = new PnIrtIFCentralPvc(ioController, s_ControllerDialogName, groupingNodes, printingWorkingContextProvider);
            string controlPrefix = irtIFCentralPvc.GetControlPrefix();
            ConfigPropertyContainer printingPropertyAdapters = new ConfigPropertyContainer();

            ((PnBasicIFPvc)irtIFCentralPvc).CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);
            // The PnBasicIFPvc-typed call above runs first, then this one, and both fill the same
            // container.
            irtIFCentralPvc.CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);
            irtIFCentralPvc.CreatePropertyAdaptersIoCommunication(printingPropertyAdapters);
            irtIFCentralPvc.CreatePropertyAdaptersSynchronization(printingPropertyAdapters);
            irtIFCentralPvc.CreatePropertyAdaptersRealtimeOptions(printingPropertyAdapters);

            List<string> additionalSections = new List<string>();

            // A missing section is queued by name for DoGetPrintingData. An empty section is
            // filled here, and a section that already holds properties is left as it is.
            IPrintingSection printSection = PrintingUtilities.GetPrintingSection(printData, string.Format("{0}_Print", "ParameterInterfaceOptionsMenu"));
            if (printSection == null)
            {
                // Queued entries take the form header@menu, for example
                // sec_InterfaceOptionsHeader@ParameterInterfaceOptionsMenu.
                additionalSections.Add(string.Format("{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu"));
            }
            else if (printSection.Properties.Count() == 0)
            {
                PrintingUtilities.AddPrintingDataToSection(printSection, printData, printingPropertyAdapters, s_ControllerDialogName, string.Format("{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu"), controlPrefix, typeof(PNFunctions).Assembly);
            }
            printSection = PrintingUtilities.GetPrintingSection(printData, string.Format("{0}_Print", "ParameterRealtimeSettingsMenu"));
            if (printSection == null)
            {
                // Without a realtime settings section, its header and all three sub-headers are
                // queued.
                additionalSections.Add(string.Format("{0}@{1}", "sec_RealtimeSettingsHeader", "ParameterRealtimeSettingsMenu"));
                additionalSections.Add("sec_IoCommunicationHeader");
                additionalSections.Add("sec_SynchronizationHeader");
                additionalSections.Add("sec_RealtimeOptionsHeaderIrt");
            }
            else if (printSection.Properties.Count() == 0)
            {
                IPrintSectionDto printSectionDto = new PrintSectionDto(
                    dialogName: s_ControllerDialogName,
                    actionItem: (printData.FirstItem as IActionDataPrintItem),
                    printSection: printSection,
                    printData: printData,
                    printingPropertyAdapters: printingPropertyAdapters,
                    controlPrefix: controlPrefix,
                    resourceManager: ResourceManager);

                IPrintSectionHelper printSectionHelper = new PrintSectionHelper();
                AddRealtimeSettingsPropertyPages(printSectionDto, printSectionHelper);
            }

            PrintingUtilities.DoGetPrintingData(
                printData,
                printingPropertyAdapters,
                s_ControllerDialogName,
                additionalSections,
                new List<string>(),
                typeof(PNFunctions).Assembly);
        }

        /// <summary>
        /// Process the Print anchor.
        /// </summary>
        /// <param name="methodData">Contains the method data.</param>
        protected override void ProcessPrintAnchor(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            IActionDataPrintItem printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            IPrintingSection printSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            IPrintActionData printData = printItem.ActionData as IPrintActionData;
            // A missing section or missing print data ends the call with no output.
            if ((printData == null) || (printSection == null))
            {
                return;
            }

            IConfigBase ioControllerInterfaceSubmodule = ConfigObject;

            PrintingUtilitiesWorkingContextProvider printingWorkingContextProvider = new PrintingUtilitiesWorkingContextProvider(Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(ioControllerInterfaceSubmodule));

            PnIrtIFCentralPvc irtPvc = new PnIrtIFCentralPvc(ioControllerInterfaceSubmodule, s_ControllerDialogName, new List<string>(), printingWorkingContextProvider);
            string controlPrefix = irtPvc.GetControlPrefix();
            ConfigPropertyContainer printingPropertyAdapters = new ConfigPropertyContainer();
            string propertyPage = string.Empty;

            // The DTO is built only in branches that read Value. Its factory captures the adapter
            // container, and Value is read only after the adapters for that branch exist.
            Lazy<IPrintSectionDto> printSectionDto = new Lazy<IPrintSectionDto>(
                            () => new PrintSectionDto(
                                dialogName: s_ControllerDialogName,
                                actionItem: printItem,
                                printSection: printSection,
                                printData: printData,
                                printingPropertyAdapters: printingPropertyAdapters,
                                controlPrefix: controlPrefix,
                                resourceManager: ResourceManager));

            // Section names are matched by substring, in this order, and only the first match is
            // handled. A section that matches none of them gets no output.
            if (printSection.Name.Contains("ParameterInterfaceOptionsMenu"))
            {
                ((PnBasicIFPvc)irtPvc).CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);
                irtPvc.CreatePropertyAdaptersInterfaceOptions(printingPropertyAdapters);

                propertyPage = string.Format("{0}@{1}", "sec_InterfaceOptionsHeader", "ParameterInterfaceOptionsMenu");
                PrintingUtilities.AddPrintingDataToSection(printSection, printData, printingPropertyAdapters, s_ControllerDialogName, propertyPage, controlPrefix, typeof(PNFunctions).Assembly);
            }
            else if (printSection.Name.Contains("ParameterRealtimeSettingsMenu"))
            {
                irtPvc.CreatePropertyAdaptersIoCommunication(printingPropertyAdapters);

                // Synchronization adapters are printed only when HasRTSync finds KC_K32 together
                // with IRT or IRThighPerformance frames.
                if (HasRTSync(methodData.ConfigObject))
                {
                    irtPvc.CreatePropertyAdaptersSynchronization(printingPropertyAdapters);
                }

                irtPvc.CreatePropertyAdaptersRealtimeOptions(printingPropertyAdapters);

                IPrintSectionHelper printSectionHelper = new PrintSectionHelper();
                AddRealtimeSettingsPropertyPages(printSectionDto.Value, printSectionHelper);
            }
            else if (printSection.Name.Contains(s_TreeNodeEthernetNode) || printSection.Name.Contains(s_TreeNodeEthernetNodeOther))
            {
                // Ethernet node sections are printed by the node returned for level 3, which gets
                // the same method data.
                IConfigBase ethernetNode = NavigationUtilities.GetNode(methodData.ConfigObject, 3);
                if (ethernetNode != null)
                {
                    ethernetNode.BaseActions.CallMethod(methodData);
                }
            }
            else if (printSection.Name.Contains("ParameterMediaRedundancyMenu"))
            {
                this.AddPrintingSectionMediaRedundancy(ioControllerInterfaceSubmodule, printSectionDto.Value, printingWorkingContextProvider, irtPvc);
            }
        }

        private void AddRealtimeSettingsPropertyPages(IPrintSectionDto printSectionDto, IPrintSectionHelper printSectionHelper)
        {
            // The following logic is required because the real realtime settings section is a combined dialog
            var sectionValues = printSectionDto.ResourceManager.GetString(s_RealtimeSettingsResourceEntry, printSectionDto.PrintActionData.Culture);
            // The combined section gets the generated style and the value 1000. Synchronization
            // and realtime options are added after it as entries 2 and 3.
            printSectionDto.PrintSection.SetSectionValues(sectionValues, printSectionDto.PrintSection.SortIndex, PrintingSectionStyle.GeneratedSection, 1000);

            // The realtime settings tab is composed of IO communication and IRT real time options fragments
            AcfPnIOIFCentral.AddPrintingSectionIOCommunication(printSectionDto, printSectionHelper);

            printSectionHelper.AddPrintingSection("sec_SynchronizationHeader", s_SynchronizationResourceEntry, 2, printSectionDto);

            printSectionHelper.AddPrintingSection(
                "sec_RealtimeOptionsHeaderIrt",
                s_RealtimeOptionsResourceEntry,
                3,
                printSectionDto);
        }

        /// <summary>
        /// Multicast method 'GetPropertyViewControlId'.
        /// This method is registered for "SelectDeviceSubmodule" and should be called inside of it.
        /// </summary>
        /// <param name="methodData">
        /// The method data contains the arguments.</param>
        protected override void MulticastMethodGetPropertyViewControlId(IMethodData methodData)
        {
            base.MulticastMethodGetPropertyViewControlId(methodData);
        }

        #region IUploadImportUpdateSupport members

        /// <summary>
        /// Gets the object whose attribute should be changed.
        /// </summary>
        /// <param name="configObject">
        /// The interface submodule.
        /// </param>
        /// <param name="attributeName">
        /// The name of the attribute that should be changed.
        /// </param>
        /// <returns>
        /// The object.
        /// </returns>
        public override IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            IConfigObject uploadImportObject = base.GetObjectToSetUploadImportAttribute(configObject, attributeName);

            if (uploadImportObject != null)
            {
                return uploadImportObject;
            }

            return null;
        }

        /// <summary>
        /// This methods returns the hash table for the backpackattributes .
        /// </summary>
        /// <param name="backPackAttributes">The back pack attributes to fill:  BackPackId, StringValueOfBackPackAttribute</param>
        protected override void GetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            // Base entries are added first. A null dictionary after that leaves nothing to extend.
            base.GetBackPackStuffIfAny(ref backPackAttributes);

            // Check if base has back pack attributes
            if (backPackAttributes == null)
            {
                return;
            }

            AttributeAccessCode localAC = new AttributeAccessCode();

            // Check base has flag PnIsoGlobalTiToAutoCalc
            if (!this.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsoGlobalTiToAutoCalc", localAC, true))
            {
                // Global Ti and To are stored only when automatic calculation is off. The flag
                // defaults to true, so a missing flag writes nothing.
                long globalTi = this.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalTi", localAC.GetNew(), 0L);
                long globalTo = this.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIsoGlobalTo", localAC.GetNew(), 0L);

                // Serialize Global Ti and Global To as comma separated values
                StringBuilder backPackBuilder = new StringBuilder();
                // The values are stored under key 1064 as "Ti,To", so 250 and 500 become
                // "250,500".
                backPackBuilder.AppendFormat("{0},{1}", globalTi, globalTo);
                string backPackData = backPackBuilder.ToString();
                // Dictionary.Add throws if key 1064 is already present.
                backPackAttributes.Add(1064L, backPackData.ToString());
            }
        }

        /// <summary>
        /// This methods transfers the backpack attributes to the object.
        /// </summary>
        /// <param name="backPackAttributes">The back pack attributes, filling of BackPackId, StringValueOfBackPackAttribute</param>
        protected override void SetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            base.SetBackPackStuffIfAny(ref backPackAttributes);

            // Check if base has back pack attributes
            if (backPackAttributes == null)
            {
                return;
            }

            string backPackDataAvaliable;
            if (!backPackAttributes.TryGetValue(1064L, out backPackDataAvaliable))
            {
                return;
            }

            // The values go to the internal OB attributes, not back to PnIsoGlobalTi and
            // PnIsoGlobalTo, and automatic calculation is then switched off there.
            string[] dataArray = backPackDataAvaliable.Split(',');

            // After split we should have two numbers, length 2
            if (dataArray.Length != 2)
            {
                // Anything other than exactly two comma-separated parts is ignored, such as "250"
                // or "250,500,0".
                return;
            }

            // A part that is not an integer makes Convert.ToInt64 throw.
            long globalTiInternalOB = Convert.ToInt64(dataArray[0]);
            long globalToInternalOB = Convert.ToInt64(dataArray[1]);

            // Upate Ti Internal DB and To Internal DB
            this.AcfManager.ConfigObject.AttributeAccess.SetAnyAttribute("PnIsoTiInternalOB", globalTiInternalOB);
            this.AcfManager.ConfigObject.AttributeAccess.SetAnyAttribute("PnIsoToInternalOB", globalToInternalOB);

            // Update Ti to autocalc flag
            this.AcfManager.ConfigObject.AttributeAccess.SetAnyAttribute("PnIsoTiToAutoCalcInternalOB", false);
        }

        #endregion        
        #endregion

        #region Private methods

        private void InitAttributes()
        {
            IAttributeAccess attributeAccess = AcfManager.AttributeAccess;

            // Initialize the PnIrtMaxLineDepth attribute
            attributeAccess.AddAnyAttribute<int>("PnIrtMaxLineDepth", GetMaxLineDepth, null);

            // Initialize PnIrtHighestSyncClass and PnIrtSwitchActualBridgingDelay both are in pn23 together and have the same Offset in pn23
            IPn23ValueAccessor pn23ValueAccessor = new Pn23ValueAccessor(this.ConfigObject.CoreObject);
            attributeAccess.AddAnyAttribute<uint>("PnIrtHighestSyncClass", pn23ValueAccessor.GetPn23Value, pn23ValueAccessor.SetPn23);
            attributeAccess.AddAnyAttribute<uint>("PnIrtSwitchActualBridgingDelay", pn23ValueAccessor.GetPn23Value, pn23ValueAccessor.SetPn23);

            PnIsochronUtilities.InitGlobalTiToAttributes(this.AcfManager.ConfigObject);

            // This handler is unregistered in CloseActions with an equal delegate.
            this.AcfManager.Events.RegisterAttributeChanged("PnIoSendClockFactor", new ConfigObjectEventHandler(SendClockChangedNotification));
        }

        /// <summary>
        /// Registers to all actions.
        /// </summary>
        private void InitActions()
        {
            IBaseActions actions = this.AcfManager.ConfigObject.BaseActions;
            actions.RegisterMethod("UpdateFramesForDfp", GenericMethodUpdateFramesForDfp);
            actions.RegisterMethod("GetPDIRSubframeData", GenericMethodGetPDIRSubframeData);
            actions.RegisterMethod("SetPDIRData", GenericMethodSetPDIRSubframeData);
            // EditInit hooks EditFinalize into each edit action in these five modes.
            actions.RegisterForEditAction(s_EditModes, EditInit);
        }

        /// <summary>
        /// Unregisters from all actions.
        /// </summary>
        private void CloseActions()
        {
            IBaseActions actions = this.AcfManager.ConfigObject.BaseActions;
            actions.UnregisterMethod("UpdateFramesForDfp");
            actions.UnregisterMethod("GetPDIRSubframeData");
            actions.UnregisterMethod("SetPDIRData");
            // This uses the same s_EditModes array and EditInit method as InitActions.
            actions.UnregisterForEditAction(s_EditModes, EditInit);
            // A new delegate for the same instance method compares equal to the one created in
            // InitAttributes.
            this.AcfManager.Events.UnregisterAttributeChanged("PnIoSendClockFactor", new ConfigObjectEventHandler(SendClockChangedNotification));
        }

        /// <summary>
        /// Handles the 'EditInit'-Action.
        /// </summary>
        /// <param name="sender">The sender of the Action.</param>
        /// <param name="e">Contains the 'ActionInitEventArgs'-Action data.</param>
        private void EditInit(object sender, ActionInitEventArgs e)
        {
            // EditFinalize is attached at step 9010 of the action that raised this init event.
            e.ActionManager.RegisterForStep(9010, EditFinalize);
        }

        private void EditFinalize(int sequenceNumber, IActionData data)
        {
            IEditActionData editActionData = data as IEditActionData;
            if (editActionData == null)
            {
                return;
            }

            // PropertyPage and EmbeddedPropertyPage are not extended here, because EditPrepare
            // builds those pages.
            if (editActionData.EditMode == "RequestPropertyPageContent" ||
                editActionData.EditMode == "AccessRestrictedProperties" ||
                editActionData.EditMode == "PropertiesForTable")
            {
                ConfigPropertyContainer propertyContainer = editActionData.PropertyContainer as ConfigPropertyContainer;
                if (propertyContainer == null)
                {
                    return;
                }

                foreach (string propertyName in propertyContainer.Properties)
                {
                    // A property with no extending adapter keeps its own adapter.
                    IPropertyAdapter adapter = SharedDeviceUtility.GetExtendingPropertyAdapter(editActionData.CurrentObject, propertyContainer[propertyName], false);

                    if (adapter == null)
                    {
                        continue;
                    }

                    propertyContainer.ExtendPropertyAdapter(propertyName, adapter);
                }
            }
        }

        /// <summary>
        /// Gets the allowed count of lines, between two cascaded IRT-Switches, which are not of the class IRTflex,
        /// are added up in an IRT train and send and receive the same frames.
        /// </summary>
        /// <param name="configAttributes">
        /// The configuration Attributes.
        /// </param>
        /// <param name="properties">
        /// The properties of the attribute.
        /// </param>
        /// <param name="accessCode">
        /// The access Code.
        /// </param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>
        /// The IRT train length.
        /// </returns>
        private int GetMaxLineDepth(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, int defaultValue)
        {
            // The default value is ignored. A controller with no IO system, no devices or no IRT
            // device reports 0.
            return CalculateMaxLineDepth();
        }

        protected override void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            base.MethodConsistencyCheck(methodData);

            // The IRT checks run only while the IO controller operating mode is active.
            if (PnAttributeUtility.IsPnIoControllerOperatingModeActive(this.AcfManager.ConfigObject))
            {
                ConsistencyCheckIrtIFCentral(methodData, this.AcfManager.ConfigObject, this.SyncDomain);
            }
        }

        /// <summary>
        ///     Notifies all Isochronous Dlcs about the SendClockFactor change.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void SendClockChangedNotification(object sender, ConfigObjectEventArgs e)
        {
            // Nothing is sent while undo restores the attribute.
            if (e.CreatedDuringUndo == false)
            {
                IConfigBase controllerInterfaceSubmodule = this.ConfigObject;
                // The factor is scaled by 0.03125 and then by 1,000,000. A factor of 32 gives 32 ×
                // 0.03125 = 1, so NewValue becomes 1,000,000. A missing attribute reads as 0 and
                // sends 0.
                decimal sendClockTime = (decimal)controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoSendClockFactor", new AttributeAccessCode(), 0L) * (decimal)0.03125 * (decimal)1000000;
                IConfigBase ioController = controllerInterfaceSubmodule.LinkAccess.ParentObject;
                // The parent object supplies the CPU name and is also the object handed to
                // IsochronUtility.
                IConfigBase ioDev = ioController;

                IBusParameterChangedInputParameters inputPara = new BusCycleChangedInputParameters
                {
                    CpuName = AttributeUtilities.GetName(ioController.CoreObject),
                    BuilderWrapper = new BuilderWrapper(this.ConfigObject.CoreObject),
                    Filter = new DecentralPnSendclockFilter(new Dictionary<string, object>()),
                    HwcnIsoInfoProvider = Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(this.AcfManager.ConfigObject).DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.HwcnIsochronInfoProvider") as IHwcnIsochronInfoProvider,
                    NewValue = sendClockTime
                };

                IsochronUtility.BusParameterChanged(ioDev, inputPara);
            }
        }

        private void ConsistencyCheckIrtIFCentral(IMethodData methodData, IConfigBase controllerInterfaceSubmodule, IConfigBase syncDomain)
        {
            IAcfSyncDomain acfSyncDomain = null;
            // Without a sync domain, the send clock, synchronized IO data and IR frame data checks
            // are skipped. The IRT top, boundary and CPU interface checks still run.
            if (syncDomain != null)
            {
                acfSyncDomain = syncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            }

            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;

            // Get IO controller
            IConfigObject ioController = NavigationUtilities.GetIOController(controllerInterfaceSubmodule);
            if (ioController != null)
            {
                PnIrtSyncRole controllerSyncRole = Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnAttributeUtility.GetAdjustedSyncRole(ioController);

                // Consistency check if a sendclock is selected which is not supported
                if (controllerSyncRole == PnIrtSyncRole.SyncMaster && syncDomain != null)
                {
                    CheckSupportedSendClockFactor(acfSyncDomain, controllerInterfaceSubmodule, checkData);
                }

                // Consistency check if synchronized IO data exist although the IO controller is not synchronized
                if (controllerSyncRole == PnIrtSyncRole.NotSynchronized && syncDomain != null)
                {
                    CheckSynchronizedIOData(controllerInterfaceSubmodule, checkData);
                }

                // Consistency check if IRTtop is activated and NoS via other path
                if (controllerSyncRole == PnIrtSyncRole.SyncSlave)
                {
                    CheckIrtTop(controllerInterfaceSubmodule, checkData);
                }
            }

            // Consistency check if a port is a boundary port but with other boundary port options than '0'
            CheckSlavesOutsideOfTheBoundariesOfSyncDomain(checkData);

            IOBAccess contextOBAccess = this.AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager") as IOBAccess;
            PnIsochronUtilities.CheckIfCPUInterfaceSynchronised(ConfigObject, checkData, contextOBAccess);

            if (acfSyncDomain != null)
            {
                CheckConsistencyUtility.CheckMaxNoIrFrameData(controllerInterfaceSubmodule, acfSyncDomain, checkData, true);
            }
        }

        private void GenericMethodUpdateFramesForDfp(IMethodData methodData)
        {
            IPnDfpFrameData dfpFrame = methodData.Arguments["DfpFrame"] as IPnDfpFrameData;
            var originalFrames = methodData.Arguments["OriginalFrames"] as List<IPnFrameData>;
            // The controller's frame list is keyed by the hash code of the controller Id.
            int controllerKey = NavigationUtilities.GetIOController(methodData.ConfigObject.CoreObject).Id.GetHashCode();
            // Nothing changes when either argument is missing or of a different type.
            if ((dfpFrame == null) || (originalFrames == null))
            {
                return;
            }

            var frameListOfController = AttributeUtilities.GetPnFrameList(methodData.ConfigObject);
            if (frameListOfController != null)
            {
                foreach (IPnFrameData originalFrame in originalFrames)
                {
                    // The original frames are removed before the DFP frame is added, so the
                    // controller's list ends up holding the one DFP frame in their place.
                    frameListOfController[controllerKey].Remove(originalFrame);
                }

                frameListOfController[controllerKey].Add(dfpFrame);
            }
        }

        /// <summary>
        /// Method returns the PDIRSubframeData. If recordwithoutHeader is true,
        /// the normal PDIR subframe data record is returned. Otherwise for upload this
        /// record with header is transformed in order to complete a device description
        /// of an IRT device with network components (a kind of system redundancy).
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void GenericMethodGetPDIRSubframeData(IMethodData methodData)
        {
            if (methodData.ConfigObject == null)
            {
                return;
            }

            // Only the presence of the isRecordwithoutHeader key matters; its value is never read.
            bool recordWithoutHeader = false;

            // Check weather MethodArgument exists
            for (int arguementValuePair = 0;
                arguementValuePair < methodData.Arguments.Count;
                arguementValuePair++)
            {
                if (methodData.Arguments.AllKeys[arguementValuePair] ==
                    "isRecordwithoutHeader")
                {
                    recordWithoutHeader = true;
                }
            }

            // ReturnValue ends up in one of three states. It is false when no record exists. It
            // holds the raw bytes when no header was asked for. Otherwise it is true, and the
            // record with header is in the PDIRSubframeDataEntry argument.
            byte[] pdirSubframeDataLocal = SdbUtility.GetPDIRSubframeData(
                methodData.ConfigObject);

            if (pdirSubframeDataLocal == null)
            {
                // If incorrect data exist, return Argument "False" to handle exception
                methodData.ReturnValue = false;
                return;
            }

            if (recordWithoutHeader == true)
            {
                methodData.ReturnValue = pdirSubframeDataLocal;
                return;
            }

            // This is called for upload module, therefore build record with header
            ParameterDatasetStruct recordWithHeader = new ParameterDatasetStruct(false);

            // Upload sets ParaDSNumber independent from previous use as write optimized.
            recordWithHeader.ParaDSNumber = 0x8020;
            // The raw record becomes the only parameter block of the record with header.
            recordWithHeader.AddParaBlock(pdirSubframeDataLocal);

            // When calling a method within a method, the return value of inner method
            // affects outer method. In the editor (MMC) the return value of a method can
            // not be accessed, therefore transfer data within the argument.
            methodData.Arguments["PDIRSubframeDataEntry"] = recordWithHeader.ToByteArray;

            // Setting return value to true, which is evaluated in caller command method
            // Workaround
            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Method interprets data from controller interface submodule datarecord 16#8000.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void GenericMethodSetPDIRSubframeData(IMethodData methodData)
        {
            // The record is read big-endian. When the block type at offset 12 is not 0x0206, no
            // attribute is changed.
            BlobCreator creator = new BlobCreator((byte[])methodData.Arguments["DataRecordBlock"]);
            creator.BigEndian = true;
            creator.Index = 12;

            // the first two octets, per struct definition named ParaBlockType, are
            // evaluated: value equals 0x0206
            if (creator.DeSerializeShort() == 0x0206)
            {
                // the second two octets are evaluated, named together with the two octets
                // before ParaBlockLength: value is 28 for v2; for v0 and v1 28 and 20 is a
                // valid value
                short paraBlockLength = creator.DeSerializeShort();

                // reset the index in order to avoid errors caused by the first two header
                // fields
                creator.Index = 12;

                // +4 because the four header octets are not counted in ParaBlockLength
                byte[] readbackParameterDataSet = creator.DeSerializeByteArrayOfKnownSize(paraBlockLength + 4);

                // The block copied here runs from offset 12 and is ParaBlockLength plus 4 bytes
                // long. A length of 28 gives 32 bytes.
                PDIRGlobalData localStructPDIRGlobalData = new PDIRGlobalData();
                localStructPDIRGlobalData.ByteArrayToStruct(readbackParameterDataSet);

                // check Parameter Block Version, this is done by evaluating the low
                // significant half byte (four bit) of the datafield ParaBlockVersion
                if ((localStructPDIRGlobalData.ParaBlockVersion & 0x0f) < 2)
                {
                    // Version 0 = None, 1 = CUT, case is not supported in model, it is
                    // set to DoNotForward without further notification
                    ConfigObject.AttributeAccess.SetAnyAttribute<string>("PnIrtForwardingModeEnumText",
                        "$0#none%");

                    ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtForwardingMode",
                        0);
                }
                else if ((localStructPDIRGlobalData.ParaBlockVersion & 0x0f) == 2)
                {
                    // Set the index to the first PortDataCommon entry, the haeder with one
                    // PortDataCommon entry in sum length is 20 + 8 = 28, therefore jump over
                    // eight octets in the choosen implementation
                    creator.Index += 8;

                    // Only the first PortDataCommon entry is read, four bytes. Its ForwardingMode
                    // decides the mode for the whole interface.
                    byte[] readbackPortDataCommon = creator.DeSerializeByteArrayOfKnownSize(4);

                    PDIRFrameDataProperties portDataCommon = new PDIRFrameDataProperties();
                    portDataCommon.ByteArrayToStruct(readbackPortDataCommon);

                    // Zero selects absolute mode, and any other value selects relative mode.
                    if (portDataCommon.ForwardingMode == 0)
                    {
                        ConfigObject.AttributeAccess.SetAnyAttribute<string>("PnIrtForwardingModeEnumText",
                            "$1#Absolute%");
                        ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtForwardingMode",
                            1);
                    }
                    else
                    {
                        ConfigObject.AttributeAccess.SetAnyAttribute<string>("PnIrtForwardingModeEnumText",
                            "$2#Relative%");
                        ConfigObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtForwardingMode",
                            2);

                        // Bridge delays in relative mode are lower than in absolute mode, The
                        // bridge delay of the actual device is subtracted according to the
                        // maximum value for v2.
                        localStructPDIRGlobalData.BridgeDelay -= 100;
                    }
                }

                // This is written after the version branch, so a relative-mode value has already
                // been reduced by 100. When the low four bits exceed 2, neither branch runs: the
                // forwarding mode stays as it was and the bridge delay is stored unchanged.
                ConfigObject.AttributeAccess.SetAnyAttribute<int>(
                    "PnIrtSwitchBridgingDelay",
                    (int)localStructPDIRGlobalData.BridgeDelay);

                // Check Whether Ports Exist
                if (localStructPDIRGlobalData.PortCount > 0)
                {
                    // If the model's port count differs from the record's, the method returns. By
                    // then the bridging delay is already written, but no port delays have changed.
                    IConfigObjectCollection modules = NavigationUtilities.GetPortModules(ConfigObject);

                    // Compare the count of ports reported with port array
                    // to port count of port array in record
                    if (modules.Count != localStructPDIRGlobalData.PortCount)
                    {
                        // catch uneven eventualities, e.g. different port count fromport
                        // array and port count in record.
                        return;
                    }

                    // Get offset between every port values in read record
                    int portDataCommonLength = GetOffset(localStructPDIRGlobalData);

                    // Set indexofTx is key value of first index
                    int indexofTx = 24;

                    // Set the largest TX DelayPort for each ports
                    SetMaxPortdelays(
                        localStructPDIRGlobalData,
                        modules,
                        portDataCommonLength,
                        indexofTx);
                }
            }
        }

        /// <summary>
        /// Calculates the Offset between every port parameters.
        /// Offset is 8 byte for PDIRGlobalData is V0 or V1 and Offset is 16 byte for PDIRGlobalData is V2
        /// </summary>
        /// <param name="pdIRGlobalData">PDIRGlobalData .</param>
        private int GetOffset(ParameterDSStruct pdIRGlobalData)
        {
            // Only the low four bits of ParaBlockVersion count, so 0x12 is treated as version 2
            // and gets 16 bytes per port.
            int offsetGet = 8;
            if ((pdIRGlobalData.ParaBlockVersion & 0x0f) == 2)
            {
                offsetGet *= 2;
            }

            return offsetGet;
        }

        /// <summary>
        /// Assigns the Maximum Transmit Delays to the respective ports of PDIRGlobalData.
        /// </summary>
        /// <param name="pdIRGlobalData">The parameter dataset struct.</param>
        /// <param name="ports">List of port property.</param>
        /// <param name="offsetTx">The offset between every port parameters.</param>
        /// <param name="indexofTx">The addresses value of Tx index.</param>
        private void SetMaxPortdelays(PDIRGlobalData pdIRGlobalData, IConfigObjectCollection ports, int offsetTx, int indexofTx)
        {
            for (int i = 0; i < pdIRGlobalData.PortCount; i++)
            {
                // Ports are matched on a PositionNumber equal to the zero-based record index. A
                // record index with no matching port is skipped.
                IConfigBase port = GetFirstOrDefaultPortWithPositionNumber(i, ports);
                if (port != null)
                {
                    // Set the Tx and Rx Delays for Ports
                    int rxTime, txTime;
                    // Port i's data starts at 24 + i × offset. For the third entry (i = 2),
                    // version 2 reads at 24 + 2 × 16 = 56, and versions 0 and 1 read at 24 + 2 × 8
                    // = 40.
                    int offsetport = indexofTx + (i * offsetTx);
                    pdIRGlobalData.GetPortData(offsetport, out txTime, out rxTime);
                    port.AttributeAccess.SetAnyAttribute<int>("PnIrtPortTxDelay", txTime);
                    port.AttributeAccess.SetAnyAttribute<int>("PnIrtPortRxDelay", rxTime);
                }
            }
        }

        private IConfigBase GetFirstOrDefaultPortWithPositionNumber(int i, IConfigObjectCollection ports)
        {
            foreach (IConfigBase port in ports)
            {
                // The first port with a matching PositionNumber wins, so later duplicates are
                // never reached. A port without the attribute reads as 0.
                if (port.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0) == i)
                {
                    return port;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the SyncProtocol KC=K32 and FrameClass IRT (or IRTflex)
        /// </summary>
        private bool HasRTSync(IConfigBase configObject)
        {
            // The result is true only when KC_K32 is among the supported sync protocols and the
            // supported frame classes include IRT or IRThighPerformance. If the frame class
            // attribute cannot be read, the list stays empty and the result is false.
            bool hasRTSync = true;

            List<PnIrtSupportedSyncProtocols> suppSyncProtocols = SdbUtility.GetSuppSyncProtocols(configObject);
            List<PnIoFrameClass> frameClass = new List<PnIoFrameClass>();

            AttributeAccessCode localAC = new AttributeAccessCode();
            ICompositeAttribute supportedFrameClass = ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoSuppFrameClass/Enumerated", localAC, null);

            if (localAC.IsOkay)
            {
                foreach (ICompositeAttribute frameSupp in supportedFrameClass.Children)
                {
                    // Parsing ignores case. A name that is not a PnIoFrameClass member makes
                    // Enum.Parse throw.
                    PnIoFrameClass fClass = (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), frameSupp.Value, true);

                    // Note: Since only Profinet IO devices can support IRTflex but never an
                    // Profinet IO-Controller all the IRTflex checks are ignored
                    if ((fClass == PnIoFrameClass.IRTflex) && (!Utility.IsIRTflexEnabled(ConfigObject)))
                    {
                        continue;
                    }

                    frameClass.Add(fClass);
                }
            }

            if (!suppSyncProtocols.Contains(PnIrtSupportedSyncProtocols.KC_K32) || ((!frameClass.Contains(PnIoFrameClass.IRT)) && (!frameClass.Contains(PnIoFrameClass.IRThighPerformance))))
            {
                hasRTSync = false;
            }

            return hasRTSync;
        }

        /// <summary>
        /// Checks the selected SendClock value whether it is valid in supported SendClocks
        /// of Sync Domain
        /// </summary>
        private void CheckSupportedSendClockFactor(IAcfSyncDomain acfSyncDomain, IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            if (acfSyncDomain != null)
            {
                // If the DLC cannot be loaded, the list is empty and every send clock factor is
                // reported.
                if (!this.GetPossibleSendClockFactors().Contains(acfSyncDomain.SendClockFactor))
                {
                    object[] messageArguments = new object[] { AttributeUtilities.GetSubmoduleNameWithContainer(controllerInterfaceSubmodule) };
                    checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Error);
                    checkData.Log(controllerInterfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_SEND_CLOCK_NOT_APPL", new MessageCellParameters(null, messageArguments), "PnIoSendClockFactor");
                }
            }
        }

        /// <summary>
        /// Consistency check - Slaves have to be in sync domain after consistency check.
        /// </summary>
        private void CheckSlavesOutsideOfTheBoundariesOfSyncDomain(ICheckConsistencyMethodData checkData)
        {
            IEnumerable<IConfigBase> allControllerInterfaceSubmodules = DomainManagementUtility.CheckSlavesOutsideOfTheBoundariesOfSyncDomain(((IMethodData)checkData).ConfigObject);
            foreach (var controllerInterfaceSubmodule in allControllerInterfaceSubmodules)
            {
                object[] messageArguments = new string[] { Utility.GetNameWithContainer(controllerInterfaceSubmodule) };
                checkData.Log(controllerInterfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_MAYNOTBE_BOUNDARY_PORTOPTIONS_K3", new MessageCellParameters(null, messageArguments), "PnIrtPortSyncDomainBoundary");
                checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Error);
            }
        }

        /// <summary>
        /// Consistency check - IO CRs have to be in sync domain after consistency check.
        /// </summary>
        private void CheckSynchronizedIOData(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            List<IPnFrameData> listOfFrameData = NavigationUtilities.GetAllPnFrameDataOfController(controllerInterfaceSubmodule);
            if (listOfFrameData == null)
            {
                return;
            }

            foreach (IPnFrameData frameData in listOfFrameData)
            {
                if (frameData.IoSyncRole != (byte)PnIrtSyncRole.None)
                {
                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("AdvancedOptions", attributeAccessCode, null);
                    // The path starts at AdvancedOptions when that attribute can be read, giving
                    // AdvancedOptions.sec_RealtimeSettingsHeader.sec_SynchronizationHeader.
                    string advancedEditor = attributeAccessCode.IsOkay ? "AdvancedOptions" : "ParameterAdvancedOptionsMenu";
                    string path = string.Format("{0}.{1}.{2}", advancedEditor, "sec_RealtimeSettingsHeader", "sec_SynchronizationHeader");
                    ILocationNavigator locationNavigator = Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetLocationNavigator(controllerInterfaceSubmodule, "LogicalNet", path, string.Empty, null);
                    object[] messageArguments = new object[] { AttributeUtilities.GetSubmoduleNameWithContainer(controllerInterfaceSubmodule) };
                    checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Error);
                    checkData.Log(controllerInterfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_CONT_NOT_SYNC", new MessageCellParameters(locationNavigator, messageArguments), null);
                    // At most one error is logged per interface, however many frames are
                    // synchronized.
                    break;
                }
            }
        }

        /// <summary>
        /// Consistency check - IRT-Top and Network Status Override via other path is inconsistent.
        /// </summary>
        private void CheckIrtTop(IConfigBase controllerInterfaceSubmodule, ICheckConsistencyMethodData checkData)
        {
            List<IPnFrameData> listOfFrameData = NavigationUtilities.GetAllPnFrameDataOfController(controllerInterfaceSubmodule);
            bool isAddressTailoringEnabledCentral = AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject(controllerInterfaceSubmodule);
            // The check is skipped when address tailoring is enabled or when there are no frames.
            if (listOfFrameData != null && listOfFrameData.Count > 0 && !isAddressTailoringEnabledCentral)
            {
                // Only the first frame's class is checked.
                if (listOfFrameData[0].FrameClass != (long)PnIoFrameClass.IRTTop)
                {
                    return;
                }

                IConfigBase node = NavigationUtilities.GetNode(controllerInterfaceSubmodule.ConfigObject, 3);
                if (node == null)
                {
                    return;
                }

                bool nosViaOtherPath = node.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPnNoSViaOtherPath", null, false);
                bool ipSuiteViaOtherPath = node.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPnIpSuiteViaOtherPath", null, false);
                // An error is logged only when both settings are on; either one alone passes.
                if (nosViaOtherPath && ipSuiteViaOtherPath)
                {
                    checkData.SetReturnCode(controllerInterfaceSubmodule, ActionReturnCode.Error);
                    checkData.Log(controllerInterfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_NOS_VIA_OTHER_PATH_ACTIVE_WITH_IRTTOP", new MessageCellParameters(null, null), null);
                    return;
                }
            }
        }

        /// <summary>
        /// Specification for calculation of MaxLineDepth: The number of none IRTflex-Switches are added up in a IRT train.
        /// Start from an IRT cascade point all IRTflex-Line ends are determined. Then from each of these points the depth is counted. The
        /// maximal depth is saved. If further line ends are in this line they are ignored.
        /// </summary>
        private int CalculateMaxLineDepth()
        {
            IConfigBase iOSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(this.AcfManager.ConfigObject);
            if (iOSystem == null)
            {
                return 0;
            }

            IDictionary<IConfigObject, IConfigObject> deviceSubmodules = NavigationUtilities.GetDevicesOfControllerExt(this.AcfManager.ConfigObject);
            if (deviceSubmodules.Count == 0)
            {
                return 0;
            }

            bool irtSwitchInNetWork = false;
            foreach (KeyValuePair<IConfigObject, IConfigObject> kvp in deviceSubmodules)
            {
                // Either IRT frames or IRT synchronization on one device is enough to go on. With
                // neither anywhere, the depth is 0 and the topology is never walked.
                if (this.GetSlcFrameClassOfDeviceSubmodule(kvp.Value) == PnIoFrameClass.IRT || SdbUtility.IsSynchronized(kvp.Key, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType.Device))
                {
                    irtSwitchInNetWork = true;
                    break;
                }
            }

            if (!irtSwitchInNetWork)
            {
                return 0;
            }

            // The result is the deepest recorded line plus one for each unconnected synchronized
            // IRT device.
            int maxDepth = 0;
            Dictionary<List<IConfigBase>, int> portLines = new Dictionary<List<IConfigBase>, int>();

            // Use PortLines to find cascades with lines very deep
            GetPortLinesOfSubmodule(portLines, this.AcfManager.ConfigObject, iOSystem, new List<IConfigBase>(), 0);

            foreach (List<IConfigBase> key in portLines.Keys)
            {
                int depth = portLines[key];
                if (depth > maxDepth)
                {
                    maxDepth = depth;
                }
            }

            // Consider also not connected devices and calculate their maximum depth too
            // Only for not connected devices are not in PortLines only for connected one
            foreach (KeyValuePair<IConfigObject, IConfigObject> kvp in deviceSubmodules)
            {
                // The earlier scan accepts either condition, but a device counts here only when it
                // has IRT frames and is also synchronized for IRT.
                if (this.GetSlcFrameClassOfDeviceSubmodule(kvp.Value) == PnIoFrameClass.IRT && SdbUtility.IsSynchronized(kvp.Key, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType.Device))
                {
                    // If this InterfaceSubmodule is not in any PortLine it is stand alone
                    bool existsInPortLines = false;
                    foreach (List<IConfigBase> key in portLines.Keys)
                    {
                        if (key.Contains(kvp.Key))
                        {
                            existsInPortLines = true;
                        }
                    }

                    if (!existsInPortLines)
                    {
                        // Each standalone synchronized IRT device adds one to the maximum found so
                        // far instead of being compared with it. A longest line of 2 plus two
                        // standalone devices gives 4.
                        maxDepth++;
                    }
                }
            }

            foreach (List<IConfigBase> line in portLines.Keys)
            {
                line.Clear();
            }

            portLines.Clear();

            return maxDepth;
        }

        /// <summary>
        /// returns the Irt Frame Class of the device; RT if the device has no frames
        /// </summary>
        private PnIoFrameClass GetSlcFrameClassOfDeviceSubmodule(IConfigObject ioDevice)
        {
            List<IPnFrameData> frames = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice, false, null);
            if (frames == null || frames.Count == 0)
            {
                // Only the first frame decides the class, and a device with no frames counts as
                // RT.
                return PnIoFrameClass.RT;
            }

            return (PnIoFrameClass)frames[0].FrameClass;
        }

        /// <summary>
        /// Gets all PortLines starting at a submodule with it's depth within the ports.
        /// Since now also the devices not connected in sync domain are taken into account. They contained until now purly the
        /// local connection ports thus the actual line was never added to PortLines
        /// </summary>
        /// <param name="portLines">Lines of port depth</param>
        /// <param name="interfaceSubmodule">Interface submodule</param>
        /// <param name="iOSystem">The IO system of the IO controller</param>
        /// <param name="actualLine">Actual list of interface submodules in line</param>
        /// <param name="actualDepth">Actual depth in line</param>
        private void GetPortLinesOfSubmodule(Dictionary<List<IConfigBase>, int> portLines, IConfigBase interfaceSubmodule, IConfigBase iOSystem, List<IConfigBase> actualLine, int actualDepth)
        {
            actualLine.Add(interfaceSubmodule);

            List<IConfigBase> interfaceSubmodules = PnNavigationUtility.GetDirectlyConnectedDeviceSubmodules(interfaceSubmodule);

            // This stays true only when no neighbour continues the line, which marks the current
            // submodule as a line end.
            bool startOfLine = true;

            foreach (IConfigBase iO in interfaceSubmodules)
            {
                // The Contains test keeps the walk from revisiting a submodule already on the
                // current line. This stops a ring from recursing without end.
                if (!actualLine.Contains(iO) && Utility.IsProfinetDeviceInterfaceSubmodule(iO) && SdbUtility.IsSynchronized(iO, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType.Device))
                {
                    var ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(iO.CoreObject);
                    if (ioSystem != null && ioSystem == iOSystem.CoreObject)
                    {
                        startOfLine = false;
                        // The line is copied before descending, so sibling branches never see each
                        // other's members. The depth grows by one for each IRT-synchronized device
                        // interface in the same IO system.
                        this.GetPortLinesOfSubmodule(portLines, iO, iOSystem, new List<IConfigBase>(actualLine), actualDepth + 1);
                    }
                }
            }

            // End of cascade because only PN-IO-Ctrl in list
            // Or if the element is not previously contained in portline
            if (startOfLine)
            {
                // Each line end gets its own copy of the line, and this dictionary compares list
                // keys by reference, so two line ends never collide even when their lists hold the
                // same members. The depth counts the devices after the starting submodule: for
                // controller, A, B the entry is [controller, A, B] with depth 2.
                portLines.Add(actualLine, actualDepth);
            }
        }

        /// <summary>
        /// returns a list of valid send clock factors.
        /// </summary>
        private List<long> GetPossibleSendClockFactors()
        {
            List<long> possibleSendClockFactors = new List<long>();
            IDomainDirtyFlag domainDirtyFlagDlc = this.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
            if (domainDirtyFlagDlc != null)
            {
                possibleSendClockFactors = domainDirtyFlagDlc.GetPnIoPossibleSendClockFactors(ConfigObject.CoreObject.Id);
            }

            return possibleSendClockFactors;
        }

        #endregion
    }
}
