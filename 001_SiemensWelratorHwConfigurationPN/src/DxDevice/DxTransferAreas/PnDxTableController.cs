/*
 * Drives a grid of data-exchange transfer areas between the sender and receiver interface
 * submodules held in an AcfPnDxIOCommunication. Initialize builds the column layout and then has
 * the address mapping factory create an address map controller. That controller is handed this
 * class's callbacks for filling rows, adding and removing items, and proposing names. The fill
 * callback gathers virtual submodules, filters them and turns each into PnDxTableItem rows. Add
 * and remove change the model and then raise the stored items-changed handler so the table
 * refreshes. Initialize must run once before FilterTransferAreas or GetIImageProvider, and Dispose
 * releases the controller and the parent link-event subscriptions.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    // usings ----------------------------------------------------------------
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxElement;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Generators;
    using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Interpreter.TreeBuilder;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Welrator.HwConfiguration.CommonInterface;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
    using IWorkingContext = Siemens.Automation.Basics.IWorkingContext;
    // ---------------------------------------------------------------- usings

    /// <summary>
    /// Controller for Property page 
    /// </summary>
    public class PnDxTableController : IEnvironmentalReadOnlyStatePropagator, IDisposable
    {
        #region private members
        /// <summary>
        /// Loaded lazily by the AddressMappingFactory property and cleared in Dispose. Most column
        /// painters and editors, the item utilities and the address map controller are created
        /// through it.
        /// </summary>
        private IPnDxAddressMappingFactory m_AddressMappingFactory;
        /// <summary>
        /// Set only by Initialize, which throws when it is already non-null; Dispose disposes it
        /// and clears it.
        /// </summary>
        private IPnDxAddressMapController m_AddressMapController;
        /// <summary>
        /// Used to reach the working context, the current selection and the parent whose link
        /// events are subscribed. Dispose sets it to null only after unsubscribing.
        /// </summary>
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Supplies the sender and receiver interface submodules and the communication's own config
        /// object, which every callback reads.
        /// </summary>
        private AcfPnDxIOCommunication m_AcfIOCommunication;
        /// <summary>
        /// Passed unchanged into each PnDxTableItem built by CreateDxTableItem.
        /// </summary>
        private readonly IPropertyViewControlWrapper m_PvcWrapper;
        /// <summary>
        /// Created on first use by the AddressMappingValidator property.
        /// </summary>
        private IPnDxAddressMappingValidator m_PnDxAddressMappingValidator;
        /// <summary>
        /// Both display flags start true, so inputs and outputs are listed until
        /// FilterTransferAreas changes them. FillViewDataCallback checks them for each row.
        /// </summary>
        private bool m_ShowOutputs = true;
        private bool m_ShowInputs = true;
        #endregion

        #region properties
        /// <summary>
        /// Gets the the adress mapping factory.
        /// </summary>
        internal IPnDxAddressMappingFactory AddressMappingFactory
        {
            get
            {
                // Only a non-null factory is cached, so a failed load is tried again on the next
                // access.
                if (m_AddressMappingFactory != null)
                {
                    return m_AddressMappingFactory;
                }

                IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(m_ConfigObject);

                // The object loaded by name is cast with as to the concrete
                // PnDxAddressMappingFactory, so a loaded object of any other type yields null and
                // is not cached.
                m_AddressMappingFactory =
                    workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping.PnDxAddressMappingFactory") as PnDxAddressMappingFactory;
                return m_AddressMappingFactory;
            }
        }

        /// <summary>
        /// Gets the address map controller.
        /// </summary>
        public IPnDxAddressMapController AddressMapController
        {
            get { return m_AddressMapController; }
        }

        /// <summary>
        /// Gets the address mapping validator.
        /// </summary>
        internal IPnDxAddressMappingValidator AddressMappingValidator
        {
            get 
            {
                // Creates the validator on first read and returns the same instance afterwards.
                if (null == m_PnDxAddressMappingValidator)
                {
                    m_PnDxAddressMappingValidator = new PnDxAddressMappingValidator();
                }

                return m_PnDxAddressMappingValidator;
            }
        }

        #endregion

        #region events
        /// <summary>
        /// Address Map Items Changed
        /// </summary>
        private event System.EventHandler m_AddressMapItemsChanged;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PnDxTableController"/> class.
        /// </summary>
        public PnDxTableController()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PnDxTableController"/> class.
        /// </summary>
        /// <param name="configObject">The config object.</param>
        /// <param name="acfIOCommunication">The acf IO communication.</param>
        /// <param name="addressMapItemsChanged">The address map items changed.</param>
        /// <param name="pvcWrapper">pvc wrapper.</param>
        public PnDxTableController(
            IConfigBase configObject,
            AcfPnDxIOCommunication acfIOCommunication,
            EventHandler addressMapItemsChanged,
            IPropertyViewControlWrapper pvcWrapper)
        {
            // The handler stored here is raised by UpdatePropertyView and also forwarded to the
            // address map controller in Initialize. None of the arguments is checked for null.
            m_ConfigObject = configObject;
            m_AcfIOCommunication = acfIOCommunication;
            m_AddressMapItemsChanged = addressMapItemsChanged;
            m_PvcWrapper = pvcWrapper;
        }
        #endregion

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
            #region Define AddressMapColumns
            // Keys are column ids, so Dictionary.Add throws if a column is set up twice. Columns
            // are added in the order Icon, TransferAreaName, Type, ColumnFirstAddress,
            // CommunicationDirection, Partner, ColumnSecondAddress, ColumnLength.
            IDictionary<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> addressMapColumns =
                new Dictionary<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup>();

            // Column "Icon"
            PnDxAddressMapColumnSetup PnDxAddressMapColumnSet = new PnDxAddressMapColumnSetup();
            PnDxAddressMapColumnSet.ColumnIdValue = PnDxAddressMapColumnSetup.ColumnId.Icon;
            PnDxAddressMapColumnSet.Name = new MultiLanguageString("ColumnDescriptionIcon", typeof(PnDxDetailDialogController));
            // The Icon column gets no editor here. Its painter comes from the factory, and it is
            // 20 wide like the direction column.
            PnDxAddressMapColumnSet.Painter = AddressMappingFactory.CreateAddressMapIconCellPainter();
            PnDxAddressMapColumnSet.Width = 20;
            addressMapColumns.Add(PnDxAddressMapColumnSet.ColumnIdValue, PnDxAddressMapColumnSet);

            // The helper gives TransferAreaName the factory string editor, gives every other
            // column a plain StringCellEditor, and gives all of them the factory string painter.
            CreateAddressMapColumnSetup(addressMapColumns, PnDxAddressMapColumnSetup.ColumnId.TransferAreaName, "ColumnDescriptionRelation", 105);

            CreateAddressMapColumnSetup(addressMapColumns, PnDxAddressMapColumnSetup.ColumnId.Type, "ColumnDescriptionType", 60);

            // The helper first gives Type a string editor and painter, and both are replaced here
            // so the cell shows and edits as a combo box. These assignments must follow the helper
            // call because the dictionary entry has to exist already.
            addressMapColumns[PnDxAddressMapColumnSetup.ColumnId.Type].Editor =
                AddressMappingFactory.CreateAddressComboBoxCellEditor();

            addressMapColumns[PnDxAddressMapColumnSetup.ColumnId.Type].Painter =
                new ComboBoxCellPainter();

            // The helper formats this header with the CPU name of the current selection, or with
            // an empty name when no CPU applies.
            CreateAddressMapColumnSetup(addressMapColumns, PnDxAddressMapColumnSetup.ColumnId.ColumnFirstAddress, "ColumnDescriptionAddress1", 95);

            // Column "CommunicationDirection"
            PnDxAddressMapColumnSet = new PnDxAddressMapColumnSetup();
            PnDxAddressMapColumnSet.ColumnIdValue = PnDxAddressMapColumnSetup.ColumnId.CommunicationDirection;
            PnDxAddressMapColumnSet.Name = new MultiLanguageString("ColumnDescriptionDirection", typeof(PnDxDetailDialogController));
            PnDxAddressMapColumnSet.Painter = AddressMappingFactory.CreateAddressMapArrowCellPainter();
            PnDxAddressMapColumnSet.Width = 20;
            addressMapColumns.Add(PnDxAddressMapColumnSet.ColumnIdValue, PnDxAddressMapColumnSet);

            CreateAddressMapColumnSetup(addressMapColumns, PnDxAddressMapColumnSetup.ColumnId.Partner, "ColumnDescriptionPartner", 50);

            // Receives the same combo-box editor and painter override as Type, applied after the
            // helper has added the entry.
            CreateAddressMapColumnSetup(addressMapColumns, PnDxAddressMapColumnSetup.ColumnId.ColumnSecondAddress, "ColumnDescriptionAddress2", 135);

            addressMapColumns[PnDxAddressMapColumnSetup.ColumnId.ColumnSecondAddress].Editor =
                AddressMappingFactory.CreateAddressComboBoxCellEditor();
            
            addressMapColumns[PnDxAddressMapColumnSetup.ColumnId.ColumnSecondAddress].Painter =
                new ComboBoxCellPainter();

            CreateAddressMapColumnSetup(addressMapColumns, PnDxAddressMapColumnSetup.ColumnId.ColumnLength, "ColumnDescriptionLength", 95);
            #endregion

            // The check comes after the columns are built, so a second call still loads the
            // factory and builds a discarded column set before it throws.
            if (m_AddressMapController != null)
            {
                throw new ArgumentException("DxAddressMapController is already defined");
            }

            // Module names are looked up from the communication's own config object, not from the
            // sender interface submodule.
            IConfigBase sender = m_AcfIOCommunication.ConfigObject;
            IPnDxAddressMapItemUtils pnDxAddressMapItemUtils = AddressMappingFactory.CreateAddressMapItemUtils(sender);
            PnDxHelper pnDxHelper = new PnDxHelper();
            List<string> lstRelationsType = new List<string>();
            lstRelationsType.Add(PnDxAddressMapColumnSetup.GetRelationTypeString(PnDxAddressMapColumnSetup.RelationType.DX));
            // The three flags go to PnDxHelper.GetModulesName as they stand. The resulting names
            // and the single DX relation type string are handed to the controller.
            List<String> moduleslist = pnDxHelper.GetModulesName(sender,
                                                              pnDxAddressMapItemUtils,
                                                              false,
                                                              true,
                                                              true);

            // The controller receives the column set, the items-changed handler and four
            // callbacks: FillViewDataCallback, AddNewAddressMapItemCallback,
            // RemoveAddressMapItemCallback and GetNextAvailableTransferAreaNameCallback.
            m_AddressMapController =
                AddressMappingFactory.CreateAddressMapController(
                    m_ConfigObject,
                    addressMapColumns,
                    FillViewDataCallback,
                    AddNewAddressMapItemCallback,
                    RemoveAddressMapItemCallback,
                    m_AddressMapItemsChanged,
                    GetNextAvailableTransferAreaNameCallback,
                    lstRelationsType,
                    moduleslist);

            // Runs after the controller exists. IsEnvironmentalReadOnly is a plain auto-property
            // and this is the only place it is pushed to the controller, so a later change reaches
            // only newly created table items.
            this.PropagateIsEnvironmentalReadOnlyState();

            // The parent is found from m_ConfigObject, and Dispose must find the same parent to
            // remove these handlers. With no parent, nothing is subscribed.
            IConfigBase parent = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject);

            if (null != parent)
            {
                // To Ensure the refresh of PvMaster PvCommunication list on new link creation
                ((IConfigObject)parent).Events.LinkCreated += new ConfigObjectEventHandler(OnDxCreatedOrDeleted);

                // To Ensure the refresh of PvMaster PvCommunication list on new link deletion
                ((IConfigObject)parent).Events.LinkDeleted += new ConfigObjectEventHandler(OnDxCreatedOrDeleted);
            }
        }

        #region private methods
        /// <summary>
        /// Removes the address map item callback.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        private void RemoveAddressMapItemCallback(ICollection<IPnDxAddressMapItem> selectedItems)
        {
            // Per-call state: the distinct sender virtual devices to renumber, the distinct sync
            // helpers, and one sender config object taken from the first item that resolves.
            PnDxHelper pnDxHelper = new PnDxHelper();
            List<ICoreObject> senderVirtualDevices = new List<ICoreObject>();
            List<PnDx1AR4CRHelper> helpers = new List<PnDx1AR4CRHelper>();
            IConfigBase senderObj = null;

            // Items that are not PnDxTableItem are skipped. An empty selection deletes nothing but
            // still raises the refresh at the end.
            foreach (IPnDxAddressMapItem addressMapItem in selectedItems)
            {
                PnDxTableItem tableItem = addressMapItem as PnDxTableItem;

                // we have to remove the relation for each selected item
                if (null != tableItem)
                {
                    // Only the first item whose virtual submodule yields an interface sets
                    // senderObj; later items keep that value.
                    if (null == senderObj)
                    {
                        ICoreObject senderInterface = PnDxUtility.GetInterfaceFromVirtualSubmodule(tableItem.VirtualSubmodule.CoreObject);
                        if (null != senderInterface)
                        {
                            senderObj = tableItem.VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(senderInterface);
                        }
                    }

                    PnDxTableItem ioTableItem = addressMapItem as PnDxTableItem;

                    if (ioTableItem != null)
                    {
                        // Read from the sender interface submodule once per item, with
                        // Int32.MaxValue passed as the fallback.
                        int multicastMaxOutputLength = ((IConfigObject)m_AcfIOCommunication.SenderInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), Int32.MaxValue);
                        PnDx1AR4CRHelper helper = new PnDx1AR4CRHelper(
                                ioTableItem.VirtualSubmodule.CoreObject,
                                multicastMaxOutputLength);
                        // Deduplication relies on PnDx1AR4CRHelper equality, so a helper equal to
                        // one already listed is not added again.
                        if (!helpers.Contains(helper))
                        {
                            helpers.Add(helper);
                        }

                        ICoreObject senderVirtualDevice = pnDxHelper.GetSenderVirtualDeviceFromSubmodule(tableItem.VirtualSubmodule.CoreObject);
                        if (!senderVirtualDevices.Contains(senderVirtualDevice))
                        {
                            senderVirtualDevices.Add(senderVirtualDevice);
                        }
                    }

                    // Each transfer area is deleted inside the loop, before renumbering and sync,
                    // so removed entries no longer count when positions are reassigned.
                    pnDxHelper.DeleteTransferArea(tableItem.VirtualSubmodule.CoreObject, tableItem.NumberOfPartner);
                }
            }

            // Renumbering runs after all deletions and before the helpers are synchronized.
            if (senderVirtualDevices != null && senderVirtualDevices.Count > 0)
            {
                this.RefresPositionNumbers(senderVirtualDevices);
            }

            // Synchronization needs the sender config object. If none resolved, the helpers are
            // collected but not synchronized.
            if (senderObj != null && helpers.Count > 0)
            {
                for (int iGeneratedIndex = 0; iGeneratedIndex < helpers.Count; iGeneratedIndex++)
                {
                    helpers[iGeneratedIndex].Synchronize(senderObj);
                }
            }
            // Raised whether or not anything was deleted.
            this.UpdatePropertyView();
        }

        private void RefresPositionNumbers(List<ICoreObject> senderVirtualDevices)
        {
            // Without a config object there is no facade to reach the device items, so nothing is
            // renumbered.
            if (null == this.m_ConfigObject)
            {
                return;
            }
            PnDxHelper pnDxHelper = new PnDxHelper();
            foreach (ICoreObject senderVirtualDevice in senderVirtualDevices)
            {
                // A null device is skipped; devices later in the list are still renumbered.
                if (null == senderVirtualDevice)
                {
                    continue;
                }
                // Numbering restarts at 1 for each sender virtual device. Items whose position
                // number is 0 are skipped. A sender item and its partner receiver module get the
                // same number. The counter advances for every numbered item, so with items A
                // (paired), B (no partner) and C (paired), A and its partner get 1, B gets 2, and
                // C and its partner get 3.
                int positionNumber = 1;
                // GetLinkedObjects is called with RefitFilter, and the using block disposes the
                // collection once this device's items are numbered.
                using (ICoreObjectCollection deviceItems = senderVirtualDevice.GetLinkedObjects(DeviceItemData.DeviceItems,
                                                                         GetLinkedObjectsFlags.RefitFilter))
                {
                    if (null != deviceItems && deviceItems.Count > 0)
                    {
                        foreach (ICoreObject deviceItem in deviceItems)
                        {
                            if (AttributeUtilities.GetPositionNumber(deviceItem) != 0)
                            {
                                ((IConfigObject)this.m_ConfigObject.HwcnBasicsFacade.GetConfigObject(deviceItem)).AttributeAccess.SetAnyAttribute<int>("PositionNumber", positionNumber);

                                // The partner receiver module is looked up from the sender item
                                // and receives the same number. When there is no partner, only the
                                // sender item is numbered.
                                ICoreObject partnerDeviceItem = pnDxHelper.GetPartnerReceiverModule(deviceItem);
                                if (null != partnerDeviceItem)
                                {
                                    ((IConfigObject)this.m_ConfigObject.HwcnBasicsFacade.GetConfigObject(partnerDeviceItem)).AttributeAccess.SetAnyAttribute<int>("PositionNumber", positionNumber);
                                }
                                positionNumber++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the new address map item.
        /// </summary>
        /// <param name="typeString">The type string.</param>
        /// <param name="transferAreaName">Name of the transfer area.</param>
        /// <param name="moduleOrRelationName">Name of the module or relation.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <returns></returns>
        private bool AddNewAddressMapItemCallback(
            string typeString,
            string transferAreaName,
            string moduleOrRelationName,
            int positionNumber)
        {
            // Only typeString is checked for null before the add is attempted.
            if (null == typeString)
            {
                throw new ArgumentNullException("typeString");
            }

            // internal default length is set to 1 (unknown).
            if (!this.AddNewAddressMapItem(m_AcfIOCommunication.SenderInterfaceSubmodule, m_AcfIOCommunication.ReceiverInterfaceSubmodule, transferAreaName))
            {
                // On failure, these two limits read from the sender interface submodule decide
                // which message explains it. Both fall back to Int32.MaxValue.
                int multicastMaxOutputLength = ((IConfigObject)m_AcfIOCommunication.SenderInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), Int32.MaxValue);
                int maxSenderFrame = ((IConfigObject)m_AcfIOCommunication.SenderInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSender", new AttributeAccessCode(), Int32.MaxValue);
                // The OperationalMode shouldn't be Preprocessing ,DataInterchange and other
                if (((int)m_AcfIOCommunication.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & 0x7F) == 0)
                {
                    // Messages are logged only when the masked engineering-system-state bits are
                    // zero and a default feedback context exists. Otherwise the failure returns
                    // false without a message.
                    IFeedbackContext context = m_AcfIOCommunication.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;
                    if (null != context)
                    {
                        // The current title is saved so it can be restored after logging under the
                        // info heading.
                        MultiLanguageString titleMls = context.TitleMultiLanguageString;

                        context.TitleMultiLanguageString =
                         new MultiLanguageString("Heading_MsgBoxInfoIOTable", typeof(PnDxDetailDialogController));

                        PnDxHelper pnDxHelper = new PnDxHelper();

                        // Gets the address length of the virtual submodules belonging to the
                        // sender interface submodule's virtual device, passing true to the
                        // submodule lookup.
                        int addressLength = pnDxHelper.GetAddressLengthOfVirtualSubmodules(
                            PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(
                                PnDxUtility.GetVirtualDevice(
                                m_AcfIOCommunication.SenderInterfaceSubmodule.CoreObject),
                                true));

                        // The product is computed as long because two Int32.MaxValue fallbacks
                        // would overflow int. With 1440 and 4, the limit is 5760: an address
                        // length of 6000 logs the max-output-address message with "5760", while
                        // 5000 logs the max-frame-number message with "4".
                        if ((long)multicastMaxOutputLength * maxSenderFrame < addressLength)
                        {
                            object[] objLength = new object[]
                                {
                                    string.Format("{0}",(long)multicastMaxOutputLength * maxSenderFrame)
                                };
                            context.Log("PnDxIoDataFeedback",
                                        "CC_DDX_MSG_ERROR_REACH_MAX_OUTPUT_ADDRESS",
                                        DisplayStrategy.Default,
                                        new MessageCellParameters(null, objLength));
                        }
                        else
                        {
                            object[] objFrameNumber = new object[]
                                {
                                    string.Format("{0}",maxSenderFrame)
                                };
                            context.Log("PnDxIoDataFeedback",
                            "CC_DDX_MSG_ERROR_REACH_MAX_FRAME_NUMBER",
                            DisplayStrategy.Default,
                            new MessageCellParameters(null, objFrameNumber));
                        }
                        // Restores the saved title so the shared feedback context keeps its
                        // earlier heading.
                        context.TitleMultiLanguageString = titleMls;
                    }
                }
                // A failed add returns false without refreshing the table.
                return false;
            }
            // Only a successful add refreshes the table before returning true.
            this.UpdatePropertyView();
            return true;
        }

        /// <summary>
        /// Adds the new address map item.
        /// </summary>
        /// <param name="dxSender">The sender interface submodule.</param>
        /// <param name="dxReceiver">The receiver interface submodule.</param>
        /// <param name="transferAreaName">Name of the transfer area.</param>
        /// <param name="length">The length of the transfer area.</param>
        /// <returns>The result is whether successful</returns>
        public bool AddNewAddressMapItem(IConfigBase dxSender, IConfigBase dxReceiver, string transferAreaName, int length = 1)
        {
            // A null sender returns false before any command is loaded.
            if (null == dxSender)
            {
                return false;
            }
            else
            {
                // The command factory is loaded by name through the sender's working context, one
                // create item is queued, and the command is executed. dxReceiver is passed on
                // without a null check.
                ICreateTransferAreasForCCDXCommand cmd = ((IHwcnCommonCommandFactory)dxSender.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory")).
                    CreateCommand<ICreateTransferAreasForCCDXCommand>();
                cmd.AddCreateTransferAreasForCCDXCommandItem(dxSender, dxReceiver, transferAreaName, length);
                CommonCommandResult result = ((IBaseCommand)cmd).Execute();
                // Any result other than Success yields false.
                if (result == CommonCommandResult.Success)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the view data callback.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        internal void FillViewDataCallback(ref IPnDxAddressMapViewData viewData)
        {
            // Sender and receiver stay null when the communication has no config object.
            // CollectDxConnectionsFromSubmodules then works from the current selection with null
            // partners.
            IConfigBase sender = null;
            IConfigBase receiver = null;
            IConfigBase configObject = m_AcfIOCommunication.ConfigObject;

            if (null != configObject)
            {
                sender = m_AcfIOCommunication.SenderInterfaceSubmodule;
                receiver = m_AcfIOCommunication.ReceiverInterfaceSubmodule;
            }

            IList transferAreas = CollectDxConnectionsFromSubmodules(sender, receiver);

            // Existing rows are cleared after the areas are collected and before new rows are
            // added, so each fill replaces the whole table.
            viewData.Clear();

            int count = 0;
            foreach (object transferArea in transferAreas)
            {
                // Each element is cast directly, so an element that is not IConfigBase throws.
                // Null elements are skipped.
                configObject = (IConfigBase) transferArea;

                if (null == configObject)
                {
                    continue;
                }

                // Transfer areas flagged DXHasDiagnosisAddress never get a row. The attribute
                // reads as false when absent.
                if(((IConfigObject) configObject).AttributeAccess.GetAnyAttribute("DXHasDiagnosisAddress", new AttributeAccessCode(), false))
                {
                    continue;
                }

                IConfigBase currentReceiver = m_AcfIOCommunication.ReceiverInterfaceSubmodule;
                IConfigBase currentSender = m_AcfIOCommunication.SenderInterfaceSubmodule;

                // A row is skipped when the current sender's underlying config object differs from
                // the sender captured at the start of this fill.
                if (null != currentSender && null != sender
                    && !((object)((IConfigObject)currentSender).ConfigObject).Equals(((IConfigObject)sender).ConfigObject))
                {
                    continue;
                }

                // The receiver must match either the current receiver or the current sender, and
                // the row is skipped only when it matches neither. A null on any side disables
                // this check.
                if (null != currentReceiver && null != currentSender && null != receiver
                    && !((object)((IConfigObject)currentReceiver).ConfigObject).Equals(((IConfigObject)receiver).ConfigObject)
                    && !((object)((IConfigObject)currentSender).ConfigObject).Equals(((IConfigObject)receiver).ConfigObject))
                {
                    continue;
                }

                // Only areas passing CheckAddressIoType are shown. Outputs need m_ShowOutputs, and
                // everything else needs m_ShowInputs.
                if (PnDxUtility.CheckAddressIoType(configObject))
                {
                    if (PnDxUtility.IsOutput((IConfigObject)configObject))
                    {
                        if (m_ShowOutputs) CreateDxTableItem(configObject, ref viewData, count);
                    }
                    else if (m_ShowInputs) CreateDxTableItem(configObject, ref viewData, count);
                }
            }
        }

        /// <summary>
        /// Only to get list of connect between a sender and a receiver.
        /// </summary>
        /// <param name="sender">an active should be CPU or IO</param>
        /// <param name="receiver">the active should be an receiver module</param>
        /// <returns>connections</returns>
        private IList CollectDxConnectionsFromSubmodules(IConfigBase sender, IConfigBase receiver)
        {
            IList connections;
            PnDxHelper pnDxHelper = new PnDxHelper();
            // The sender is preferred; the receiver is used only when the sender is null.
            IConfigBase senderOrReceiver = (sender ?? receiver);
            // The current selection in the working context decides which branch collects the
            // connections.
            IConfigBase container = PnDxUtility.GetCurrentSelection(GeneralUtilities.GetWorkingContext(m_ConfigObject));
            if (null != container
                && !PnDxUtility.IsSyncDomain(container) && !PnDxUtility.IsIOSystem(container)
                && !DeviceItemType.IsSubnet((IConfigObject)container)) // DP master system
            {
                // If the selection is on the same device as senderOrReceiver, that side's own
                // virtual submodules are listed. If the selection is an interface submodule, its
                // own are listed. Otherwise the partner interface submodule found for the
                // selection is used.
                if (pnDxHelper.AreTheItemsOnTheSameDevice(senderOrReceiver, container))
                {
                    // Internal IO System
                    connections = pnDxHelper.GetAllVirtualSubmodules(senderOrReceiver, false);
                }
                else if (PnDxUtility.IsInterfaceSubmodule(container))
                {
                    connections = pnDxHelper.GetAllVirtualSubmodules(container, false);
                }
                else
                {
                    connections = pnDxHelper.GetAllVirtualSubmodules(pnDxHelper.FindPartnerInterfaceSubmodule(senderOrReceiver, container), false);
                }
            }
            else
            {
                // A null selection, a sync domain, an IO system or a subnet falls back to
                // GetDxConnections with the selection, the preferred side and the receiver.
                connections = pnDxHelper.GetDxConnections(container, senderOrReceiver, receiver);
            }

            return connections;
        }

        /// <summary>
        /// Creates the DX table item.
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        /// <param name="viewData">The view data.</param>
        /// <param name="count">the number increment of relations</param>
        private void CreateDxTableItem(
            IConfigBase virtualSubmodule,
            ref IPnDxAddressMapViewData viewData,
            int count)
        {
            // Partner DDX submodules are fetched from the virtual submodule's core object. The
            // using block disposes the collection after the rows are built.
            using (ICoreObjectCollection ddxSubmodules =
                PnDxUtility.GetPartnersVirtualSubmoduleDDX(
                    virtualSubmodule.CoreObject))
            {
                if (null != ddxSubmodules)
                {
                    // Only need to change the count number generated, because the receiver has no PcAddress1,PcAddress2
                    for (int index = 0; index < ddxSubmodules.Count; index++)
                    {
                        PnDxTableItem pnDxTableItem = new PnDxTableItem(
                            virtualSubmodule,
                             this,
                            ++count,
                            m_PvcWrapper,
                            index);
                        // Each row copies the controller's read-only flag as it stands when the
                        // row is created.
                        pnDxTableItem.IsEnvironmentalReadOnly = IsEnvironmentalReadOnly;
                        viewData.Add(pnDxTableItem);
                    }
                }
                else
                {
                    // sub-slot is not complete
                    PnDxTableItem pnDxTableItem = new PnDxTableItem(
                        virtualSubmodule,
                        this,
                        ++count, 
                        m_PvcWrapper,
                        -1);
                    // A null partner collection still produces a single row, marked with partner
                    // index -1.
                    pnDxTableItem.IsEnvironmentalReadOnly = IsEnvironmentalReadOnly;
                    viewData.Add(pnDxTableItem);
                }
            }
        }

        /// <summary>
        /// Gets the next available transfer area name callback.
        /// </summary>
        /// <param name="name">Get next available name.</param>
        private void GetNextAvailableTransferAreaNameCallback(ref string name)
        {
            // The proposed name is the TextDxRelationName resource formatted with the next free
            // index as text.
            name = new MultiLanguageString("TextDxRelationName", typeof(PnDxDetailDialogController),
                new object[] { this.GetNextFreeIndex().ToString() }).ToString();
        }

        #region handle create or delete DX
        /// <summary>
        /// Refreshes the property view when a link is created or deleted during undo.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="args">Event arguments</param>
        private void OnDxCreatedOrDeleted(object sender, ConfigObjectEventArgs args)
        {
            // Only link events for objects created during undo refresh the table. Other creations
            // and deletions, and calls with a null sender or null arguments, are ignored.
            if (null != args && null != sender && args.CreatedDuringUndo)
            {
                this.UpdatePropertyView();
            }
        }
        #endregion

        /// <summary>
        /// Updates the property view.
        /// </summary>
        private void UpdatePropertyView()
        {
            // Update whole table
            if (m_AddressMapItemsChanged != null)
            {
                // Passes this controller as sender with empty event args. Without a handler,
                // nothing refreshes.
                m_AddressMapItemsChanged(this, new EventArgs());
            }
        }
        #endregion

        #region public members
        /// <summary>
        /// Gets the GetIImageProvider.
        /// </summary>
        public IImageProvider GetIImageProvider
        {
            get
            {
                // Reads from the address map controller, so it works only between Initialize and
                // Dispose.
                return m_AddressMapController.GetIImageProvider;
            }
        }

        /// <summary>
        /// Flags, whether an element is in a environmental read-only state.
        /// </summary>
        public bool IsEnvironmentalReadOnly
        {
            // Read by CreateDxTableItem for every new row, and pushed to the controller only once,
            // in Initialize.
            get;
            set;
        }

        /// <summary>
        /// Disposes the controller
        /// </summary>
        public void Dispose()
        {
            // This class declares no finalizer, so Dispose(false) only returns and all cleanup
            // happens on this path.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with disposing.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path releases anything.
            if (!disposing)
            {
                return;
            }

            // The controller is disposed through IDisposable and cleared before the link-event
            // handlers are removed.
            if (m_AddressMapController != null)
            {
                ((IDisposable)m_AddressMapController).Dispose();
                m_AddressMapController = null;
            }

            // The parent is found again from m_ConfigObject, so this must run before that field is
            // cleared. New delegates for the same method and target compare equal, so -= removes
            // the handlers added in Initialize.
            IConfigBase parent = NavigationUtilities.GetParent((IConfigObject)m_ConfigObject);
            if (null != parent)
            {
                // To Ensure the refresh of PvMaster PvCommunication list on new link creation
                ((IConfigObject)parent).Events.LinkCreated -= new ConfigObjectEventHandler(OnDxCreatedOrDeleted);

                // To Ensure the refresh of PvMaster PvCommunication list on new link deletion
                ((IConfigObject)parent).Events.LinkDeleted -= new ConfigObjectEventHandler(OnDxCreatedOrDeleted);
            }

            // After this, reading AddressMappingFactory would try to reload the factory with no
            // config object.
            m_AddressMappingFactory = null;
            m_ConfigObject = null;
            m_AcfIOCommunication = null;
        }

        /// <summary>
        /// Propagates the IsEnvironmentalReadOnly state to the child controller.
        /// </summary>
        private void PropagateIsEnvironmentalReadOnlyState()
        {
            // A controller that does not implement the propagator interface is left unchanged.
            IEnvironmentalReadOnlyStatePropagator propagator = m_AddressMapController as IEnvironmentalReadOnlyStatePropagator;
            if (null != propagator)
            {
                propagator.IsEnvironmentalReadOnly = IsEnvironmentalReadOnly;
            }
        }

        private void CreateAddressMapColumnSetup(
          IDictionary<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> columns,
          PnDxAddressMapColumnSetup.ColumnId columnId,
          string headerResourceId,
          int width)
        {
            PnDxAddressMapColumnSetup PnDxAddressMapColumnSet = new PnDxAddressMapColumnSetup();
            // Starts from an empty header, which is kept when the resource id is null or empty.
            MultiLanguageString headerText = (MultiLanguageString)string.Empty;

            // Only the first-address column gets a formatted header, filled with the CPU name of
            // the current selection or an empty name.
            if (columnId == PnDxAddressMapColumnSetup.ColumnId.ColumnFirstAddress)
            {
                // If "active config submodule" exists then get the plug submodule
                // If "active config" does not have linked submodule get the "active config"
                // IF "active config" is single slot, then update the "Icon" column of cpu
                IConfigBase activeConfigObject = PnDxUtility.GetCurrentSelection(GeneralUtilities.GetWorkingContext(m_ConfigObject));
                string cpuName = string.Empty;

                // The CPU name is looked up only when the selection has a non-zero OperationalMode
                // and is neither an IO system nor a subnet. If a CPU is found, its Name attribute
                // is read, with an empty default.
                if ((null != activeConfigObject) && (activeConfigObject.OperationalMode != 0) &&
                    !PnDxUtility.IsIOSystem(activeConfigObject) &&
                    !DeviceItemType.IsSubnet((IConfigObject)activeConfigObject))
                {
                    IConfigObject cpuConfig = PnDxUtility.GetCpuOfModule(activeConfigObject);
                    if (null != cpuConfig)
                    {
                        cpuName = cpuConfig.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
                    }
                }

                headerText = new MultiLanguageString(headerResourceId,
                    typeof(PnDxDetailDialogController), new object[] { cpuName });
            }
            else if (!String.IsNullOrEmpty(headerResourceId))
            {
                headerText = new MultiLanguageString(headerResourceId,
                    typeof(PnDxDetailDialogController));
            }
            else
            {
                headerText = (MultiLanguageString)string.Empty;
            }

            PnDxAddressMapColumnSet.ColumnIdValue = columnId;
            PnDxAddressMapColumnSet.Name = headerText;

            // Set the right cell editor for the transfer area name column
            if (columnId == PnDxAddressMapColumnSetup.ColumnId.TransferAreaName)
            {
                // Only the transfer-area name column uses the factory's string editor. Callers may
                // still replace editors afterwards, as Initialize does for Type and
                // ColumnSecondAddress.
                PnDxAddressMapColumnSet.Editor = AddressMappingFactory.CreateAddressMapStringCellEditor();
            }
            else
            {
                PnDxAddressMapColumnSet.Editor = new StringCellEditor();
            }

            PnDxAddressMapColumnSet.Painter = AddressMappingFactory.CreateAddressMapStringCellPainter();
            PnDxAddressMapColumnSet.Width = width;
            // Add throws on a duplicate column id.
            columns.Add(PnDxAddressMapColumnSet.ColumnIdValue, PnDxAddressMapColumnSet);
        }

        private int GetNextFreeIndex()
        {
            IList<IConfigBase> lstRelations = null;
            // The relation-name resource formatted with an empty argument is passed as the default
            // name to PnDxUtility.GetNextFreeIndex, together with the existing relations.
            string defaultName = new MultiLanguageString("TextDxRelationName", typeof(PnDxDetailDialogController),
                new object[] { string.Empty }).ToString();
            IConfigBase sender = m_AcfIOCommunication.ConfigObject;

            if (sender != null)
            {
                // Relations are gathered under the parent of the communication object. With no
                // communication object or no parent, null is passed as the list.
                IConfigBase container = ((IConfigObject)sender).LinkAccess.ParentObject;
                if (null != container)
                {
                    PnDxHelper pnDxHelper = new PnDxHelper();
                    lstRelations = pnDxHelper.GetDxConnections(container, true, true, false);
                }
            }

            return PnDxUtility.GetNextFreeIndex(lstRelations, defaultName);
        }

        /// <summary>
        /// Requires Initialize to have created the controller. The flags are stored before
        /// CallUpdateGrid so they are in place for FillViewDataCallback, which reads them.
        /// </summary>
        public void FilterTransferAreas(bool showInputs, bool showOutputs)
        {
            m_ShowInputs = showInputs;
            m_ShowOutputs = showOutputs;
            m_AddressMapController.CallUpdateGrid();
        }
        #endregion
    }
}
