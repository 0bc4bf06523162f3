using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Units;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.PluginInfrastructure;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.ComponentSupport;
using Siemens.Welrator.HwConfiguration.Basics.Features;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.GridHelper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Automation.Basics.FormattedText.Model;
using SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    public class TransferModuleDetailsController : IDeviceDetalisControllerClient, IDetailsControllerBase, IDisposable
    {
        /// <summary>
        /// Online help tip ids for the five grid column headers. They are consecutive and used by
        /// OnToolTipRequest.
        /// </summary>
        private const int s_TransferModuleGridTooltipIdOffset = 0x182E;
        private const int s_TransferModuleGridTooltipIdModule = 0x182F;
        private const int s_TransferModuleGridTooltipIdIoType = 0x1830;
        private const int s_TransferModuleGridTooltipIdBegin = 0x1831;
        private const int s_TransferModuleGridTooltipIdEnd = 0x1832;

        private IPropertyContainer m_PropertyContainer;

        #region Constants
        /// <summary>
        /// name of the main dialog
        /// </summary>
        protected const string s_PropertyDialogId = "PN_IDevice_Dialog";

        /// <summary>
        /// ID of Grid control with transfer modules
        /// </summary>
        protected const string s_IdTransferModuleGrid = "TransferModuleGrid";

        /// <summary>
        /// ID of accessibility name of transfer module grid
        /// </summary>
        protected const string s_IdTransferModuleGridAccessibleName = "TransferModuleMapping_Grid";
        /// <summary>
        /// ID of Combobox with Routing Time
        /// </summary>
        protected const string s_IdTransferModuleRoutingTimeComboBox = "TransferModuleRoutingTimeComboBox";
        /// <summary>
        /// ID of the section AddressMapping SubslotFwDir
        /// </summary>
        protected const string s_SectionNameAddressMappingSubslotFwDir = "sec_AddressMappingSubslotFwDir";
        /// <summary>
        /// the sectionname for transfer modules in the detail view! Do not change!
        /// </summary>
        private const string s_SectionNameAddressMappingTransferModule = "sec_AddressMappingSubslotTransferModule";

        /// <summary>
        /// Constant s_FbsCantCreateTM value
        /// </summary>
        private const string s_FbsCantCreateTM = "MSG_CANT_CREATE_TRANSFER_MODULE";
        /// <summary>
        /// Constant s_FbsLengthOverflow value
        /// </summary>
        private const string s_FbsLengthOverflow = "MSG_LENGTH_OVERFLOW";
        /// <summary>
        /// Constant s_FbsNoCorrespondingModule value
        /// </summary>
        private const string s_FbsNoCorrespondingModule = "MSG_NO_CORRESPONDING_MODULE";
        #endregion
        #region Members
        /// <summary>
        /// Grid with transfer modules 
        /// </summary>
        private Grid m_TransferModuleGrid;
        /// <summary>
        /// The special View data for the Grid with transfer modules.
        /// </summary>
        private TransferModuleViewData m_TransferModuleViewData;

        /// <summary>
        /// Property adapter of the routing time combo box
        /// </summary>
        private PropertyAdapterBase m_IoRoutingTimeAdapter;

        /// <summary>
        /// Info Provider to get Tool Tips from the NavigationGraph
        /// </summary>
        private ITipInfoProvider m_InfoProvider;



        #endregion
        #region Public Properties

        /// <summary>
        /// Transfer module relation wrapper container
        /// </summary>
        private TransferModuleRelationWrapperContainer TransferModuleRelationWrapperContainer
        {
            get
            {
                // Each read builds a new container around the current virtual submodule, so two
                // reads never give the same instance. The grid keeps its own instance in
                // TransferModuleViewData.TransferModuleRelationContainer, and sorting works on
                // that one.
                return new TransferModuleRelationWrapperContainer(TransferModuleHelperFunctions.GetVirtualSubmodule(InterfaceSubmodule, PositionNumber, UseSubslot));
            }
        }

        /// <summary>
        /// Transfer module grid.
        /// </summary>
        public Grid TransferModuleGrid
        {
            get
            {
                return m_TransferModuleGrid;
            }
            set
            {
                m_TransferModuleGrid = value;
            }
        }

        /// <summary>
        /// Gets or sets the transfer module view data object
        /// </summary>
        /// <value>The transfer module view data object to set.</value>
        internal TransferModuleViewData TransferModuleViewData
        {
            get
            {
                return m_TransferModuleViewData;
            }
            set
            {
                m_TransferModuleViewData = value;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Caches TM capabilities.
        /// </summary>
        private int m_PnIoRouterCapabilities = -1;


        /// <summary>
        /// Constructur
        /// </summary>
        /// <param name="useSubslot">Defines whether to use virtual subslots or not.</param>
        /// <param name="ideviceDetailsController">The details controller.</param>
        public TransferModuleDetailsController(bool useSubslot, IDetailsControllerBase ideviceDetailsController)
        {
            // Must not be null. Every wrapper property below reads it without a check.
            m_IDeviceDetailsController = ideviceDetailsController;
            UseSubslot = useSubslot;

            // Created here and disposed in Dispose.
            m_InfoProvider = TipInfoProviderFactory.Create();

        }
        #endregion
        #region Properties
        /// <summary>
        /// Defines whether to use virtual subslots or not.
        /// </summary>
        internal bool UseSubslot { get; private set; }
        #endregion
        #region Public Methods

        /// <summary>
        /// Callback for all clients that demonstrates the once implemented pattern.
        /// </summary>
        /// <param name="control">The control</param>
        public void ClientCallBack1(Control control)
        {
            // Does anything only for controls whose name contains the grid id.
            OnInitializeControl(control);
        }


        /// <summary>
        /// This method shall be call by <see cref="IDeviceDetailsBasicsTabDynamicPropertyAdapterProvider.AddPropertyAdapters"/> and all
        /// client that override this method must call this as well.
        /// </summary>
        /// <param name="propertyContainer"><see cref="IDeviceDetailsBasicsTabDynamicPropertyAdapterProvider.AddPropertyAdapters"/></param>
        /// <seealso cref="IDeviceDetailsBasicsTabDynamicPropertyAdapterProvider.AddPropertyAdapters"/>

        public void AddPropertyAdapters(IConfigPropertyContainer propertyContainer)
        {
            // The cast happens before the null check. A container that does not implement
            // IPropertyContainer leaves m_PropertyContainer null, and OnInitializeControl then
            // treats the grid as writable.
            m_PropertyContainer = propertyContainer as IPropertyContainer;
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            // The adapter name is the combo box id plus DetailsNodeIdSuffix. The same string is
            // used to register the adapter below and to look it up in OnInitializeControl, so all
            // three must match.
            var ioRoutingTimeAdapter = new ThinPropertyAdapter(InterfaceSubmodule, InterfaceSubmodule.CoreObject)
            {
                PropertyName = string.Format("{0}{1}", TransferModuleDetailsController.s_IdTransferModuleRoutingTimeComboBox, this.DetailsNodeIdSuffix),
                PropertyType = typeof(int),
                GetHandler = new GetPropertyCallback(GetTransferModuleRoutingTimeComboBox),
                SetHandler = new SetPropertyCallback(SetTransferModuleRoutingTimeComboBox),
            };

            m_IoRoutingTimeAdapter = ioRoutingTimeAdapter;

            // Must run after m_IoRoutingTimeAdapter is assigned, because it writes NamedValues on
            // that adapter.
            InitializeTransferModuleUpdateTimeComboBox();

            propertyContainer.TryAddPropertyAdapter(string.Format("{0}{1}", TransferModuleDetailsController.s_IdTransferModuleRoutingTimeComboBox, this.DetailsNodeIdSuffix), m_IoRoutingTimeAdapter);
        }

        /// <summary>
        /// The callback for editing the details XML file from the slot.
        /// </summary>
        /// <param name="templateXml"></param>
        /// <seealso cref="IDeviceDetailsControl.EditSlotXML"/>
        public void EditSlotXML(XmlNode templateXml)
        {
            if (templateXml == null)
            {
                throw new ArgumentNullException("templateXml");
            }

            // Moves the transfer module section under the DetailsNodeCatForward section.
            // AppendChild on a node already in the document takes it out of its old parent. If
            // either section is missing, the template is left unchanged.
            string xpath = string.Format("descendant-or-self::Section[@name='{0}']", "DetailsNodeCatForward");
            XmlNode sectionNodeAddressMapping = templateXml.SelectSingleNode(xpath);

            xpath = string.Format("descendant-or-self::Section[@name='{0}']", s_SectionNameAddressMappingTransferModule);
            XmlNode sectionNodeAddressMappingDelta = templateXml.SelectSingleNode(xpath);

            if (sectionNodeAddressMapping != null && sectionNodeAddressMappingDelta != null)
            {
                ((XmlElement)sectionNodeAddressMapping).AppendChild(sectionNodeAddressMappingDelta);
            }
        }

        /// <summary>
        ///  Creates the SiDataSourceXElement for the detail view.
        /// </summary>
        /// <seealso cref="IDeviceDetailsControl.CreateSlotXML"/>
        public XmlNode CreateSlotXML(string msRel, string dialogDetails)
        {
            // Always throws. Callers must not use this member.
            throw new NotImplementedException("clients do not have to implement this function!");
        }


        #endregion
        #region Dispose Pattern

        /// <summary>
        /// Protected dispose function
        /// </summary>
        /// <param name="disposing">if == false function does nothing</param>
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released.
            if (disposing == false)
                return;

            //
            // Release managed ressources
            //
            if (m_TransferModuleViewData != null)
            {
                if (m_TransferModuleViewData.DataSource != null)
                {
                    // Wrappers are unsubscribed before the view data is disposed, so later wrapper
                    // changes do not refresh a disposed grid. Only wrappers still in DataSource
                    // are reached here, which is why OnDelete unsubscribes before it removes a
                    // row.
                    foreach (TransferModuleRelationWrapper item in m_TransferModuleViewData.DataSource)
                    {
                        if (item != null)
                        {
                            item.OnTransferModuleChanged -= this.OnTransferModuleChanged;
                        }
                    }
                }

                m_TransferModuleViewData.Dispose();
                m_TransferModuleViewData = null;
            }
            
            if (m_TransferModuleGrid != null)
            {
                if (m_TransferModuleGrid.Body != null)
                {
                    m_TransferModuleGrid.Body.GridMouseDoubleClick -= OnTransferModuleGridDoubleClick;
                    m_TransferModuleGrid.Body.ContextMenuItemsEdit -= this.EditContextMenu;
                    m_TransferModuleGrid.Body.DeleteRequested -= this.OnDelete;
                }

                m_TransferModuleGrid.Dispose();
                m_TransferModuleGrid = null;
            }

            // Must come before m_IDeviceDetailsController is cleared, because InterfaceSubmodule
            // is read through it.
            if (InterfaceSubmodule != null)
            {
                InterfaceSubmodule.ConfigObject.Events.UndoEnd -= this.InterfaceSubmoduleUndoEnd;
                InterfaceSubmodule.ConfigObject.Events.UnregisterForSystemEvent<CommandCancelEventArgs>("RollbackEndEvent", this.InterfaceSubModuleRollbackEvent);
            }

            if (m_InfoProvider != null)
            {
                m_InfoProvider.Dispose();
                m_InfoProvider = null;
            }

            // After this, every delegating property and method throws a NullReferenceException.
            m_IDeviceDetailsController = null;
            m_IoRoutingTimeAdapter = null;
        }

        #region Wrapper Members of IDeviceDetailsControl


        /// <summary>
        /// Gets a value indicating whether this instance has local.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has local; otherwise, <c>false</c>.
        /// </value>
        public bool HasLocal
        {
            get
            {
                return m_IDeviceDetailsController.HasLocal;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance has remote.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has remote; otherwise, <c>false</c>.
        /// </value>
        public bool HasRemote
        {
            get
            {
                return m_IDeviceDetailsController.HasRemote;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance has reverse.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has reverse; otherwise, <c>false</c>.
        /// </value>
        public bool HasReverse
        {
            get
            {
                return m_IDeviceDetailsController.HasReverse;
            }
        }
        
        /// <summary>
        /// Gets the position number.
        /// </summary>
        public int PositionNumber
        {
            get
            {
                return m_IDeviceDetailsController.PositionNumber;
            }
        }

        public int DetailsNodeIdSuffix
        {
            get 
            {
                return m_IDeviceDetailsController.DetailsNodeIdSuffix;
            }
        }

        /// <summary>
        /// interface submodule
        /// </summary>
        public IConfigBase InterfaceSubmodule
        {
            get
            {
                return m_IDeviceDetailsController.InterfaceSubmodule;
            }
        }

        /// <summary>
        /// Gets the remote address objects by property adapter name PC.
        /// </summary>
        /// <param name="adapterName">Name of the adapter.</param>
        /// <returns>
        ///   remote address object from local submodule
        /// </returns>
        public IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(string adapterName)
        {
            // Always returns null.
            return null;
        }
        
        /// <summary>
        /// Gets the local interface submodule.
        /// </summary>
        /// <returns>
        ///   local interface submodule
        /// </returns>
        public IConfigBase GetLocalSubmoduleByPositionnumber()
        {
            return m_IDeviceDetailsController.GetLocalSubmoduleByPositionnumber();
        }

        /// <summary>
        /// Updates all controls.
        /// </summary>
        public void UpdateAllControls()
        {
            m_IDeviceDetailsController.UpdateAllControls();
        }

        /// <summary>
        /// Updates controls that provide a refresh mechanism through the property container like comboboxes.
        /// </summary>
        public void UpdateRefreshableControls()
        {
            m_IDeviceDetailsController.UpdateRefreshableControls();
        }

        #endregion

        // Implement IDisposable.
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Members

        private IDetailsControllerBase m_IDeviceDetailsController; 
        #endregion


        #region event handlers

        /// <summary>
        /// Checks whether address mapping for TM is possible.
        /// </summary>
        /// <returns>True if address mapping for TM is possible.</returns>
        protected bool IsTMAddressMappingPossible()
        {
            if (m_PnIoRouterCapabilities == -1)
            {
                m_PnIoRouterCapabilities = this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoRouterCapabilities", new AttributeAccessCode(), 0);
            }

            // The capabilities attribute is read once per controller and then cached, with -1
            // meaning not read yet. A missing attribute gives 0, and mapping is then never
            // possible. Mapping needs bit 0 or bit 1 set and no reverse relation. For example, a
            // value of 2 gives 2 & 3 = 2, so mapping is possible unless HasReverse is true.
            return (m_PnIoRouterCapabilities & 3) != 0
                && !HasReverse;
        }

        /// <summary>
        /// On transfer module changed.
        /// </summary>
		private void OnTransferModuleChanged()
        {
            this.RefreshViewDataOfTransferModuleGrid();
        }

        /// <summary>
        /// Initializes the transfer module update time combo box.
        /// </summary>
		private void InitializeTransferModuleUpdateTimeComboBox()
        {
            var items = new List<NamedValue>();

            //
            // Add 4 + 8, 8 + 8, 16 + 8, 32, 32 + 8, 64 + 8, 128 + 8, 256 + 8, 512 + 8, 1024 + 8, 2048 + 8
            //
            int updateTimeLowerBoundary = this.TransferModuleRelationWrapperContainer.GetTransferModuleUpdateTimeLowerBoundary();
            // Builds the update time choices in ascending order. i doubles from 4 up to 2048 (ten
            // passes), each pass offers i + 8, and the extra value 32 is slipped in on the pass
            // where i is 16. So with no lower boundary the list is 12, 16, 24, 32, 40, 72, 136,
            // 264, 520, 1032, 2056. Values below the lower boundary are left out: with a boundary
            // of 30 the list starts at 32.
            for (var i = 0x4; i <= 0x800; i <<= 1)
            {
                if (i + 0x8 >= updateTimeLowerBoundary)
                {
                    items.Add(new NamedValue(
                        (MultiLanguageString)String.Format(CultureInfo.CurrentCulture, "{0}", i + 0x8),
                        (i + 0x8)));
                }

                // 32 is added here, after 24 and before 40, so the combo box stays sorted. Moving
                // this check ahead of the i + 8 entry would put 32 ahead of 24.
                if (i == 0x10 && 0x20 >= updateTimeLowerBoundary)
                {
                    items.Add(new NamedValue(
                        (MultiLanguageString)String.Format(CultureInfo.CurrentCulture, "{0}", 0x20),
                        0x20));
                }
            }

            m_IoRoutingTimeAdapter.NamedValues = items;
        }

        /// <summary>
        /// Get callback for the transfer module routing time combo box.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns>Transfer module routing in milliseconds.</returns>
        protected object GetTransferModuleRoutingTimeComboBox(PropertyAdapterBase adapter)
        {
            // Reads the routing time for this position from the interface submodule each time the
            // combo box asks.
            return AttributeUtilities.GetTransferModuleRoutingTime(this.InterfaceSubmodule, this.PositionNumber, UseSubslot);
        }

        /// <summary>
        /// Set callback for the transfer module routing time combo box.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="propertyValue">
        /// The routing time in milliseconds.
        /// </param>
		protected void SetTransferModuleRoutingTimeComboBox(PropertyAdapterBase adapter, object propertyValue)
        {
            // The value comes from the NamedValue list, so it converts to one of the offered
            // integers.
            AttributeUtilities.SetTransferModuleRoutingTime(this.InterfaceSubmodule, this.PositionNumber, UseSubslot, Convert.ToInt32(propertyValue));
        }

		/// <summary>
        /// Called when [initialize control].
        /// </summary>
        /// <param name="control">The control.</param>
		internal void OnInitializeControl(Control control)
        {
            CustomLayoutUserControl customControl = control as CustomLayoutUserControl;
            // Any custom layout control whose name contains the grid id receives the grid. Other
            // controls are ignored.
            if (customControl != null && customControl.Name.Contains(s_IdTransferModuleGrid))
            {
                #region Check for ReadOnly option

                bool readOnly = false;
                if (m_PropertyContainer != null)
                {
                    // The grid is read-only exactly when the routing time adapter is read-only. If
                    // the adapter is missing, the grid stays editable.
                    var adapter = m_PropertyContainer[string.Format("{0}{1}", s_IdTransferModuleRoutingTimeComboBox, this.DetailsNodeIdSuffix)];
                    if (adapter != null && adapter.ReadOnly)
                    {
                        readOnly = true;
                    }
                }
                #endregion

                CreateTransferModuleGrid(readOnly);

                Grid ioDeviceMasterGrid = this.TransferModuleGrid;
                // The accessible name includes PositionNumber, formatted invariantly, to tell
                // apart grids of different positions.
                ioDeviceMasterGrid.AccessibleName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", s_IdTransferModuleGridAccessibleName, this.PositionNumber);

                customControl.Controls.Add(ioDeviceMasterGrid);
                RefreshViewDataOfTransferModuleGrid();
                // Undo and rollback subscriptions start only once the grid exists and are removed
                // in Dispose.
                InterfaceSubmodule.ConfigObject.Events.UndoEnd -= this.InterfaceSubmoduleUndoEnd;
                InterfaceSubmodule.ConfigObject.Events.UnregisterForSystemEvent<CommandCancelEventArgs>("RollbackEndEvent", this.InterfaceSubModuleRollbackEvent);
                InterfaceSubmodule.ConfigObject.Events.UndoEnd += this.InterfaceSubmoduleUndoEnd;
                InterfaceSubmodule.ConfigObject.Events.RegisterForSystemEvent<CommandCancelEventArgs>("RollbackEndEvent", this.InterfaceSubModuleRollbackEvent);
            }
        }

        /// <summary>
        /// Interface submodule rollback event occurred.
        /// </summary>
        /// <param name="args">The <see cref="CommandCancelEventArgs"/> instance containing the event data.</param>
        private void InterfaceSubModuleRollbackEvent(object sender, CommandCancelEventArgs args)
        {
            // RefreshDataSource reloads the rows from the model before the view and body are
            // rebuilt. The guard skips refreshing when no grid data exists yet or it was never
            // created.
            if (m_TransferModuleViewData != null && m_TransferModuleViewData.DataSource != null)
            {
                this.m_TransferModuleViewData.RefreshDataSource();
                this.RefreshViewDataOfTransferModuleGrid();
            }
        }

        /// <summary>
        /// Interface submodule undo end event occurred.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void InterfaceSubmoduleUndoEnd(object sender, ConfigObjectEventArgs e)
        {
            // Same refresh as after rollback, so the grid matches the model again after undo.
            if (m_TransferModuleViewData != null && m_TransferModuleViewData.DataSource != null)
            {
                this.m_TransferModuleViewData.RefreshDataSource();
                this.RefreshViewDataOfTransferModuleGrid();
            }
        }

        /// <summary>
        /// <para>
        /// Create the transfer module grid.
        /// </para>
        /// <para>
        /// The grid which includes all transfer modules of an interface module.
        /// </para>
        /// </summary>
        /// <param name="readOnly">defines readonly mode.</param>
        private void CreateTransferModuleGrid(bool readOnly)
        {
            // A grid left over from an earlier initialization is disposed before a new one is
            // built.
            if (m_TransferModuleGrid != null
                && (!m_TransferModuleGrid.BaseControl.IsDisposed))
            {
                m_TransferModuleGrid.Dispose();
                m_TransferModuleGrid = null;
            }

            m_TransferModuleGrid = new Grid();
            // Create must run before Body or any column is touched.
            m_TransferModuleGrid.Create(null);

            // Without a virtual submodule the new grid keeps no columns, no handlers and its
            // default Enabled state, and m_TransferModuleViewData is not replaced.
            IConfigBase virtualSubmodule = TransferModuleHelperFunctions.GetVirtualSubmodule(this.InterfaceSubmodule, PositionNumber, UseSubslot);
            if (virtualSubmodule == null)
            {
                return;
            }

            if (m_TransferModuleViewData != null)
            {
                if (m_TransferModuleViewData.DataSource != null)
                {
                    foreach (TransferModuleRelationWrapper item in m_TransferModuleViewData.DataSource)
                    {
                        if (item != null)
                        {
                            item.OnTransferModuleChanged -= this.OnTransferModuleChanged;
                        }
                    }
                }

                m_TransferModuleViewData.Dispose();
                m_TransferModuleViewData = null;
            }

            m_TransferModuleViewData = new TransferModuleViewData(virtualSubmodule, this.InterfaceSubmodule);

            // The IO type combo box offers only the Input and Output entries of IoTypeStrings.
            var tmIoTypeItemHashtable = new ItemHashtable();
            foreach (var pair in TransferModuleGridItem.IoTypeStrings)
            {
                if (pair.Key == IoType.Input || pair.Key == IoType.Output)
                {
                    tmIoTypeItemHashtable.Add(pair.Key, pair.Value);
                }
            }

            // Column identifiers are the localized heading texts. The same ToString values name
            // the grid columns below and are compared in the sort and tool tip handlers, so all of
            // these must stay in step.
            m_TransferModuleViewData.AddColumn(HeadingTransferModuleTargetOffset.ToString(), "TargetOffset", null, 0);
            m_TransferModuleViewData.AddColumn(HeadingTransferModuleRemoteModule.ToString(), "RelatedModule", null, 0);
            m_TransferModuleViewData.AddColumn(HeadingTransferModuleIoType.ToString(), "IOType", tmIoTypeItemHashtable, 0);
            m_TransferModuleViewData.AddColumn(HeadingTransferModuleSourceOffset.ToString(), "SourceOffset", null, 0);
            m_TransferModuleViewData.AddColumn(HeadingTransferModuleLength.ToString(), "Length", null, 0);
            m_TransferModuleViewData.AddColumn("_rowheadercolumn_", "RowCaption", null, 1);

            m_TransferModuleGrid.Body.GridData = m_TransferModuleViewData;
            // The view data and the grid refer to each other. Both links are set before events are
            // registered.
            m_TransferModuleViewData.Grid = this.m_TransferModuleGrid;

            m_TransferModuleGrid.Body.GridMouseDoubleClick += OnTransferModuleGridDoubleClick;


            Cell cell;
            string columnIdentifier = HeadingTransferModuleTargetOffset.ToString();
            m_TransferModuleGrid.AddColumn(columnIdentifier, null);
            cell = m_TransferModuleGrid.Body.Columns[columnIdentifier];
            cell.Painter = new TransferModuleStringCellPainter();
            cell.Editor = new TransferModuleDotSeparatedOffsetStringCellEditor();
            // Widths are in pixels: the three offset and length columns get 45, the module column
            // 280 and the IO type column 50.
            m_TransferModuleGrid.Body.Columns[columnIdentifier].Width = 45;

            columnIdentifier = HeadingTransferModuleRemoteModule.ToString();
            m_TransferModuleGrid.AddColumn(columnIdentifier, null);
            cell = m_TransferModuleGrid.Body.Columns[columnIdentifier];
            cell.Painter = new TransferModuleStringCellPainter();
            cell.Editor = new StringCellEditor();
            m_TransferModuleGrid.Body.Columns[columnIdentifier].Width = 280;

            columnIdentifier = HeadingTransferModuleIoType.ToString();
            m_TransferModuleGrid.AddColumn(columnIdentifier, null);
            cell = m_TransferModuleGrid.Body.Columns[columnIdentifier];
            cell.Painter = new TransferModuleComboBoxCellPainter();
            cell.Editor = new ComboBoxCellEditor();
            m_TransferModuleGrid.Body.Columns[columnIdentifier].Width = 50;

            columnIdentifier = HeadingTransferModuleSourceOffset.ToString();
            m_TransferModuleGrid.AddColumn(columnIdentifier, null);
            cell = m_TransferModuleGrid.Body.Columns[columnIdentifier];
            cell.Painter = new TransferModuleStringCellPainter();
            cell.Editor = new TransferModuleDotSeparatedOffsetStringCellEditor();
            m_TransferModuleGrid.Body.Columns[columnIdentifier].Width = 45;

            columnIdentifier = HeadingTransferModuleLength.ToString();
            m_TransferModuleGrid.AddColumn(columnIdentifier, null);
            cell = m_TransferModuleGrid.Body.Columns[columnIdentifier];
            cell.Painter = new TransferModuleStringCellPainter();
            cell.Editor = new TransferModuleDotSeparatedOffsetStringCellEditor();
            m_TransferModuleGrid.Body.Columns[columnIdentifier].Width = 45;


            m_TransferModuleGrid.Bodies[0].SelectionManager.SelectionMode = SelectionMode.Cell;

            m_TransferModuleGrid.RowHeader.AllowRowReorder = false;
            m_TransferModuleGrid.Body.DisplayContextMenu = false;
            m_TransferModuleGrid.ColumnHeader.DisplayContextMenu = false;

            m_TransferModuleGrid.Body.GridLayout.WholeHorizontalRoom = false;
            m_TransferModuleGrid.RowHeader.GridLayout.WholeHorizontalRoom = false;
            m_TransferModuleGrid.ColumnHeader.GridLayout.WholeHorizontalRoom = false;
            m_TransferModuleGrid.ColumnHeader.AllowColumnHide = false;

            m_TransferModuleViewData.RegisterEventHandlers();

            m_TransferModuleGrid.DoOperation();

            // Clipboard operations are off, matching the entries removed from the context menu.
            m_TransferModuleGrid.Body.GridCutCopyPaste.AllowCopy = false;
            m_TransferModuleGrid.Body.GridCutCopyPaste.AllowCut = false;
            m_TransferModuleGrid.Body.GridCutCopyPaste.AllowPaste = false;

            // Tab on the last cell moves focus out of the grid instead of wrapping.
            m_TransferModuleGrid.Body.SelectionManager.LeaveGridOnLastCellTabKey = true;
            m_TransferModuleGrid.Body.SelectionManager.SelectionMode = SelectionMode.Cell;

            // Sorting later relies on this container, so it must be set before the SortRequested
            // handler can fire.
            m_TransferModuleViewData.TransferModuleRelationContainer = this.TransferModuleRelationWrapperContainer;

            m_TransferModuleGrid.Body.DisplayContextMenu = true;
            m_TransferModuleGrid.Body.ContextMenuItemsEdit += this.EditContextMenu;
            m_TransferModuleGrid.Body.DeleteRequested      += this.OnDelete;
            m_TransferModuleGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += this.OnToolTipRequest;
            m_TransferModuleGrid.ColumnHeader.Sorting = true;
            m_TransferModuleGrid.ColumnHeader.SortRequested += this.ColumnHeaderOnSortRequested;

            // subscribe to events of existing TransferModuleRelationWrapperContainer items           
            if (m_TransferModuleViewData.DataSource != null)
            {
                // Subscribes to the wrappers already present. Rows created later subscribe in the
                // double-click handler.
                foreach (TransferModuleRelationWrapper item in m_TransferModuleViewData.DataSource)
                {
                    if (item != null)
                    {
                        item.OnTransferModuleChanged += new TransferModuleChanged(OnTransferModuleChanged);
                    }
                }
            }
            // end subscribe to events of existing TransferModuleRelationWrapperContainer items  


            m_TransferModuleGrid.Enabled = !readOnly;
        }

        /// <summary>
        /// Column header sort requested.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="sortEventArgs">Event data.</param>
		// Update the source container list on the sort event set the data bindings and refresh the grid.
        private void ColumnHeaderOnSortRequested(object sender, SortEventArgs sortEventArgs)
        {

            // The TM container object will be sorted, updated.
            if (sortEventArgs.SortColumn.Identifier.Equals(HeadingTransferModuleTargetOffset.ToString()))
            {
                // Let's find out what mode would be the next for this grid column.
                switch (sortEventArgs.SortColumn.SortOrder)
                {
                    case ColumnSortOrder.Ascending:
                        sortEventArgs.SortColumn.SortOrder = ColumnSortOrder.Descending;
                        break;
                    case ColumnSortOrder.Descending:
                        sortEventArgs.SortColumn.SortOrder = ColumnSortOrder.None;
                        break;
                    case ColumnSortOrder.None:
                        sortEventArgs.SortColumn.SortOrder = ColumnSortOrder.Ascending;
                        break;
                    default:
                        // An unknown order is kept, but the container is still sorted with it.
                        break;
                }

                TransferModuleViewData.TransferModuleRelationContainer.SortContainer(sortEventArgs.SortColumn.SortOrder);
                RefreshViewDataOfTransferModuleGrid();
            }
        }

        /// <summary>
        /// Opens IO mapping dialog for the selected row.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnTransferModuleGridDoubleClick(object sender, EventArgs e)
        {
            // Only grid mouse events are handled, and only on rows that are grid items.
            GridMouseEventArgs mouse = e as GridMouseEventArgs;

            if (mouse == null)
            {
                return;
            }

            //Only a new TM item can be created, so the current line must be the dummy line
            TransferModuleGridItem rowItem = mouse.RowIdentifier as TransferModuleGridItem;
            if (rowItem == null)
            {
                return;
            }

            // The dummy row is recognised only by its target offset text matching the current
            // localized caption of the add row, compared case-insensitively. Changing that caption
            // or how dummy rows fill TargetOffset breaks row creation.
            if (string.Compare(rowItem.TargetOffset, DefaultInputRowText.ToString(), true, CultureInfo.InvariantCulture) == 0) //Let's start creating a new TM...
            {
                // Creation runs as a command with CreateTransferModuleRelation as callback and the
                // container as argument. The result is null when the callback returns null or
                // something that is not a wrapper, and then nothing else happens.
                TransferModuleRelationWrapper newTransferModuleRelationWrapper = TransferModuleHelperFunctions.ExecuteCommand(this.InterfaceSubmodule, "Hwcn.TransferModuleChangeProperty", this.TransferModuleRelationWrapperContainer, this.CreateTransferModuleRelation, "Undo_TransferModule_ChangeParam") as TransferModuleRelationWrapper;
                if (newTransferModuleRelationWrapper != null)
                {
                    if (TransferModuleRelationWrapper.InitializeCode.InitializeOk == newTransferModuleRelationWrapper.CanBeInitializedConsistently)
                    {
                        //CASE 1: Creating a new TM has succeeded: insert this line before the current dummy line and remove highlighted selected dummy line at the bottom of grid
                        m_TransferModuleViewData.DataSource.Insert(m_TransferModuleViewData.DataSource.Count - 1, newTransferModuleRelationWrapper);
                        newTransferModuleRelationWrapper.OnTransferModuleChanged += this.OnTransferModuleChanged;
                    }
                    else //Something went wrong: Creating a new TM has failed: keep the dummy line, undo creation of a new dataobject in the model and show an SIMessage
                    {
                        // Maps each failure code to a message: Fail1, Fail4 and unknown codes give
                        // "can't create", Fail2 and Fail3 give "no corresponding module", Fail5
                        // and Fail6 give "length overflow".
                        string fbsTextSymbol;
                        switch (newTransferModuleRelationWrapper.CanBeInitializedConsistently)
                        {
                            case TransferModuleRelationWrapper.InitializeCode.Fail1:
                                fbsTextSymbol = s_FbsCantCreateTM;
                                break;
                            case TransferModuleRelationWrapper.InitializeCode.Fail2:
                                fbsTextSymbol = s_FbsNoCorrespondingModule;
                                break;
                            case TransferModuleRelationWrapper.InitializeCode.Fail3:
                                fbsTextSymbol = s_FbsNoCorrespondingModule;
                                break;
                            case TransferModuleRelationWrapper.InitializeCode.Fail4:
                                fbsTextSymbol = s_FbsCantCreateTM;
                                break;
                            case TransferModuleRelationWrapper.InitializeCode.Fail5:
                                fbsTextSymbol = s_FbsLengthOverflow;
                                break;
                            case TransferModuleRelationWrapper.InitializeCode.Fail6:
                                fbsTextSymbol = s_FbsLengthOverflow;
                                break;
                            default:
                                fbsTextSymbol = s_FbsCantCreateTM;
                                break;

                        }
                        this.InterfaceSubmodule.HwcnBasicsFacade.FeedbackService.DefaultContext.Log("Hwcn-PnFunctions-IORouterFeedback", fbsTextSymbol, DisplayStrategy.Show, new MessageCellParameters(null, new object[0]));
                        // The failed wrapper is deleted again through a second command of the same
                        // kind, so the created data object does not stay in the model. The wrapper
                        // was never added to DataSource.
                        TransferModuleHelperFunctions.ExecuteCommand(this.InterfaceSubmodule, "Hwcn.TransferModuleChangeProperty", newTransferModuleRelationWrapper, this.DeleteTransferModuleRelation, "Undo_TransferModule_ChangeParam");
                    }

                    // Only a wrapper added on the success path is subscribed, before the grid is refreshed.
                    this.RefreshViewDataOfTransferModuleGrid();
                }
            }
        }

        /// <summary>
        /// Refreshes the view data of transfer module grid.
        /// </summary>
        internal void RefreshViewDataOfTransferModuleGrid()
        {
            // Safe to call when the view data or the grid is missing or disposed. The view is
            // updated before the body is rebuilt from it.
            if (m_TransferModuleViewData != null)
            {
                m_TransferModuleViewData.UpdateView();
            }

            if (m_TransferModuleGrid != null
                && (!m_TransferModuleGrid.IsDisposed)
                && (m_TransferModuleGrid.Body != null))
            {
                m_TransferModuleGrid.Body.Rebuild();
            }
        }

        /// <summary>
        /// Event handler to create a new transfer module relation wrapper.
        /// </summary>
        /// <param name="command">Owning command.</param>
        /// <param name="argValue">Method parameter.</param>
        /// <returns>New transfer module relation wrapper or null.</returns>
        private object CreateTransferModuleRelation(ICommand command, object argValue)
        {
            // Returns null when the argument is not a container, and the caller then creates no
            // row.
            TransferModuleRelationWrapperContainer transferModuleRelationWrapperContainer = argValue as TransferModuleRelationWrapperContainer;
            if (transferModuleRelationWrapperContainer != null)
            {
                return TransferModuleRelationWrapper.CreateNewTransferModule(transferModuleRelationWrapperContainer, false);
            }

            return null;
        }

        /// <summary>
        /// Deletes a TM.
        /// </summary>
        /// <param name="command">Owning command.</param>
        /// <param name="argValue">Method parameter.</param>
        /// <returns>null.</returns>
        private object DeleteTransferModuleRelation(ICommand command, object argValue)
        {
            // A null argument or one of another type is ignored. The method always returns null.
            TransferModuleRelationWrapper transferModuleRelationWrapper = argValue as TransferModuleRelationWrapper;
            if (transferModuleRelationWrapper != null)
            {
                transferModuleRelationWrapper.DeleteDataObject();
            }

            return null;
        }

        /// <summary>
        /// Removes all unwanted context menu entries VES-3.
        /// </summary>
        /// <param name="sender">Sender that fires the event</param>
        /// <param name="e">Event data.</param>
        private void EditContextMenu(object sender, ContextMenuEventArgs e)
        {
            if (e != null && e.ContextMenu != null)
            {
                // Walks the menu backwards because entries are removed during the loop. Walking
                // forwards would skip the entry that follows each removed one.
                for (int i = e.ContextMenu.Count - 1; i >= 0; i--)
                {
                    IBarItem item = e.ContextMenu[i];
                    if (item != null && item.ActionItem != null)
                    {
                        // The command id is cast straight to ContextMenuCommandId. Ids not listed
                        // in the switch are kept.
                        ContextMenuCommandId id = (ContextMenuCommandId)item.ActionItem.CommandID;
                        switch (id)
                        {
                            // Removes the edit commands from the menu, matching the cut, copy and
                            // paste switched off on the grid body. Deletion still reaches OnDelete
                            // through DeleteRequested.
                            case ContextMenuCommandId.Cut:
                            case ContextMenuCommandId.Copy:
                            case ContextMenuCommandId.Paste:
                            case ContextMenuCommandId.Delete:
                                e.ContextMenu.Remove(item);
                                break;
                            default:
                                break;

                        }

                        // Set for every entry that has an action item, whether or not it was
                        // removed.
                        e.ContextMenu.Multiline = false;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes selected transfer module.
        /// </summary>
        /// <remarks>
        /// AET-4
        /// </remarks>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void OnDelete(object sender, SelectEventArgs e)
        {
            Selection selection = e.SelectedAreas;
            if (selection == null || selection.Count == 0)
            {
                return;
            }

            //
            //  We need all selected transfer modules, that why we
            //  need selected rows of all selection areas.
            //
            object[] selectedRows = null;
            // Collects the row identifiers of every selection area, because one delete can cover
            // several separate areas.
            IList<object> selectedRowsOfAllAreas = new List<object>();
            foreach (AreaDescription selectionArea in selection.SelectionAreaList)
            {
                selectedRows = selectionArea.RowIdentifiers;
                foreach (object selectedRow in selectedRows)
                {
                    selectedRowsOfAllAreas.Add(selectedRow);
                }
            }

            // selectedRows is still null here only when there were no selection areas.
            if (selectedRows == null)
            {
                return;
            }

            //
            //  If the default input row is selected, then we could only
            //  selected this whole row.
            //
            int rowCount = selectedRowsOfAllAreas.Count;
            for (int rowIndex = 0; rowIndex < rowCount; ++ rowIndex)
            {
                TransferModuleGridItem transferModuleGridItem = selectedRowsOfAllAreas[rowIndex] as TransferModuleGridItem;

                //
                //  Something is wrong, if rows is null.
                //
                if (transferModuleGridItem == null || transferModuleGridItem.IsDummy == true)
                {
                    continue;
                }

                // The relation is flagged as dummy before its delete command runs.
                transferModuleGridItem.TransferModuleRelation.IsDummy = true;
                
                // Each selected row is deleted through its own command.
                TransferModuleHelperFunctions.ExecuteCommand(this.InterfaceSubmodule, "Hwcn.TransferModuleChangeProperty", transferModuleGridItem.TransferModuleRelation, this.DeleteTransferModuleRelation, "Undo_TransferModule_ChangeParam");

                // Unsubscribe before removal so the removed wrapper no longer triggers refreshes.
                transferModuleGridItem.TransferModuleRelation.OnTransferModuleChanged -= this.OnTransferModuleChanged;

                m_TransferModuleViewData.DataSource.Remove(transferModuleGridItem.TransferModuleRelation);
            }

            // The grid is refreshed once, after all rows are handled.
            this.RefreshViewDataOfTransferModuleGrid();
        }

       /// <summary>
        /// Called when the tool tip to a GridCell or the header is requested.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs e)
        {
            var toolTipInfo = new ToolTipInfo();
            string columnIdentifier = e.Cell.ColumnIdentifier;
            if (columnIdentifier == HeadingTransferModuleTargetOffset.ToString())
            {
                TipInfo tipInfo;
                // Help ids are formatted in decimal, so the offset id 0x182E becomes
                // "oh-hlp:CTHWC/6190". The ids run one per column, with Begin used for the source
                // offset column and End for the length column.
                m_InfoProvider.TryResolve(String.Format(CultureInfo.InvariantCulture, "oh-hlp:CTHWC/{0}", TransferModuleDetailsController.s_TransferModuleGridTooltipIdOffset), null, out tipInfo);

                toolTipInfo.ToolTipStandardText = TransferModuleDetailsController.HeadingTransferModuleTargetOffset;
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == HeadingTransferModuleRemoteModule.ToString())
            {
                TipInfo tipInfo;
                m_InfoProvider.TryResolve(String.Format(CultureInfo.InvariantCulture, "oh-hlp:CTHWC/{0}", TransferModuleDetailsController.s_TransferModuleGridTooltipIdModule), null, out tipInfo);

                toolTipInfo.ToolTipStandardText = TransferModuleDetailsController.HeadingTransferModuleRemoteModule;
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == HeadingTransferModuleIoType.ToString())
            {
                TipInfo tipInfo;
                m_InfoProvider.TryResolve(String.Format(CultureInfo.InvariantCulture, "oh-hlp:CTHWC/{0}", TransferModuleDetailsController.s_TransferModuleGridTooltipIdIoType), null, out tipInfo);

                toolTipInfo.ToolTipStandardText = TransferModuleDetailsController.HeadingTransferModuleIoType;
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == HeadingTransferModuleSourceOffset.ToString())
            {
                TipInfo tipInfo;
                m_InfoProvider.TryResolve(String.Format(CultureInfo.InvariantCulture, "oh-hlp:CTHWC/{0}", TransferModuleDetailsController.s_TransferModuleGridTooltipIdBegin), null, out tipInfo);

                toolTipInfo.ToolTipStandardText = TransferModuleDetailsController.HeadingTransferModuleSourceOffset;
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else if (columnIdentifier == HeadingTransferModuleLength.ToString())
            {
                TipInfo tipInfo;
                m_InfoProvider.TryResolve(String.Format(CultureInfo.InvariantCulture, "oh-hlp:CTHWC/{0}", TransferModuleDetailsController.s_TransferModuleGridTooltipIdEnd), null, out tipInfo);

                toolTipInfo.ToolTipStandardText = TransferModuleDetailsController.HeadingTransferModuleLength;
                toolTipInfo.CascadedTipInfo = tipInfo;
            }
            else
            {
                // For any other column the event arguments are left untouched.
                return;
            }

            e.ToolTipText = toolTipInfo.ToolTipStandardText;
            // The resolved help tip is passed on even when TryResolve did not find one.
            e.FixedFormattedTipInfo =toolTipInfo.CascadedTipInfo;

        }
        #endregion
        #region static members

        /// <summary>
        /// The caption of the default input row.
        /// </summary>
		internal static readonly MultiLanguageString DefaultInputRowText = new MultiLanguageString("Heading_TransferModule_AddNewRelation", typeof(PNFunctions));

        /// <summary>
        /// The caption of the offset column.
        /// </summary>
		internal static readonly MultiLanguageString HeadingTransferModuleTargetOffset = new MultiLanguageString("Heading_TransferModule_TargetOffset", typeof(PNFunctions));

        /// <summary>
        /// The caption of the related module column.
        /// </summary>
		internal static readonly MultiLanguageString HeadingTransferModuleRemoteModule = new MultiLanguageString("Heading_TransferModule_RemoteModule", typeof(PNFunctions));

        /// <summary>
        /// The caption of the iotype column.
        /// </summary>
		internal static readonly MultiLanguageString HeadingTransferModuleIoType = new MultiLanguageString("Heading_TransferModule_IOType", typeof(PNFunctions));

        /// <summary>
        /// The caption of the source offset column.
        /// </summary>
		internal static readonly MultiLanguageString HeadingTransferModuleSourceOffset = new MultiLanguageString("Heading_TransferModule_SourceOffset", typeof(PNFunctions));

        /// <summary>
        /// The caption of the length column.
        /// </summary>
		internal static readonly MultiLanguageString HeadingTransferModuleLength = new MultiLanguageString("Heading_TransferModule_SourceEnd", typeof(PNFunctions));

        #endregion
    }
}
