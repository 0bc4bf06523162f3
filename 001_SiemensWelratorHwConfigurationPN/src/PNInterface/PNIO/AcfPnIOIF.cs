namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;

    /// <summary>
    /// This ACF must be loaded by all of the interfac submodules, which support PROFINET IO
    /// Base functionalities. This ACF is derived from AcfPnBasicIF and extends it with those
    /// features, which particularly must be supported by both IO-Controller and IO-Device
    /// specific interface submodules as well.
    /// </summary>
    [HwcnInfo("This ACF must be loaded by all of the interfac submodules, which support PROFINET IO Base functionalities. This ACF is derived from AcfPnBasicIF and extends it with those features, which particularly must be supported by both IO-Controller and IO-Device specific interface submodules as well.",
        "Example Vendor", "I IA AS RD DH N")]
    [HwcnActionAttribute(HwcnActionType.Exchange, "PropertiesForTable", new int[] { 9000 },
         "Registers PropertyAdapter for displaying Mastersystem/IO-System name in Network-Overview-Table.")]
    [HwcnMethod("GetConnector", HwcnMethodType.Value, new String[] { "PnConnectorType" }, new Type[] { typeof(PnConnectorType) },
    new HwcnDirections[] { HwcnDirections.In}, 0, typeof(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase),
    HwcnMethodAccessTypes.All, new String[] { "Self" },
    "This function returns the appropriate MastersystemConnector of the DeviceItem Interface Submodule. " +
    "In case of Profinet the MastersystemConnector is either an IOController or an IODevice DeviceItem. " +
    "TODO: GenericMethod is obsolete, will be replaced with GenericMethodGetConnectors, Inc???")]
    [HwcnMethod("GetConnectors", HwcnMethodType.Value, null, null, null, 0, typeof(IConfigLinkCollection),
    HwcnMethodAccessTypes.All, new String[] { "Self" },
    "This function returns a collection of the appropriate MastersystemConnectors of the DeviceItem Interface Submodule. " +
    "In case of Profinet the MastersystemConnectors are IOController or IODevice DeviceItems.")]
    [AcfAttribute("AcfPnIOIF", 10, 5, 0, 0)]
    public class AcfPnIOIF : AcfPnBasicIF
    {
        /// <summary>unique ID of the property adapter for the Mastersystem</summary>
        private const string m_PropertyAdapterID = "Mastersystem";

        /// <summary>Name of the ACF from which this ACF here derives from.</summary>
        private const string s_AcfPnIOControllerBase = "AcfPnIOControllerBase";
        
        /// <summary>Name of ACF that realizes IO Controller function on CP</summary>
        private const string s_AcfCp400PnioController = "AcfCp400PnioController";

        /// <summary>Name of anchor for Media redundancy property page</summary>
        private const string      s_ParameterMediaRedundancyMenu    = "ParameterMediaRedundancyMenu";

        /// <summary>Name of the dialog the controller interface's property pages belong to</summary>
        protected const string s_ControllerDialogName = "PN_Controller_Dialog";

        /// <summary>Tree node ids of the Ethernet address pages (of the interface's own node, and of another one);
        /// print sections are matched against them by substring</summary>
        protected const string s_TreeNodeEthernetNode = "TreeNodeEthernetNode";
        protected const string s_TreeNodeEthernetNodeOther = "TreeNodeEthernetNodeOther";

        /// <summary>The factory of the interface's property adapters for the openness object model, set when the ACF is initialized</summary>
        internal Siemens.Welrator.HwConfiguration.PNFunctions.Openness.IEomPropertyAdapterFactory EomPropertyAdapterFactory { get; set; }
        
        /// <summary>
        /// Gets the IO system property adapter manager
        /// </summary>
        protected PropertyAdapterManager IOSystemPropertyAdapterManager 
        {
            get { return null; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">IAcfInfo - initial information like type, database connection for this acf.</param>
        public AcfPnIOIF(Basics.Meta.IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #region IAcf Members

        /// <summary>
        /// Initialize this external ACF.
        /// </summary>
        /// <param name="mgr"><see cref="Siemens.Simatic.HwConfiguration.Basics.Acf.IAcfManager"/> - retrieving access to the ACF&apos;s context                                    which is necessary for acf initialization.</param>
        public override void InitAcf (Siemens.Welrator.HwConfiguration.Basics.Acf.IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException ("mgr");
            }

            // initialize base object
            base.InitAcf (mgr);          
            // InitActions reads AcfManager.ConfigObject, so it runs after the base initialization.
            InitActions();
        }

        /// <summary>
        /// Prepare deletion of object.
        /// </summary>
        /// <remarks>This method will be called as soon as the deletion of the corresponding configuration object is started.
        /// </remarks>
        public override void PrepareRemove()
        {
            // Actions are unregistered before the base teardown, which reverses the order used in
            // InitAcf.
            CloseActions();
            base.PrepareRemove();
        }

        #endregion

        #region Backpack

        /// <summary>
        /// Writes insertion specific stuff to backPackAttributes if any.
        /// </summary>
        /// <param name="backPackAttributes">A Dictionary with backpack-key-Id as key and the content which has to be inserted as value to backPackAttributes.</param>
        protected override void GetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            // The base entries are written first. IDictionary.Add throws on a duplicate key, so
            // the keys added below must not also be written by the base class, and each is added
            // at most once per call.
            base.GetBackPackStuffIfAny(ref backPackAttributes);

            if (backPackAttributes == null)
            {
                throw new ArgumentNullException("backPackAttributes");
            }

			// Get device number from owning IO device to be also applicable for nested structured devices
			IConfigBase ioDeviceConnector = NavigationUtilities.GetIODeviceIOSystemConnector(ConfigObject);
			if (ioDeviceConnector != null)
			{
				int value = ioDeviceConnector.AttributeAccess.GetAnyAttribute<int>("PnStationNumber", new AttributeAccessCode(), 0);
				// Stored as a decimal string and read back with Convert.ToInt32 under the same
				// key. For example, station number 5 becomes "5". A missing attribute is stored as
				// "0".
				backPackAttributes.Add(1028L, value.ToString());
			}

			IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(ConfigObject);
			if (syncDomain != null)
			{
                string name = AttributeUtilities.GetName(syncDomain.ConfigObject);
                // An empty name is not stored. On restore, a sync domain is matched by exact,
                // case-sensitive name, so an empty name could never match.
                if (!string.IsNullOrEmpty(name))
                {
                    backPackAttributes.Add(1036L, name);
                }
			}

            // A backup is made in IO controller or IO controller/IO device mode, or when a virtual
            // I-device exists. A plain IO device without one contributes no rucksack.
            bool haveToBackup = false;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // A missing attribute reads as 0.
            PnIoOperatingMode operatingMode = (PnIoOperatingMode)ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attributeAccessCode, 0);
            // Check for IO controller or IO controller/IO device
            if (operatingMode == PnIoOperatingMode.iOController || operatingMode == PnIoOperatingMode.ioControllerIoDevice)
            {
                haveToBackup = true;
            }

            // for IO device on behalf on IO-Controller (e.g. CP400PNIO)
            if (!haveToBackup && NavigationUtilities.GetVirtualIDevice(ConfigObject, true) != null)
            {
                haveToBackup = true;
            }

            if (haveToBackup)
            {
                string idevice;

                // backup of IO device, prepare UploadProxy Rucksack to transport it into CPUOfflineconfig
                string rucksack = UploadProxyRucksackHelper.Pack(ConfigObject, out idevice);

                // Either of the two strings from Pack may be empty. Each is added only when
                // non-empty, so the matching key is simply absent on restore.
                if (!string.IsNullOrEmpty( rucksack ))
                {
                    // insert IO device into backpack of CPU
                    backPackAttributes.Add(1057L, rucksack);
                }

                if (!string.IsNullOrEmpty( idevice ))
                {
                    // insert IO device extension (ONMS entries) into backpack of CPU
                    backPackAttributes.Add(1075L, idevice);
                }

                // The PN/PN coupler rucksack is packed separately from the upload proxy rucksack,
                // and its key is written independently of theirs.
                string pnCoulerIDevice = UploadPnPnCouplerRucksackHelper.Pack(ConfigObject);

                if (!string.IsNullOrEmpty(pnCoulerIDevice))
                {
                    // insert IO device into backpack of CPU
                    backPackAttributes.Add(1081L, pnCoulerIDevice);
                }
            }
        }

        /// <summary>
        /// Marks the object an exchange leads to as one whose settings go into the upload backpack (the persistent
        /// "BackPackRequired" attribute, true).
        /// </summary>
        protected void AddBackpackRequiredAttribute(IConfigBase target)
        {
            target?.AttributeAccess.AddAnyAttribute<bool>("BackPackRequired", "BackPackRequired", true, true, true);
        }

        /// <summary>
        /// Reads individual attributes from upload backpack.
        /// </summary>
        /// <param name="backPackAttributes">A Dictionary with backpack-key-Id as key and the corresponding stored value as value.</param>
        protected override void SetBackPackStuffIfAny(ref IDictionary<long, string> backPackAttributes)
        {
            // Unlike GetBackPackStuffIfAny, a null dictionary is ignored here instead of throwing.
            // The base class still runs first.
            base.SetBackPackStuffIfAny(ref backPackAttributes);
            if (backPackAttributes == null)
            {
                return;
            }

            // The order of dictionary enumeration is not guaranteed, so no case may depend on
            // another key having been handled first. Case 1057 uses ContainsKey for that reason.
            foreach (KeyValuePair<long, string> kvp in backPackAttributes)
            {
                switch (kvp.Key)
                {
                    case 1028L:
                        IConfigBase ioDeviceConnector = NavigationUtilities.GetIODeviceIOSystemConnector(ConfigObject);
						// It's a point to point connection (without any switch)
						// the station number isn't automatically determined therefore we have to restore it explicitly
						if ((ioDeviceConnector != null) && (NavigationUtilities.GetMastersystemFromIODevice(ioDeviceConnector.CoreObject) == null))
						{
							// Convert.ToInt32 throws on a value that is not numeric. The number is
							// written only when the IO device has no master system; otherwise it
							// is left unchanged.
							ioDeviceConnector.AttributeAccess.SetAnyAttribute("PnStationNumber", Convert.ToInt32(kvp.Value));
						}
                        break;

                    case 1036L:
                        SetBackPackAttributePnSyncDomainNameToInterface(kvp.Value);
                        break;

                    case 1057L:
                        // store rucksack to restore IO device
                        AcfManager.AttributeAccess.AddAnyAttribute("UploadProxyIDeviceRucksack", "UploadProxyIDeviceRucksack", kvp.Value, true, false);
                        // The name of station is restored only when a station number entry is also
                        // present. That entry is written only when the interface had an owning IO
                        // device connector.
                        if (backPackAttributes.ContainsKey(1028L))//restore ip address only for direct coupled controller.
                        {
                            UploadProxyRucksackHelper.SetPnNameOfStationFromBackPack(ConfigObject);
                        }
                        break;

                    case 1081L:
                        AcfManager.AttributeAccess.AddAnyAttribute("PnPnCouplerIDeviceRucksack", "PnPnCouplerIDeviceRucksack", kvp.Value, true, false);
                        break;

                    case 1075L:
                        // store rucksack to restore IO device extension (mostly: ONMS)
                        AcfManager.AttributeAccess.AddAnyAttribute("UploadProxyIDeviceExtRucksack", "UploadProxyIDeviceExtRucksack", kvp.Value, true, false);
                        break;
                }
            }
        }
        #endregion

        #region HwcActions

        /// <summary>
        /// Initialize server behavior for HwcnActions in both editor and detail view
        /// Inserting Master navigation in table.
        /// </summary>
        private void InitActions()
	    {
            IBaseActions editViewActions = this.AcfManager.ConfigObject.BaseActions;
            editViewActions.RegisterForEditAction(new string[] { "PropertiesForTable" }, 
                                                    new ActionInitEventHandler(OnEditInitPropertiesForTable));

            editViewActions.RegisterMethod("GetConnector",
                                           new MethodCallback(GenericMethodGetConnector));

            // Delegates compare equal by target and method, so the new instance passed to -= in
            // CloseActions removes this subscription.
            editViewActions.ExchangeInit += new ActionInitEventHandler(OnPnIOExchangeInit); 
	    }


        /// <summary>
        /// Clean up actions and method initialization.
        /// </summary>
        private void CloseActions()
        {
            // Note:
            // Clean up method registration to avoid calling methods of invalid ACFs
            IBaseActions editViewActions = this.AcfManager.ConfigObject.BaseActions;
            // This must mirror InitActions so that no callback reaches this ACF after removal
            // starts.
            editViewActions.UnregisterForEditAction(new string[] { "PropertiesForTable" }, 
                                                            new ActionInitEventHandler(OnEditInitPropertiesForTable));
            editViewActions.UnregisterMethod("GetConnector");
            editViewActions.UnregisterMethod("GetConnectors");

            editViewActions.ExchangeInit -= new ActionInitEventHandler(OnPnIOExchangeInit); 
        }

        /// <summary>
        /// Called-back function returning the MastersystemConnector.
        /// </summary>
        /// <param name="methodData">Parameter Method data (e.g. PnConnectorType and return value).</param>
        private void GenericMethodGetConnector(IMethodData methodData)
        {
            // methodData carries the requested PnConnectorType in and the connector out.
            methodData.ReturnValue = Common.PnNavigationUtility.GetIOSystemConnector(methodData);
        }

        /// <summary>
        /// Initialization of ActionManger for EditView
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="eventArgs">Parameter <see cref="Siemens.Simatic.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs"/> storing current information.</param>
        private void OnEditInitPropertiesForTable(object sender, ActionInitEventArgs eventArgs)
        {
            // Step 9000
            eventArgs.ActionManager.RegisterForStep(9000, OnEditMainPropertiesForTable);
        }

        /// <summary>
        /// Create a master navigation property in "Network Oveview" table
        /// </summary>
        /// <param name="sequenceNumber">Step number</param>
        /// <param name="data">Parameter <see cref="Siemens.Simatic.HwConfiguration.Basics.Basics.Actions.IActionData"/> storing current information.</param>
        private void OnEditMainPropertiesForTable(int sequenceNumber, IActionData data)
        {
            IEditActionData editActionData = data as IEditActionData;

            IConfigBase currentObject = this.AcfManager.ConfigObject;
            if ((editActionData != null) && (editActionData.EditMode == "PropertiesForTable"))
            {
                // Only the first item with the Self role gets the adapter. If there is none,
                // nothing is added.
                IActionDataEditItem itemEdit = (IActionDataEditItem)editActionData.GetItems(currentObject, ActionObjectRoles.Self).FirstOrDefault();
                if(itemEdit != null)
                {
                    // A new manager is created on every call, keyed by the Mastersystem adapter
                    // ID.
                    PropertyAdapterManager propertyAdapterManager = new PropertyAdapterManager(currentObject, m_PropertyAdapterID);
                    itemEdit.TryAddPropertyAdapter(propertyAdapterManager.IOSystemPropertyAdapter);
                }
            }
        }

        /// <summary>
        /// If the IO-SystemConnector is in IOController mode the IO-System in the config will be created.
        /// </summary>
        /// <param name="exchangeActionData">Exchange action data which can be used to parameterized the action and inspect current states.</param>
        /// <param name="exchangeActionManager">Exchange action manager to server feedback and coordinate validity checks.</param>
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

            // Either role flag is enough to enter this block. Objects with neither role go
            // straight to the base actions.
            if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.IODevice) != 0 ||
                (exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.InterfaceSubmodule) != 0)
            {
                IConfigBase    cpu      = exchangeActionData.CurrentObject;
                if (cpu == null)
                {
                    // Every path through this method ends in exactly one DoBaseActions call, so
                    // base processing and ExtraExchangeCheck always run.
                    DoBaseActions(exchangeActionData, exchangeActionManager);
                    return;
                }

                IConfigObjectCollection deviceItems = cpu.AcfManager.LinkAccess.GetLinkedObjects((int)Siemens.Welrator.HwConfiguration.Model.DeviceItemData.DeviceItems, null);
                if (deviceItems == null)
                {
                    DoBaseActions(exchangeActionData, exchangeActionManager);
                    return;
                }

                // The operating mode is touched only when no device item carries either IO
                // controller ACF. This keeps an existing controller from being created again.
                if (!IsIOControllerCreated(deviceItems))
                {
                    // A missing PnIoOperatingMode attribute reads as 0.
                    PnIoOperatingMode currentMode = (PnIoOperatingMode)cpu.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode",
                                                                                                                       new AttributeAccessCode(), 0);
                    List<PnIoOperatingMode> supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(cpu.ConfigObject);

                    // The switch happens only if the mode list supports IO controller/IO device.
                    // In this branch no IO controller is created during this call.
                    if (currentMode == PnIoOperatingMode.ioDevice && supportedModes.Contains(PnIoOperatingMode.ioControllerIoDevice))
                    {
                        // The router technology is essential, set it automatically to IO controller/IO device if
                        // an IO-Device object is inserted into the project when applicable
                        cpu.AttributeAccess.SetAnyAttribute("PnIoOperatingMode", (uint)PnIoOperatingMode.ioControllerIoDevice);
                    }
					else if (currentMode == PnIoOperatingMode.iOController || currentMode == PnIoOperatingMode.ioControllerIoDevice)
                    {
                        // Creates the IOController if not already done
                        Common.PnObjectUtilities.CreateIOController(cpu, exchangeActionData.ActionMode);
                    }
                }
            }

            DoBaseActions(exchangeActionData, exchangeActionManager);
        }

        /// <summary>
        /// Perform checks on DeviceItem exchange action.
        /// </summary>
        /// <param name="sender">The object which has thrown the action.</param>
        /// <param name="eventArgs">The parameters describing the current state of the action.</param>
        private void OnPnIOExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }
            IExchangeActionData exchangeActionData = eventArgs.ActionData as IExchangeActionData;
            if (exchangeActionData == null)
            {
                throw new ArgumentException("Event arguments are null or not of type IExchangeActionData", "eventArgs");
            }

            IConfigBase currentObject = exchangeActionData.CurrentObject;
            ActionObjectRoles currentRole = exchangeActionData.GetRoles(currentObject);
            // adds the attribute only if not check only
            if (!eventArgs.ActionManager.IsCheckOnly)
            {
                // The IODevice role must match exactly, while the InterfaceSubmodule flag only has
                // to be set among other roles.
                if (currentRole.Equals(ActionObjectRoles.IODevice) || ((currentRole & ActionObjectRoles.InterfaceSubmodule) == ActionObjectRoles.InterfaceSubmodule))
                {
                    // Call action only, if there is no hardware object
                    if ((currentObject.OperationalMode & OperationalModes.ModeLess) == 0)
                    {
                        AddOptionalIoDeviceAttribute(exchangeActionData.CurrentObject);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the special Attribute "PnIoInterfaceIsOptional" if it does not exist yet.
        /// </summary>
        /// <param name="currentObject">The current configuration object.</param>
        protected void AddOptionalIoDeviceAttribute(IConfigObject currentObject)
        {
            // A null object is ignored without an error.
            if (currentObject == null)
            {
                return;
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // This read only probes whether the attribute exists, and the returned value is
            // discarded. An existing value is never overwritten.
            currentObject.AttributeAccess.GetAnyAttribute<bool>("PnIoInterfaceIsOptional", attributeAccessCode, false);
            
            if (!attributeAccessCode.IsOkay)
            {
                // The attribute is added with the value false. SetDeviceAsOptional later sets it
                // to true.
                currentObject.AttributeAccess.AddAnyAttribute<bool>("PnIoInterfaceIsOptional", null, false, false, true);
            }
        }

        #endregion

        #region Special handling for Media Redundancy menu

        /// <summary>
        /// Add MRP menus 
        /// </summary>
        /// <param name="data">Current IActionData.</param>
        /// <param name="treeAnchors">A list of anchor for add property pages.</param>
        /// <param name="viewContext">The view context.</param>
        /// <param name="areMultipleInstancesAvailable">true if the CP supports multiple instance.</param>
        protected void AddMediaRedundancyMenuToTreeAnchor(IActionData data, IList<string> treeAnchors, IServiceProvider viewContext, bool areMultipleInstancesAvailable)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (treeAnchors == null)
            {
                throw new ArgumentNullException("treeAnchors");
            }
            if (viewContext == null)
            {
                throw new ArgumentNullException("viewContext");
            }

            // With multiple instances, the page is set up with its own one-element anchor list and
            // treeAnchors is left untouched. Otherwise the single anchor is appended to
            // treeAnchors.
            if (areMultipleInstancesAvailable)
            {
                IList<string> anchorForMrp = new List<string>();
                anchorForMrp.Add(s_ParameterMediaRedundancyMenu);
                MultipleMrp.UI.PnMrpMultipleInstancePVC instance = 
                    new MultipleMrp.UI.PnMrpMultipleInstancePVC(viewContext, data.CurrentObject, "PN_Device_Dialog", anchorForMrp);
                instance.Initialize((IEditActionData)data);
            }
            else
            {
                treeAnchors.Add(s_ParameterMediaRedundancyMenu);
            }
        }

        /// <summary>
        /// Add MRP menus to print
        /// </summary>
        /// <param name="printItem">Current IActionDataPrintItem.</param>
        /// <param name="printSection">The printing section when property printing.</param>
        /// <param name="printData">The <see cref="IPrintActionData"></see>.</param>
        /// <param name="configObject">CP object.</param>
        /// <param name="workingCtxProvider">workingCtxProvider.</param>
        /// <param name="printingPropertyAdapters">Current ConfigPropertyContainer.</param> 
        protected void AddMediaRedundancyMenuToPrint(IActionDataPrintItem printItem, IPrintingSection printSection,
            IPrintActionData printData, IConfigBase configObject, IServiceProvider workingCtxProvider, ConfigPropertyContainer printingPropertyAdapters)
        {
            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }
            if (printSection == null)
            {
                throw new ArgumentNullException("printSection");
            }
            if (printData == null)
            {
                throw new ArgumentNullException("printData");
            }
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }
            if (workingCtxProvider == null)
            {
                throw new ArgumentNullException("workingCtxProvider");
            }
            if (printingPropertyAdapters == null)
            {
                throw new ArgumentNullException("printingPropertyAdapters");
            }

            IList<string> anchorForMrp = new List<string>();
            anchorForMrp.Add(s_ParameterMediaRedundancyMenu);
            // The instance is disposed once all pages have been added.
            using(MultipleMrp.UI.PnMrpMultipleInstancePVC instance = new MultipleMrp.UI.PnMrpMultipleInstancePVC(workingCtxProvider, configObject, s_ControllerDialogName, anchorForMrp))
            {
                // A missing attribute yields 0, so the loop does not run and no MRP pages are
                // printed. For example, 2 prints instances 0 and 1.
                int maxAmountOfInstance = configObject.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
                for (int instanceNo = 0; instanceNo < maxAmountOfInstance; instanceNo++)
                {
                    instance.m_InstanceHandlers[instanceNo].CreatePropertyAdaptersRedundancySettings(printingPropertyAdapters);
                    MultipleMrp.MultipleMrpUtilities.AddMultipleInstancesPropertyPages(printItem, printSection, printData, printingPropertyAdapters,
                        instanceNo, s_ControllerDialogName);
                }
            }
        }

        #endregion

        #region Sync domain handling


        /// <summary>
        /// Assigns this interface to the sync domain with the given name
        /// </summary>
        /// <param name="name">Sync domain name</param>
        private void SetBackPackAttributePnSyncDomainNameToInterface(string name)
        {
            // do nothing if sync domain name is not specified
            if (name == null)
            {
                // An empty name gets past this check, but GetSyncDomain never matches an empty
                // name, so it still ends in no change.
                return;
            }

            // get subnet this interface resides
            IConfigBase subnet = PnNavigationUtility.GetSubnetFromInterfaceSubmodule(this.ConfigObject);
            // Without a subnet there is no sync domain to join, so the interface stays as it is.
            if (subnet == null)
            {
                return;
            }

            IConfigObject domain = this.GetSyncDomain(subnet, name);
            if (domain == null)
            {
				// The synchronous domain is not existing, because the subnet isn't configured
                return;
            }

			int interfaceSubmodules = (int)Siemens.Welrator.HwConfiguration.Model.DomainData.InterfaceSubmodules;
			using (IConfigLinkCollection interfaceSubmoduleColl = domain.AcfManager.LinkAccess.GetLinkCollection(interfaceSubmodules))
            {
                // If the interface is already in this domain, nothing changes, including any other
                // domain links.
                if (!interfaceSubmoduleColl.Contains(this.ConfigObject))
                {
                    // RemoveInterfaceFromOldSyncDomain looks at the sync domains this interface is
                    // linked to right now, so it runs before the new link is added. It removes
                    // only when there is exactly one such domain.
                    RemoveInterfaceFromOldSyncDomain();

                    interfaceSubmoduleColl.Add(this.ConfigObject);

                }
            }
        }

        /// <summary>
        /// Removes the current interface from the sync domain
        /// </summary>
        private void RemoveInterfaceFromOldSyncDomain()
        {
            var syncDomainType = ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(PnDomainType.Horizon.ToString(), new Siemens.Automation.Basics.DlcVersion(-1, -1, -1, -1));
            if (syncDomainType == null)
            {
                return;
            }

            // remove interface submodule from old sync domain (if it is only assigned to one)
			IConfigObjectCollection syncDomains = ConfigObject.LinkAccess.GetLinkedObjects((int)Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Domains, syncDomainType);
            // With zero or several sync domains linked, nothing is removed and the existing links
            // stay as they are.
            if ((syncDomains != null) && (syncDomains.Count == 1))
            {
				using (IConfigLinkCollection linkColl = syncDomains[0].LinkAccess.GetLinkCollection((int)Siemens.Welrator.HwConfiguration.Model.DomainData.InterfaceSubmodules))
                {
                    // remove the interface from the 'old' sync domain
                    if (linkColl == null)
                    {
                        return;
                    }
                    if (linkColl.Contains(this.ConfigObject))
                    {
                        linkColl.Remove(this.ConfigObject);
                    }
                }
            }
        }
        
        /// <summary>
        /// Searches for a named sync domain
        /// </summary>
        /// <param name="subnet">Subnet where the sync domain resides</param>
        /// <param name="name">Name of the sync domain to find</param>
        /// <returns>Sync domain</returns>
        private IConfigObject GetSyncDomain(IConfigBase subnet, string name)
        {
            IConfigObject domain = null;

            // Find named sync domain added to current subnet
            IConfigObjectCollection domains = subnet.LinkAccess.GetObjectCollection((int)Siemens.Welrator.HwConfiguration.Model.SubnetData.Domains);
            // Without a domain collection there is nothing to match, and null is returned.
            if (domains == null)
            {
                return domain;
            }

            foreach (IConfigObject syncDomain in domains)
            {
                if (this.IsSyncDomain(syncDomain))
                {
                    string syncDomainName = AttributeUtilities.GetName(syncDomain);
                    
                    // The comparison is ordinal and case-sensitive. The first matching sync domain
                    // wins and the rest are not examined.
                    if (!string.IsNullOrEmpty(syncDomainName) && string.Equals(syncDomainName, name))
                    {
                        domain = syncDomain;
                        break;
                    }
                }
            }

            return domain;
        }

        /// <summary>
        /// Checks a domain it is a sync domain
        /// </summary>
        /// <param name="domain">Domain to test</param>
        /// <returns>true if domain is sync domain</returns>
        private bool IsSyncDomain(IConfigObject domain)
        {
            // A missing PnDomainType attribute yields 0, which is then compared with the byte
            // value of Horizon.
            bool isSync = domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)0) == Convert.ToByte(PnDomainType.Horizon);

            return isSync;
        }


        #endregion
        /// <summary>
        /// Checks if IO-Controller or IO-Controller/Device is existing in the "DeviceItems-Container"
        /// </summary>
        /// <param name="deviceItems">deviceItems.</param>
        /// <returns>IO-Controller is existing or not.</returns>
        private bool IsIOControllerCreated(IConfigObjectCollection deviceItems)
        {
            bool isExist = false;
            // An empty collection yields false.
            foreach (IConfigObject deviceItem in deviceItems)
            {
                Siemens.Welrator.HwConfiguration.Basics.Acf.IAcf acfIOController = deviceItem.AcfManager.GetAcfByName(s_AcfPnIOControllerBase);
				// IO-Controller function on CP 400 2nd generation is not separately lockable on the CP400 device, therefore it is always available and needed because of this function the module is set as optional by this lock state
                Siemens.Welrator.HwConfiguration.Basics.Acf.IAcf acfIOControllerCP400 = deviceItem.AcfManager.GetAcfByName(s_AcfCp400PnioController);
                // Either ACF counts as an existing IO controller.
                if (acfIOController != null || acfIOControllerCP400 != null)
                {
                    isExist = true;
                    break;                    
                }
            }

            return isExist;
        }


        /// <summary>
        /// Misc actions on ExchangeAction
        /// </summary>
        /// <param name="exchangeActionData">Exchange action data which can be used to parameterize the action and inspect current states.</param>
        /// <param name="exchangeActionManager">Exchange action manager to server feedback and coordinate validity checks.</param>
        protected virtual void ExtraExchangeCheck(IItemizedActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            // The isochron check runs only in check-only mode, and only when the current object
            // has the Parent role. Anything else returns without feedback.
            if (exchangeActionManager == null || exchangeActionData == null || !exchangeActionManager.IsCheckOnly ||
                ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.Parent) == ActionObjectRoles.Unspecified))
            {
                return;
            }
            
            // Check if ioDevice was copied
            IActionDataExchangeItem item = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.Parent);
            IConfigObject parent = (IConfigObject)item.Target;
            IConfigObject child = (IConfigObject)item.TemporaryObject;

            // A lost isochron setting is only logged to the status bar. The exchange is not
            // stopped.
            if (DeviceExchangeHelper.IsIsochronLost(parent, child))
            {
                exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "ISO_SETTING_LOST", Automation.CommonServices.DisplayStrategy.StatusBar, new Automation.CommonServices.MessageCellParameters(null, null));
            }

        }
        #region MisActions
        /// <summary>
        /// Set interface submodule to optional
        /// </summary>
        /// <param name="stepNo">Step sequence number</param>
        /// <param name="actionData">Action data as provided by caller</param>
        protected void SetDeviceAsOptional(int stepNo, IActionData actionData)
        {
            if (actionData == null)
            {
                return;
            }

            // The current object is marked optional unconditionally, whatever its previous value
            // was.
            IConfigObject cpu = actionData.CurrentObject;
            if (cpu != null)
            {
                cpu.AttributeAccess.SetAnyAttribute("PnIoInterfaceIsOptional", true);
            }
        }
        #endregion

        /// <summary>
        /// Do basic actions
        /// </summary>
        /// <param name="exchangeActionData">Exchange action data which can be used to parameterized the action and inspect current states.</param>
        /// <param name="exchangeActionManager">Exchange action manager to server feedback and coordinate validity checks.</param>
        private void DoBaseActions(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            // The base exchange processing runs before the extra check.
            base.ProcessExchangeAction(exchangeActionData, exchangeActionManager);                    
            ExtraExchangeCheck(exchangeActionData, exchangeActionManager);
        }
    }
}
