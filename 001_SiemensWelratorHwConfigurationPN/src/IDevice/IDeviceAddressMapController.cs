/*
 * Connects the I-Device address-mapping grid to the configuration model by turning grid actions
 * into named commands and keeping the grid's item list in step with their results. Init must run
 * first: it fires a command that may supply a custom dialog XML, a dialog name and
 * property-adapter callbacks, builds the column setup, creates the AddressMapController through
 * the factory and registers the command target. Add and remove callbacks fire create or delete
 * commands through IDeviceUtility.FireCommand, read success flags back from the same parameter
 * collection, then add or remove grid items and set PVC dirty flags. FillViewDataCallback pairs
 * the sorted virtual submodules of the output and input virtual devices by index and turns each
 * pair into one forward row and, when needed, one reverse row. Dispose releases the
 * AddressMapController and unregisters the command target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Itf;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// The address mapping from the PN_I-Device to the controller
    /// </summary>
    public class IDeviceAddressMapController : ClientAddressMapControllerBase,
                                               IEnvironmentalReadOnlyStatePropagator
    {
        #region Private members

        /// <summary>
        /// The associated config interface object
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Communication types cache; an empty dictionary counts as not loaded, so Init and
        /// GetPossibleComboboxElements query again whenever it is empty, and AssignmentChanged
        /// always reloads it.
        /// </summary>
        private IDictionary<int, CommunicationClientData> m_CommunicationTypes =
            new Dictionary<int, CommunicationClientData>();

        /// <summary>
        /// Defines the commands for I-Device base address map
        /// </summary>
        private IDeviceBaseAddressMapCommandTarget m_IDeviceBaseAddressMapCommandTarget;

        /// <summary>
        /// Fixed at construction; it decides UseSubslot and is passed on to every IDeviceItem
        /// created here.
        /// </summary>
        private PnIDeviceModel m_IDeviceModel;
        /// <summary>
        /// Default dialog name; Init replaces it when the custom-dialog command returns a non-empty
        /// AMXMLDialogName.
        /// </summary>
        private String m_GridPageDialogName = "PN_IDevice_CommunicationGrid";

        /// <summary>
        /// Both callbacks are set only in Init when the custom-dialog command succeeds and stay
        /// null otherwise; the first goes into each IDeviceItem, the second is invoked by
        /// AddClientPropertyAdapters.
        /// </summary>
        private GetCustomPropertyAdapterCallback m_CustomAdaptersCallback;
        private AddCustomPropertyAdaptersCallback m_AddCustomPropertyAdaptersCallback;

        /// <summary>
        /// Is the mapping environmental read-only?
        /// </summary>
        public bool IsEnvironmentalReadOnly { get; set; }

        /// <summary>
        /// proxy or IDev device
        /// If the device is an proxy, the IDevice submodule was created by iDevice proxy interface or shared interface as a master.
        /// </summary>
        internal IConfigBase IDeviceReference
        {
            get
            {
                return m_ConfigObject;
            }
        }

        /// <summary>
        /// True only for the IDeviceConnector and IDeviceProxyConnector models. It is used to look
        /// up virtual submodules and to set transfer area names, while the command parameters use
        /// the attribute value from PnAttributeUtility.GetIDeviceUseSubslot instead.
        /// </summary>
        private bool UseSubslot
        {
            get
            {
                return ((m_IDeviceModel == PnIDeviceModel.IDeviceConnector) || (m_IDeviceModel == PnIDeviceModel.IDeviceProxyConnector));
            }
        }

        internal IImageProvider IImageProvider
        {
            // Forwards to AddressMapController, so it can only be used after Init has created that
            // controller.
            get
            {
                return AddressMapController.IImageProvider;
            }
        }

        #endregion Private members

        #region override

        public override IConfigBase ConfigObject
        {
            get { return m_ConfigObject; }
        }

        public override ICommandTarget IBaseAddressMapCommandTarget
        {
            get
            {
                return m_IDeviceBaseAddressMapCommandTarget;
            }
        }

        public override string GridPageDialogName
        {
            get { return m_GridPageDialogName; }
        }


        /// <summary>
        /// Check constant value true because it is environmental enable, the UI element visible state is screenen.
        /// </summary>
        public override bool UpdateGrid { get { return true; } }

        /// <summary>
        /// Remove the item from the grid control and from the mapping container
        /// </summary>
        /// <param name="selectedItems">The selected mapping items</param>
        /// <returns>
        /// true if command was applied and an action in the client has to be made; otherwise false
        /// </returns>
        public override bool RemoveAddressMapItemCallback(IList<IAddressMapItem> selectedItems)
        {
            if (selectedItems == null)
            {
                throw new ArgumentNullException("selectedItems");
            }

            bool isSuccess = false;

            if (selectedItems.Count > 0)
            {
                // The same parameter collection is reused for every selected item; only the
                // position number and client data are overwritten on each pass, so the other
                // entries stay fixed.
                bool isUseSubslot = PnAttributeUtility.GetIDeviceUseSubslot(m_ConfigObject);
                var eventParams = new NameObjectCollection();
                eventParams[AddressMapAttributes.AMInterfaceSubmodule] = m_ConfigObject;
                eventParams[AddressMapAttributes.IDeviceAcf] = IDeviceUtility.GetIAcfIDevice(m_ConfigObject);
                eventParams[AddressMapAttributes.AMUseSubslot] = isUseSubslot;
                eventParams[AddressMapAttributes.SuppressAutoSelection] = true;
                eventParams[AddressMapAttributes.RequiresInputValidation] = false;

                // Holds the grid indices of removed rows, with indexCounter counting the slots
                // used. For example, with three items selected and two deleted, slots 0 and 1 of
                // the four are filled and the rest keep their default.
                IArrayAccess<int> arrayInterface = m_ConfigObject.AttributeAccess.CreateEmptyArray<int>(selectedItems.Count + 1);
                var indexCounter = 0;

                // Walks from the last selected item to the first.
                for (int currentIndex = selectedItems.Count - 1; currentIndex >= 0; currentIndex--)
                {
                    IAddressMapItem addressMapItem = selectedItems[currentIndex];
                    // addressMapItems can be double in the list
                    if (!addressMapItem.IsRemoved)
                    {
                        var uniqueSlotNumber = addressMapItem.UniqueSlotNumber;
                        // Taken before the delete command so that every row sharing the unique
                        // slot number, such as a forward and a reverse row, is removed together.
                        IList<IAddressMapItem> removedAddressMapItems = AddressMapController.GetItemsWithTheSameUniqueSlotNumber(uniqueSlotNumber);
                        // Set the necessary attributes
                        eventParams[AddressMapAttributes.AMPositionNumber] = uniqueSlotNumber;
                        eventParams[AddressMapAttributes.AMCommunicationClientData] = addressMapItem.CommunicationClientData;
                        // FireCommand returning true means the command was dispatched; AMSuccess,
                        // written back into eventParams, tells whether the delete actually
                        // happened.
                        if (IDeviceUtility.FireCommand(m_ConfigObject, eventParams, "Hwcn.AddressMapping.AMDeleteCommand"))
                        {
                            if (GetAMBooleanValue(eventParams, AddressMapAttributes.AMSuccess))
                            {
                                // The index of the first sibling is recorded while it is still in
                                // the controller, before the loop below removes the rows.
                                arrayInterface.SetValue(indexCounter++, AddressMapController.IndexOfIAddressMapItem(removedAddressMapItems[0]));
                                foreach (IAddressMapItem removedItemm in removedAddressMapItems)
                                {
                                    AddressMapController.RemoveIAddressMapItem(removedItemm);
                                }
                                isSuccess = true;
                            }
                        }
                    }
                }
                // The removed-transfer-area dirty flag is set only when at least one deletion
                // succeeded.
                if (indexCounter > 0)
                {
                    AttributeUtilities.SetDirtyFlagForPVCRemovedTransferArea(m_ConfigObject, arrayInterface);
                }
            }
            // True if any single deletion succeeded, even when others in the same selection did
            // not.
            return isSuccess;
        }

        /// <summary>
        /// Add a new IAddressMapItem
        /// </summary>
        /// <param name="communicationClientData">The associated CommunicationClientData</param>
        /// <param name="addressMapItemName">The associated name</param>
        /// <param name="parameters">
        /// An optional set of parameters; e.g. user defined properties
        /// </param>
        /// <returns>true, if the item was added; false:the item was not added</returns>
        public override bool AddNewAddressMapItemCallback(CommunicationClientData communicationClientData,
                                                          string addressMapItemName,
                                                          IDictionary<String, object> parameters)
        {
            if (communicationClientData == null)
            {
                throw new ArgumentException("communicationClientData is null");
            }

            if (addressMapItemName == null)
            {
                throw new ArgumentException("addressMapItemName is null");
            }

            //Get the 'UseSubslot' attribute
            bool isUseSubslot = PnAttributeUtility.GetIDeviceUseSubslot(m_ConfigObject);

            var eventParams = new NameObjectCollection();
            eventParams[AddressMapAttributes.AMUseSubslot] = isUseSubslot;
            // The create command is always told to give the local virtual submodule the input IO
            // type.
            eventParams[AddressMapAttributes.AMIOTypeForLocalVirtualSubmodule] = IoType.Input;
            eventParams[AddressMapAttributes.AMInterfaceSubmodule] = m_ConfigObject;
            eventParams[AddressMapAttributes.IDeviceAcf] = IDeviceUtility.GetIAcfIDevice(m_ConfigObject);
            eventParams[AddressMapAttributes.AMCommunicationClientData] = communicationClientData;
            eventParams[AddressMapAttributes.AMCommandOtherArguments] = parameters;
            eventParams[AddressMapAttributes.AMCreateCommandName] = addressMapItemName;
            eventParams[AddressMapAttributes.SuppressAutoSelection] = true;
            eventParams[AddressMapAttributes.RequiresInputValidation] = false;

            if (IDeviceUtility.FireCommand(m_ConfigObject, eventParams, "Hwcn.AddressMapping.AMCreateCommand"))
            {
                // The command writes the new position number back; Convert.ToInt32 turns a missing
                // (null) value into 0, which fails the check below just like any value under 1.
                var uniqueSlotNumber = Convert.ToInt32(eventParams[AddressMapAttributes.AMPositionNumber]);
                if (uniqueSlotNumber >= 1 && GetAMBooleanValue(eventParams, AddressMapAttributes.AMSuccess))
                {
                    IConfigBase inVsm = null;

                    // Get the virtual submodule
                    IConfigObject localVirtualSubModule = NavigationUtilities.GetVirtualIDevice(m_ConfigObject, false);
                    if (localVirtualSubModule != null)
                    {
                        // The input-side virtual device may be absent, leaving inVsm null so that
                        // only the output side is used.
                        inVsm = VirtualObjectsUtility.GetVirtualSubmodule(localVirtualSubModule, uniqueSlotNumber, false, this.UseSubslot);
                    }
                    // Get the virtual submodule
                    localVirtualSubModule = NavigationUtilities.GetVirtualIDevice(m_ConfigObject, true);
                    IConfigBase outVsm = VirtualObjectsUtility.GetVirtualSubmodule(localVirtualSubModule, uniqueSlotNumber, false, this.UseSubslot);
                    // The input-side submodule is preferred for naming; the output-side one is
                    // used only when there is no input submodule.
                    var virtualSubModule = inVsm ?? outVsm;

                    // Set the transfer area name
                    bool isPositionSet = false;
                    // An empty name skips naming, so the name is read back from the submodule
                    // below; for example, "" leaves isPositionSet false and GetName() supplies the
                    // transfer area name.
                    if (!string.IsNullOrEmpty(addressMapItemName))
                    {
                        // Set the name
                        if (virtualSubModule != null)
                        {
                            // AMSetName, returned by the command, decides whether the given name
                            // is written to the submodule.
                            isPositionSet = GetAMBooleanValue(eventParams, AddressMapAttributes.AMSetName);
                            if (isPositionSet)
                            {
                                IDeviceUtility.SetTransferAreaName(virtualSubModule, addressMapItemName, this.UseSubslot);
                            }
                        }
                    }

                    if (!isPositionSet)
                    {
                        if (virtualSubModule != null)
                        {
                            addressMapItemName = virtualSubModule.GetName();
                        }
                    }

                    // Uses the final name, which is the caller's name or the submodule's, and
                    // stays as passed when no virtual submodule was found.
                    AttributeUtilities.SetDirtyFlagForPVCAddTransferArea(m_ConfigObject, addressMapItemName);

                    // Get new IAddressMapItem
                    IList<IDeviceItem> iDeviceItems = GetIDeviceItems(outVsm, inVsm);
                    if (iDeviceItems.Count > 0)
                    {
                        foreach (var item in iDeviceItems)
                        {
                            this.AddressMapController.AddIAddressMapItem(item);
                        }
                    }

                    // Success depends only on the command result and a valid position, not on
                    // whether any grid items were added.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fill the IAddressMapData (GridViewData)
        /// </summary>
        /// <param name="data">The data container as IAddressMapData</param>
        public override void FillViewDataCallback(IAddressMapData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Cleared first, so when neither virtual device exists the grid ends up empty.
            data.Clear();

            IConfigObject outputVirtualSubmodule = NavigationUtilities.GetVirtualIDevice(m_ConfigObject, true);
            IConfigObject inputVirtualSubmodule = NavigationUtilities.GetVirtualIDevice(m_ConfigObject, false);
            if ((outputVirtualSubmodule != null) || (inputVirtualSubmodule != null))
            {
                List<IConfigBase> inputSubmodulesSorted = null;
                List<IConfigBase> outputSubmodulesSorted = null;
                // As written, the list named inputSubmodulesSorted is filled from the output
                // virtual device and outputSubmodulesSorted from the input virtual device.
                if (outputVirtualSubmodule != null)
                {
                    //sort by positionNumber ascending, input submodules and output subm-s with the same PN will be added in the corresponding positions together
                    inputSubmodulesSorted = VirtualObjectsUtility.GetVirtualSubmodulesSorted(outputVirtualSubmodule, AttributeNames.PositionNumber);
                }

                if (inputVirtualSubmodule != null)
                {
                    //sort by positionNumber ascending, input submodules and output subm-s with the same PN will be added in the corresponding positions together
                    outputSubmodulesSorted = VirtualObjectsUtility.GetVirtualSubmodulesSorted(inputVirtualSubmodule, AttributeNames.PositionNumber);
                }
                // The row count comes from the output device's list when it exists, otherwise from
                // the input device's list. Pairing uses the same index i in both lists, so they
                // are expected to match in length and position order.
                int count = 0;
                if (outputVirtualSubmodule != null && inputSubmodulesSorted != null)
                {
                    count = inputSubmodulesSorted.Count;
                }
                else if (outputSubmodulesSorted != null)
                {
                    count = outputSubmodulesSorted.Count;
                }

                // Declared outside the loop; when one list is null, that side stays null for every
                // pair.
                IConfigBase inputSubmodule = null;
                IConfigBase outputSubmodule = null;
                for (int i = 0; i < count; i++)
                {
                    if (inputSubmodulesSorted != null)
                    {
                        inputSubmodule = inputSubmodulesSorted[i];
                    }
                    if (outputSubmodulesSorted != null)
                    {
                        outputSubmodule = outputSubmodulesSorted[i];
                    }

                    // Each pair yields zero, one or two items, depending on visibility and on
                    // forward and reverse addresses.
                    IList<IDeviceItem> iDeviceItems = GetIDeviceItems(inputSubmodule, outputSubmodule);
                    if (iDeviceItems.Count > 0)
                    {
                        foreach (var item in iDeviceItems)
                        {
                            data.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the next free transfer area name
        /// </summary>
        /// <param name="name">"TransferArea_1"</param>
        public override void GetNextAvailableTransferAreaNameCallback(ref string name)
        {
            // The localized base text plus an underscore is the prefix searched among the output
            // virtual device's submodules. The incoming value of name is ignored and overwritten;
            // for a base text of TransferArea and a free index of 3, the result is TransferArea_3,
            // formatted with the invariant culture.
            var transferAreaName = new MultiLanguageString("TransferAreaName", typeof(PnVirtualDeviceDialogController));

            IConfigObject localVirtualSubModule = NavigationUtilities.GetVirtualIDevice(m_ConfigObject, true);
            IEnumerable<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(localVirtualSubModule);
            int transferAreaIndex = AttributeUtilities.GetNextFreeIndex(virtualSubmodules, string.Format("{0}_", transferAreaName));
            name = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", transferAreaName, transferAreaIndex);
        }

        public override List<string> GetPossibleComboboxElements(AddressMapColumnSetup.ColumnIds columnId)
        {
            var comboBoxElements = new List<string>();
            // Only the communication type column has choices; every other column gets an empty
            // list.
            if (columnId == AddressMapColumnSetup.ColumnIds.CommunicationType)
            {
                if (m_CommunicationTypes.Count == 0)
                {
                    m_CommunicationTypes = IDeviceUtility.GetCommunicationTypes(m_ConfigObject);
                }
                comboBoxElements = AddressMappingUtility.GetListOfPossibleTypeElements(m_CommunicationTypes);
            }
            return comboBoxElements;
        }

        public override bool CanCreateOneMoreTransferArea()
        {
            return IDeviceUtility.CanNewAddressMappingBeCreated(m_ConfigObject);

        }


        #endregion

        /// <summary>
        /// Only stores the arguments; the AddressMapController and the command target are created
        /// later, in Init.
        /// </summary>
        public IDeviceAddressMapController(AMClientPropertyViewControllerBase ideviceDialogController, IConfigBase configObject, PnIDeviceModel IDeviceModel)
            : base(ideviceDialogController)
        {
            m_ConfigObject = configObject;
            m_IDeviceModel = IDeviceModel;
        }

        public override void Init()
        {
            var eventParams = new NameObjectCollection();
            eventParams[AddressMapAttributes.AMInterfaceSubmodule] = ConfigObject;
            eventParams[AddressMapAttributes.SuppressAutoSelection] = true;
            eventParams[AddressMapAttributes.RequiresInputValidation] = false;

            // Default column metadata file, used unless the custom-dialog command returns a
            // non-empty file name.
            string metaFileName = "Hwcn_PNFunctions_IDeviceAddressCustomAddressMapDialogData.xml";
            // The command may override the metadata file and the dialog name; empty or missing
            // values keep the defaults.
            if (IDeviceUtility.FireCommand(ConfigObject, eventParams, "Hwcn.AddressMapping.AMGetCustomCommunicationDialogXmlCommand"))
            {
                var xmlFileName = string.Empty;
                if (eventParams[AddressMapAttributes.AMFullCustomXmlFileName] != null)
                {
                    xmlFileName = eventParams[AddressMapAttributes.AMFullCustomXmlFileName].ToString();
                    if (!string.IsNullOrEmpty(xmlFileName))
                    {
                        metaFileName = xmlFileName;
                    }
                }

                if (eventParams[AddressMapAttributes.AMXMLDialogName] != null)
                {
                    xmlFileName = eventParams[AddressMapAttributes.AMXMLDialogName].ToString();
                    if (!string.IsNullOrEmpty(xmlFileName))
                    {
                        m_GridPageDialogName = xmlFileName;
                    }
                }

                // The as casts leave a callback null when the command returned nothing or a value
                // of another type.
                m_CustomAdaptersCallback = eventParams["Hwcn.AddressMapping.AMGridPropertyAdapterCallback"] as GetCustomPropertyAdapterCallback;
                m_AddCustomPropertyAdaptersCallback = eventParams["Hwcn.AddressMapping.AMAddCustomPropertyAdaptersCallback"] as AddCustomPropertyAdaptersCallback;
            }

            // SkipSharedAccessControl is true unless the interface hosts a shared-capable
            // I-Device, and it shapes the column setup.
            IDictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup> initdata = CreateInitDataBasedOnXmlMeta(metaFileName, SkipSharedAccessControl);

            // A second call to Init throws here, after the column setup has already been built.
            if (this.AddressMapController != null)
            {
                throw new ArgumentException("AddressMapController is already defined");
            }

            if (m_CommunicationTypes.Count == 0)
            {
                m_CommunicationTypes = IDeviceUtility.GetCommunicationTypes(m_ConfigObject);
            }
            // Create the adreess map controller
            this.AddressMapController = this.AddressMappingFactory.CreateAddressMapController(m_ConfigObject,
                                                                                              initdata,
                                                                                              this,// bridge to the client
                                                                                              m_CommunicationTypes,
                                                                                              this.IsEnvironmentalReadOnly);

            // The command target is created only after the controller exists and is then
            // registered.
            this.m_IDeviceBaseAddressMapCommandTarget = new IDeviceBaseAddressMapCommandTarget();
            this.RegisterCommandTarget();
        }

        internal void FillSlotNodes(ref XmlNode treeHierarchyEntry)
        {
            // Forwards to AddressMapController, so Init must have run.
            AddressMapController.FillSlotNodes(ref treeHierarchyEntry);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Managed cleanup runs only on explicit disposal; base.Dispose runs in the finally
                // block even if disposing the controller throws.
                if (disposing)
                {
                    if (this.AddressMapController != null)
                    {
                        ((IDisposable)this.AddressMapController).Dispose();
                        // Setting the controller to null makes UpdateData do nothing after
                        // disposal.
                        this.AddressMapController = null;
                    }
                    this.UnregisterCommandTarget();
                    m_ConfigObject = null;
                }
            }

            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Is called if a property grid or column data grid is created. Only if property container is created the call can be done
        /// </summary>
        /// <param name="control">The creating property grid or column data grid</param>
        public void OnInitializeControl(Control control)
        {
            // Forwards to AddressMapController, so Init must have run.
            AddressMapController.OnInitializeControl(control);
        }

        /// <summary>
        /// to add addidtional proeprties
        /// </summary>
        /// <param name="propertyContainer"></param>
        public override void AddClientPropertyAdapters(IConfigPropertyContainer propertyContainer)
        {
            // Does nothing unless Init received an add-adapters callback from the custom-dialog
            // command.
            if (m_AddCustomPropertyAdaptersCallback != null)
            {
                m_AddCustomPropertyAdaptersCallback(propertyContainer);
            }
        }

        public override void AssignmentChanged()
        {
            // Reloads unconditionally, unlike the lazy loads in Init and
            // GetPossibleComboboxElements.
            this.m_CommunicationTypes = IDeviceUtility.GetCommunicationTypes(m_ConfigObject);
        }

        /// <summary>
        /// Returns an empty list if either submodule is marked AMIsInvisible. Otherwise it adds a
        /// forward row, pairing both forward addresses, when the local submodule exists, and a
        /// reverse row when either side has a reverse address. For example, a bidirectional local
        /// side with a one-way remote side gives two rows, and a null local side with a
        /// bidirectional remote side gives only the reverse row.
        /// </summary>
        private IList<IDeviceItem> GetIDeviceItems(IConfigBase localVirtualSubModule, IConfigBase remoteVirtualSubModule)
        {
            var retList = new List<IDeviceItem>();
            if (localVirtualSubModule != null && localVirtualSubModule.AttributeAccess.GetAnyAttribute<bool>(AddressMapAttributes.AMIsInvisible, new AttributeAccessCode(), false))
            {
                return retList;
            }

            if (remoteVirtualSubModule != null && remoteVirtualSubModule.AttributeAccess.GetAnyAttribute<bool>(AddressMapAttributes.AMIsInvisible, new AttributeAccessCode(), false))
            {
                return retList;
            }

            //  Get the connector and proxy virtual elements
            IPropertyContainer localForwardAddress;
            IPropertyContainer localReverseAddress;
            SetUpForwardAndReverseAddresses(localVirtualSubModule, out localForwardAddress, out localReverseAddress);

            IPropertyContainer remoteForwardAddress;
            IPropertyContainer remoteReverseAddress;
            SetUpForwardAndReverseAddresses(remoteVirtualSubModule, out remoteForwardAddress, out remoteReverseAddress);

            if (localVirtualSubModule != null)
            {
                var localAddressMapItem = new IDeviceItem(m_CustomAdaptersCallback, localForwardAddress, remoteForwardAddress, this, m_IDeviceModel, localVirtualSubModule);
                localAddressMapItem.IsEnvironmentalReadOnly = this.IsEnvironmentalReadOnly;
                retList.Add(localAddressMapItem);
            }

            if (localReverseAddress != null || remoteReverseAddress != null)
            {
                var localReverseAddressMapItem = new IDeviceItem(m_CustomAdaptersCallback, localReverseAddress, remoteReverseAddress, this, m_IDeviceModel, localVirtualSubModule);
                localReverseAddressMapItem.IsEnvironmentalReadOnly = this.IsEnvironmentalReadOnly;
                retList.Add(localReverseAddressMapItem);
            }

            return retList;
        }

        private void SetUpForwardAndReverseAddresses(IConfigBase virtualSubModule, out IPropertyContainer forwardAddress, out IPropertyContainer reverseAddress)
        {
            // Both outputs are null when the submodule is null or has no addresses.
            forwardAddress = null;
            reverseAddress = null;

            if (virtualSubModule == null)
            {
                return;
            }

            IEnumerable<IPropertyContainer> addressInterfaces = AddressUtility.GetAllAddressesChecked(virtualSubModule.ConfigObject.CoreObject);
            if ((addressInterfaces == null) || (addressInterfaces.Count() == 0))
            {
                return;
            }

            // The GUI forward IO type chooses which address counts as forward; with Input, the
            // forward address is the first input address and the reverse address is the first
            // output address.
            bool isIoTypeInput = this.IsGuiForwardIoTypeInput(virtualSubModule);

            this.SetUpAddressForForwardDirection(addressInterfaces, isIoTypeInput, out forwardAddress);

            // A reverse address is looked up only when IoTypeStorage is bidirectional; a missing
            // attribute reads as 0.
            if (IDeviceUtility.IsBidirectionalIoType((IoType)virtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.IoTypeStorage, new AttributeAccessCode(), 0)))
            {
                this.SetUpAddressForReverseDirection(addressInterfaces, isIoTypeInput, out reverseAddress);
            }
        }

        private bool IsGuiForwardIoTypeInput(IConfigBase virtualSubModule)
        {
            // When the attribute is missing, the default of Input makes the forward direction
            // input.
            return virtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnVirtualSubmoduleGuiForwardIoType, new AttributeAccessCode(), (int)IoType.Input) == (int)IoType.Input;
        }

        private void SetUpAddressForForwardDirection(IEnumerable<IPropertyContainer> addressInterfaces, bool isIoTypeInput, out IPropertyContainer forwardAddress)
        {
            IoType expectedForwardAddressType = isIoTypeInput ? IoType.Input : IoType.Output;
            forwardAddress = this.GetProperAddressFrom(addressInterfaces, expectedForwardAddressType);
        }

        private void SetUpAddressForReverseDirection(IEnumerable<IPropertyContainer> addressInterfaces, bool isIoTypeInput, out IPropertyContainer reverseAddress)
        {
            IoType expectedReverseAddressType = isIoTypeInput ? IoType.Output : IoType.Input;
            reverseAddress = this.GetProperAddressFrom(addressInterfaces, expectedReverseAddressType);
        }

        private IPropertyContainer GetProperAddressFrom(IEnumerable<IPropertyContainer> addressInterfaces, IoType ioType)
        {
            // The first address of the requested IO type, or null when there is none.
            return addressInterfaces.FirstOrDefault(a => a.GetIoType() == ioType);
        }

        private Boolean SkipSharedAccessControl
        {
            get
            {
                // The inverse of the shared-access check, passed to the column setup in Init.
                return !IsIDeviceSharedAccessCapable(m_ConfigObject);
            }
        }

        /// <summary>
        /// Gets the IDevice Shared Access Capable Settings.
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        private bool IsIDeviceSharedAccessCapable(IConfigBase interfaceSubmodule)
        {
            // A null interface counts as not capable; otherwise both IsHostingIDevice and
            // IsSharedIDeviceCapable must be true.
            if (interfaceSubmodule == null)
            {
                return false;
            }
            IInterfaceSubmoduleSID interfaceSubmoduleSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            return (interfaceSubmoduleSid != null && interfaceSubmoduleSid.IsHostingIDevice && interfaceSubmoduleSid.IsSharedIDeviceCapable);
        }

        #region IUpdateGrid_member

        /// <summary>
         /// Update the data grid
        /// </summary>
        public void UpdateData()
        {
            // Does nothing before Init or after Dispose, when no controller exists.
            if (this.AddressMapController != null)
            {
                this.AddressMapController.UpdateGrid();
            }
        }
        #endregion
    }
}
