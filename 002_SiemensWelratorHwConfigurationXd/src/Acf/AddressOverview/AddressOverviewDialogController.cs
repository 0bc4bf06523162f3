using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.FrameApplication.ViewManager.SubView;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// AddressOverviewDialogController is responsible for the Address overview in 
    /// Slave subnet tree and Address area overview.
    /// </summary>
    internal class AddressOverviewDialogController : PropertyViewControllerBase, IServiceProvider, IDisposable
    {
        #region Constants

        // Section name (section in property view).
        private const string m_PvcSectionName = "sec_Addresses";

        /// <summary>
        /// Bit mask of the grid filters, kept by adding and subtracting: Inputs is 1, Outputs 2,
        /// AddressGaps 4. With inputs and outputs shown and gaps hidden it is 1 + 2 = 3. Every add
        /// must be paired with exactly one subtract for the same flag, since the value is never
        /// rebuilt from the three booleans. The rack/slot choice is not part of it and travels
        /// separately as m_Slot.
        /// </summary>
        Selection m_SelectionStatus;

        private string m_ControllerNamePrefix = string.Empty;      // to make page description unique
        private string m_IOSysNumber = string.Empty;               // to make pvc node description unique

        // Section name in property view.
        private string PvcSectionName
        {
            get { return m_PvcSectionName; }
        }

        // Node text in tree view.
        private MultiLanguageString PvcNodeText
        {
            get { return new MultiLanguageString(Resources.Text_IO_Addresses_Overview); }
        }
        private const string m_AddressOverviewMenuName = "AddressesOverviewMenu";
        // Configuration object
        private IConfigBase m_ConfigObject;

        //View Context
        private IServiceProvider m_ViewContext;

        // Section selection
        private bool m_Inputs = false;
        private bool m_Outputs = false;
        private bool m_AddressGaps = false;
        bool m_Slot;

        private bool m_subnetIsThePvcHost = false; 

        //upstream FW passes a clientCallback list with 2 elements if adding two views. Store target views.
        private List<string> m_clientCallbacks = null;

        // Address Manager
        AddressOverviewManager m_AddressManager;

        // AnchorId
        private const string c_AnchorId = "AddressesOverviewMenu";

        private string AnchorId
        {
            get { return c_AnchorId; }
        }
        #endregion

        // AddressOverviewSubview
        private AddressOverviewSubView m_AddressOverviewSubView = null;

        #region Controls

        private const string m_FilterLabel = "FilterLabel";
        private const string m_InputsCheckbox = "InputsCheckbox";
        private const string m_OutputsCheckbox = "OutputsCheckbox";
        private const string m_AddressGapsCheckbox = "AddressGapsCheckbox";
        private const string m_RackSlotNoCheckbox = "RackSlotNoCheckbox";

        private const string m_AddressPEGridView = "AddressPEGridView";

        private string ControllerNamePrefix
        {
            get
            {
                // Built lazily and cached once non-empty. If no controller is found, the lookup is
                // retried on the next read.
                if (m_subnetIsThePvcHost && string.IsNullOrEmpty(m_ControllerNamePrefix) && null != ConfigObject)
                {
                    IConfigBase controller
                        = NavigationUtilities.GetControllerOfIOSystem(ConfigObject);

                    if (null != controller)
                    {
                        // Controller name with characters illegal in XML removed, followed by the
                        // hash of its core object id. For example, "PLC_1" and hash 4711 give
                        // "PLC_14711".
                        m_ControllerNamePrefix = GeneralUtilities.RemoveInvalidXmlChars(AttributeUtilities.GetName(controller))
                                               + controller.CoreObject.Id.GetHashCode().ToString();
                    }
                }
                return m_ControllerNamePrefix;
            }
        }
        private string IoSystemNrSuffix
        {
            get
            {
                if (m_subnetIsThePvcHost && string.IsNullOrEmpty(m_IOSysNumber) && null != ConfigObject)
                {
                    // A missing PositionNumber reads as 0, giving "0". Since the result is never
                    // empty, it is computed only once.
                    m_IOSysNumber = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0).ToString();
                }
                return m_IOSysNumber;
            }
        }


        /// <summary>
        /// These ids must match what PrepareXmlTemplate writes into the XML, since both add the
        /// same prefix and suffix. For example "PLC_14711" + "InputsCheckbox" + "100" gives
        /// "PLC_14711InputsCheckbox100". When the subnet is not the host, both parts are empty and
        /// the plain names are used.
        /// </summary>
        private string FilterLabel { get { return ControllerNamePrefix + m_FilterLabel + IoSystemNrSuffix; } }
        private string InputsCheckbox { get { return ControllerNamePrefix + m_InputsCheckbox + IoSystemNrSuffix; } }
        private string OutputsCheckbox { get { return ControllerNamePrefix + m_OutputsCheckbox + IoSystemNrSuffix; } }
        private string AddressGapsCheckbox { get { return ControllerNamePrefix + m_AddressGapsCheckbox + IoSystemNrSuffix; } }
        private string RackSlotNoCheckbox { get { return ControllerNamePrefix + m_RackSlotNoCheckbox + IoSystemNrSuffix; } }
        private string AddressPEGridView { get { return ControllerNamePrefix + m_AddressPEGridView + IoSystemNrSuffix; } }


        private bool StartEnabled
        {
            get
            {
                // An absent Laddr reads as 666, so only an explicit -1 disables the page. A null
                // config object also disables it.
                return (null != m_ConfigObject
                    && -1 != m_ConfigObject.AttributeAccess.GetAnyAttribute<int>("Laddr",
                                                                                 new AttributeAccessCode(),
                                                                                 666));
            }
        }

        bool IsWebUI
        {
            get
            {
                EngineeringSystemStates engineeringSystemState = m_ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
                return engineeringSystemState.HasFlag(EngineeringSystemStates.Web);
            }
        }


        #region Property Adapters

        ThinPropertyAdapter m_PropertyAdapterFilterLabel;
        ThinPropertyAdapter m_PropertyAdapterInputsCheckbox;
        ThinPropertyAdapter m_PropertyAdapterOutputsCheckbox;
        ThinPropertyAdapter m_PropertyAdapterAddressGapsCheckbox;
        ThinPropertyAdapter m_PropertyAdapterRackSlotNoCheckbox;

        INotificationService m_NotificationService;
        NotificationId m_ModuleDeleteNotificationId;
        #endregion


        #endregion
        #region Construction, Reading and Writing

        /// <summary>
        ///   New instance.
        /// </summary>
        /// <param name="acfAddressOverview">AcfAddressOverview instance</param>
        /// <param name="dialogId">Id for identifying the dialog box on which the controller is executed.</param>
        /// <param name="treeAnchors">List of anchor identifiers.</param>
        /// <param name="subnetIsThePvcHost">if true the subnet is responsible for handling the
        /// respective Pvc page.</param>
        public AddressOverviewDialogController(AcfAddressOverview acfAddressOverview, string dialogId, IList<string> treeAnchors,
                                               bool subnetIsThePvcHost = false)
            : base(acfAddressOverview.ConfigObject, dialogId, treeAnchors)
        {
            // The field starts as the passed object but InitializeControls replaces it with the
            // initializer. The base class was given the passed object, and ConfigObject is what
            // ControllerNamePrefix, IoSystemNrSuffix and RegisterObjectChanged read.
            m_ConfigObject = acfAddressOverview.ConfigObject;

            m_ViewContext = acfAddressOverview.WorkingContextProvider;

            // Assure that initial values that are used in other methods are set (e.g. PropertyAdapterActive)
            InitializeControls();
            // Checked after InitializeControls because that call may set the field to null. With
            // no object, no undo handler, client callback list or notification is set up.
            if (null == m_ConfigObject)
            {
                return;
            }

            m_ConfigObject.AcfManager.Events.UndoEnd += new ConfigObjectEventHandler(Events_UndoEnd);

            m_subnetIsThePvcHost = subnetIsThePvcHost;

            m_clientCallbacks = new List<string>();
            RegisterObjectChanged();
        }

        /// <summary>
        /// Refreshes the adapter.
        /// </summary>
        /// <param name="propAdapter">The adapter.</param>
        private void RefreshAdapter(ThinPropertyAdapter propAdapter)
        {
            // Called with both flag values so neither kind of refresh is left out.
            propAdapter?.Refresh(PropertyChangedReason.Any, true);
            propAdapter?.Refresh(PropertyChangedReason.Any, false);
        }

        /// <summary>
        /// After undo the model may hold restored filter values, so the check boxes are re-read
        /// through their get handlers.
        /// </summary>
        private void Events_UndoEnd(object sender, ConfigObjectEventArgs e)
        {
            // refresh check boxes
            RefreshAdapter(m_PropertyAdapterInputsCheckbox);
            RefreshAdapter(m_PropertyAdapterOutputsCheckbox);
            RefreshAdapter(m_PropertyAdapterAddressGapsCheckbox);
            RefreshAdapter(m_PropertyAdapterRackSlotNoCheckbox);
        }

        /// <summary>
        ///   Respond to object changed event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        /// <remarks>
        ///   Redisplays the property view only when something changed that's relevant for this dialog.
        /// </remarks>
        protected override void OnObjectChanged(ObjectChangedEventArgs args)
        {
            if (null == args)
            {
                return;
            }

            base.OnObjectChanged(args);
            
            // A rename outside undo only needs the grid redrawn; the filters are unchanged.
            if (args.Attribute.Equals("Name") 
                && !args.CreatedDuringUndo)
            {
                // refresh grid 
                RefreshGrid();
                return;
            }

            // On undo the selection bit follows the check box's current value instead of a set
            // handler. m_Inputs, m_Outputs and m_AddressGaps are not updated on this path.
            if (args.CreatedDuringUndo)
            {
                if (args.Attribute.Equals("Inputs"))
                {
                    if ((bool)m_PropertyAdapterInputsCheckbox.PropertyValue)
                        m_SelectionStatus += 1;
                    else
                        m_SelectionStatus -= 1;
                    RefreshGrid();
                }
                else if (args.Attribute.Equals("Outputs"))
                {
                    if ((bool)m_PropertyAdapterOutputsCheckbox.PropertyValue)
                        m_SelectionStatus += 2;
                    else
                        m_SelectionStatus -= 2;
                    RefreshGrid();
                }
                else if (args.Attribute.Equals("AddressGaps"))
                {
                    if ((bool)m_PropertyAdapterAddressGapsCheckbox.PropertyValue)
                        m_SelectionStatus += 4;
                    else
                        m_SelectionStatus -= 4;
                    RefreshGrid();
                }
                else if (args.Attribute.Equals("SlotStatus"))
                {
                    // Rack/slot is a plain flag, so it is copied rather than added to the mask.
                    m_Slot = (bool)m_PropertyAdapterRackSlotNoCheckbox.PropertyValue;
                    RefreshGrid();
                }
            }
        }

        /// <summary>
        /// Handles the dialog destroy event for the command.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            // Dispose does not touch the notification subscription, so it is removed separately
            // afterwards.
            base.OnDialogDestroy();
            Dispose();
            UnRegisterForObjectChange();
        }

        /// <summary>
        /// Called by base class when currently displayed property view section is changed
        /// </summary>
        /// <param name="oldSection">Section name of section whose display has been finished</param>
        /// <param name="newSection">Section name of section whose display has begun</param>
        protected override void OnSectionChanged(string oldSection, string newSection)
        {
            base.OnSectionChanged(oldSection, newSection);
            // Leaving the address section stops the manager's HWCN notifications. The section name
            // is compared unprefixed.
            if (!newSection.Equals(m_AddressOverviewMenuName))
            {
                if (null != m_AddressManager)
                {
                    m_AddressManager.UnSubscribeHwcnNotification();
                }
            }
        }

        /// <summary>
        /// Returns the localized resource string identified by the Id.
        /// </summary>
        /// <param name="id">Id of the resource string</param>
        /// <returns>the string identified by the Id localized to the current culture</returns>
        public static string GetResourceString(string id)
        {
            return new MultiLanguageString(id, typeof(Resources)).ToString();
        }

        #region IDisposable Members
        /// <summary>
        /// Releases all the resources used by the instance
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because all cleanup has already run.
            Dispose(  /*disposing*/ true);
            GC.SuppressFinalize( /*obj*/ this);
        }
        #endregion

        #region methods to prepare controller for multiple tabs in property view
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // Every collected target id maps to this controller. Dictionary.Add throws on a
            // duplicate key, so the collected ids must be distinct. With no collected ids, only
            // the grid control's id is registered.
            IDictionary<string, object> clientCallbacks = new Dictionary<string, object>();
            // pass an arbitrary number of callback ids
            if (null != m_clientCallbacks && m_clientCallbacks.Count > 0)
            {
                foreach (string callback in m_clientCallbacks)
                {
                    clientCallbacks.Add(callback, this);
                }
            }
            else
            {
                clientCallbacks.Add(AddressPEGridView, this);
            }
            return clientCallbacks;
        }

        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (null != requestingTreeEntry)
            {
                base.OnRequestPropertyPageContentViaAbstraction(requestingTreeEntry, propertyContainer);
                // Adapters are created only for this page's own anchor; other entries get the base
                // content only.
                if (requestingTreeEntry.Id == AnchorId)
                {
                    CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
                }
            }
        }

        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            IRequestedNodeInfo nodeInfo = null;

            if (anchorId == AnchorId)
            {
                nodeInfo = new RequestedNodeInfo(PvcNodeText,
                                                 "AddressOverview",
                                                 PvcSectionName);
            }
            return nodeInfo;
        }

        protected override void PrepareXmlTemplate(System.Xml.XmlNode targetNode)
        {
            base.PrepareXmlTemplate(targetNode);
            // Only the host rewrites the template. Node ids, link pages, page names, control ids
            // and tags get the controller prefix and IO system suffix, so the page descriptions
            // and nodes stay unique. The template must contain a TreeHierarchy node, since its
            // child list is read without a null check.
            if (m_subnetIsThePvcHost)
            {
                foreach (System.Xml.XmlNode node in targetNode.SelectSingleNode("TreeHierarchy").ChildNodes)
                {
                    AddPrefixAndSuffixToXmlAttribute(node, ControllerNamePrefix, "nodeID", IoSystemNrSuffix);
                    AddPrefixAndSuffixToXmlAttribute(node, ControllerNamePrefix, "linkPage", IoSystemNrSuffix);
                }

                MakePropertyPageDescUnique(targetNode.SelectNodes("Page"));
            }
        }

        public void CustomLayoutUserControlCallBack(IControl control)
        {
            if (null != control 
                && control.Name.Equals(AddressPEGridView))
            {
                // A direct cast, so a service of another type throws InvalidCastException.
                IWorkingContext workContext = (IWorkingContext)m_ViewContext.GetService(typeof(IWorkingContext));
                // A new sub view is made each time the grid control is laid out. StartEnabled is
                // read at this point.
                m_AddressOverviewSubView?.Dispose();
                m_AddressOverviewSubView = new AddressOverviewSubView(m_ConfigObject, workContext, StartEnabled);
                (control as ICustomControl)?.Add(control.Name, controlId => { return m_AddressOverviewSubView.Control; });

                // Enable controls corresponding to current station state
                if (m_PropertyAdapterInputsCheckbox != null)
                {
                    // The check boxes get the same enable state as the grid. Adapters not yet
                    // created are skipped.
                    m_PropertyAdapterInputsCheckbox.Enable = StartEnabled;
                }
                if (m_PropertyAdapterOutputsCheckbox != null)
                {
                    m_PropertyAdapterOutputsCheckbox.Enable = StartEnabled;
                }
                if (m_PropertyAdapterAddressGapsCheckbox != null)
                {
                    m_PropertyAdapterAddressGapsCheckbox.Enable = StartEnabled;
                }
                if (m_PropertyAdapterRackSlotNoCheckbox != null)
                {
                    m_PropertyAdapterRackSlotNoCheckbox.Enable = StartEnabled;
                }

                // Draws the grid with the filters loaded from the model.
                RefreshGrid();
            }
        }

        #endregion

        #region Property Adapters

        /// <summary>
        /// Creates property adapters based on the arguments specified.
        /// </summary>
        /// <param name="propertyContainer">The property container used by address overview view.</param>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            // Without a config object, no adapter is created or registered.
            if (null == m_ConfigObject)
            {
                return;
            }
         
            // Each adapter is created once and reused; only registration with the container
            // repeats on later requests. The filter label has no handlers and only carries a
            // label.
            if (null == m_PropertyAdapterFilterLabel && null != m_ConfigObject)
            {
                m_PropertyAdapterFilterLabel = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = FilterLabel,
                    PropertyType = typeof(bool)
                };
            }
            IPropertyAdapter propertyAdapter = m_PropertyAdapterFilterLabel;
            if (null != m_PropertyAdapterFilterLabel && null != propertyContainer)
            {
                propertyContainer.TryAddPropertyAdapter(FilterLabel, propertyAdapter);
            }

            // The out value is not used after these calls.
            AddInputCheckBoxPropertyAdapter(propertyContainer, out propertyAdapter);

            AddOutputCheckBoxPropertyAdapter(propertyContainer, out propertyAdapter);

            AddAddressGapsCheckboxPropertyAdapter(propertyContainer, out propertyAdapter);

            if (null == m_PropertyAdapterRackSlotNoCheckbox && null != m_ConfigObject)
            {
                m_PropertyAdapterRackSlotNoCheckbox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = RackSlotNoCheckbox,
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderRackSlotNoCheckbox,
                    GetHandler = GetHandlerSlotStatus,
                    SetHandler = SetHandlerSlotStatus
                };
            }
            propertyAdapter = m_PropertyAdapterRackSlotNoCheckbox;
            if (null != m_PropertyAdapterRackSlotNoCheckbox && null != propertyContainer)
            {
                propertyContainer.TryAddPropertyAdapter(RackSlotNoCheckbox, propertyAdapter);
            }
        }

        void AddAddressGapsCheckboxPropertyAdapter(ConfigPropertyContainer propertyContainer, out IPropertyAdapter propertyAdapter)
        {
            if (null == m_PropertyAdapterAddressGapsCheckbox)
            {
                m_PropertyAdapterAddressGapsCheckbox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = AddressGapsCheckbox,
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderAddressGapsCheckbox,
                    GetHandler = GetHandlerAddressGaps,
                    SetHandler = SetHandlerAddressGaps
                };
            }
            propertyAdapter = m_PropertyAdapterAddressGapsCheckbox;
            if (null != m_PropertyAdapterAddressGapsCheckbox && null != propertyContainer)
            {
                propertyContainer.TryAddPropertyAdapter(AddressGapsCheckbox, propertyAdapter);
            }
        }

        void AddOutputCheckBoxPropertyAdapter(ConfigPropertyContainer propertyContainer, out IPropertyAdapter propertyAdapter)
        {
            if (null == m_PropertyAdapterOutputsCheckbox)
            {
                m_PropertyAdapterOutputsCheckbox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = OutputsCheckbox,
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderOutputCheckboxCallback,
                    GetHandler = GetHandlerOutputs,
                    SetHandler = SetHandlerOutputs
                };
            }
            propertyAdapter = m_PropertyAdapterOutputsCheckbox;
            if (null != m_PropertyAdapterOutputsCheckbox && null != propertyContainer)
            {
                propertyContainer.TryAddPropertyAdapter(OutputsCheckbox, propertyAdapter);
            }
        }

        void AddInputCheckBoxPropertyAdapter(ConfigPropertyContainer propertyContainer, out IPropertyAdapter propertyAdapter)
        {
            if (null == m_PropertyAdapterInputsCheckbox)
            {
                m_PropertyAdapterInputsCheckbox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = InputsCheckbox,
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderInputCheckboxCallback,
                    GetHandler = GetHandlerInputs,
                    SetHandler = SetHandlerInputs
                };
            }
            propertyAdapter = m_PropertyAdapterInputsCheckbox;
            if (null != m_PropertyAdapterInputsCheckbox && null != propertyContainer)
            {
                propertyContainer.TryAddPropertyAdapter(InputsCheckbox, propertyAdapter);
            }
        }
        private void DescriptionProviderInputCheckboxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("Text_Inputs", typeof(Resources));
            detailedDescription = null;
            tooltipText = null;
        }

        private void DescriptionProviderOutputCheckboxCallback(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("Text_Outputs", typeof(Resources));
            detailedDescription = null;
            tooltipText = null;
        }

        private void DescriptionProviderAddressGapsCheckbox(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("Text_AddressGaps", typeof(Resources));
            detailedDescription = null;
            tooltipText = null;
        }

        private void DescriptionProviderRackSlotNoCheckbox(IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString("Text_SlotNo", typeof(Resources));
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Initializes the address overview controls.
        /// </summary>
        private void InitializeControls()
        {
            IConfigBase configObject = m_ConfigObject;

            // Get Selected part in configobject.
            m_ConfigObject = AddressOverViewHelper.GetInitializer(m_ConfigObject);
            if (null == m_ConfigObject)
            {
                return;
            }

            // Defaults when an attribute is absent: inputs and outputs shown, gaps hidden,
            // rack/slot shown. A fresh page therefore starts with selection 1 + 2 = 3.
            m_Inputs = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("Inputs", new AttributeAccessCode(), true);
            m_Outputs = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("Outputs", new AttributeAccessCode(), true);
            m_AddressGaps = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("AddressGaps", new AttributeAccessCode(), false);
            m_Slot = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("SlotStatus", new AttributeAccessCode(), true);

            // The mask is built from zero; this runs only once, from the constructor.
            if (m_Inputs)
            {
                m_SelectionStatus += 1;
            }
            if (m_Outputs)
            {
                m_SelectionStatus += 2;
            }
            if (m_AddressGaps)
            {
                m_SelectionStatus += 4;
            }

            m_AddressManager = new AddressOverviewManager(m_ConfigObject, m_ConfigObject.HwcnBasicsFacade.WorkingContext, configObject);
            // Module renames reported by the manager redraw the grid.
            m_AddressManager.OnModuleNameChanged += new System.EventHandler(RefreshGridOnModuleNameChanged);
        }

        private void RefreshGridOnModuleNameChanged(object sender, EventArgs e)
        {
            RefreshGrid();
        }
        #region Input Property Adapter

        /// <summary>
        /// Gets the initial value for the Inputs check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is asking for the value.</param>
        /// <returns>The initial value for the Inputs check box.</returns>
        object GetHandlerInputs(PropertyAdapterBase adapter)
        {
            // An absent attribute reads as checked.
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("Inputs", new AttributeAccessCode(), true);
        }

        /// <summary>
        /// Sets the value of the Inputs check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is setting the value.</param>
        /// <param name="value">Value to be stored in the Model during XCopy Operation.</param>
        void SetHandlerInputs(PropertyAdapterBase adapter, object value)
        {
            // Read with a default of false, so the attribute is added whenever it is absent or
            // currently false, before it is written.
            if (!m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("Inputs", new AttributeAccessCode(), false))
            {
                m_ConfigObject.AttributeAccess.AddAnyAttribute("Inputs", null, true, false, true);
            }
            m_Inputs = (bool)value;
            m_ConfigObject.AttributeAccess.SetAnyAttribute("Inputs", m_Inputs);
            // The bit follows the new value: checking adds 1, unchecking removes 1.
            RefreshAdapter(m_PropertyAdapterInputsCheckbox);
            if (m_Inputs)
            {
                m_SelectionStatus += 1;
            }
            else
            {
                m_SelectionStatus -= 1;
            }

            // For WebUI we are using ISubView instead of CnsAddressGridWrapper. 
            // By calling RefreshGrid method we update ISubView.
            if (!IsWebUI)
            {
                UpdateGrid();
            }
        }
        #endregion

        #region Output Property Adapter Property Adapter

        /// <summary>
        /// Gets the initial value for the Outputs check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is asking for the value.</param>
        /// <returns>The initial value for the Outputs check box.</returns>
        object GetHandlerOutputs(PropertyAdapterBase adapter)
        {
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("Outputs", new AttributeAccessCode(), true);
        }

        /// <summary>
        /// Sets the value of the Outputs check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is setting the value.</param>
        /// <param name="value">Value to be stored in the Model during XCopy Operation.</param>
        void SetHandlerOutputs(PropertyAdapterBase adapter, object value)
        {
            if (!m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("Outputs", new AttributeAccessCode(), false))
            {
                m_ConfigObject.AttributeAccess.AddAnyAttribute("Outputs", null, true, false, true);
            }
            m_Outputs = (bool)value;
            m_ConfigObject.AttributeAccess.SetAnyAttribute("Outputs", m_Outputs);
            RefreshAdapter(m_PropertyAdapterOutputsCheckbox);
            if (m_Outputs)
            {
                m_SelectionStatus += 2;
            }
            else
            {
                m_SelectionStatus -= 2;
            }
            
            // For WebUI we are using ISubView instead of CnsAddressGridWrapper. 
            // By calling RefreshGrid method we update ISubView.
            if (!IsWebUI)
            {
                UpdateGrid();
            }
        }
        #endregion

        #region AddressGaps Property Adapter

        /// <summary>
        /// Gets the initial value for the AddressGaps check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is asking for the value.</param>
        /// <returns>The initial value for the AddressGaps check box.</returns>
        object GetHandlerAddressGaps(PropertyAdapterBase adapter)
        {
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("AddressGaps", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Sets the value of the AddressGaps check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is setting the value.</param>
        /// <param name="value">Value to be stored in the Model during XCopy Operation.</param>
        void SetHandlerAddressGaps(PropertyAdapterBase adapter, object value)
        {
            if (!m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("AddressGaps", new AttributeAccessCode(), false))
            {
                // Unlike the other three attributes, this one is added with false as its third
                // argument; it also reads false by default.
                m_ConfigObject.AttributeAccess.AddAnyAttribute("AddressGaps", null, false, false, true);
            }
            m_AddressGaps = (bool)value;
            m_ConfigObject.AttributeAccess.SetAnyAttribute("AddressGaps", m_AddressGaps);
            RefreshAdapter(m_PropertyAdapterAddressGapsCheckbox);

            if (m_AddressGaps)
            {
                m_SelectionStatus += 4;
            }
            else
            {
                m_SelectionStatus -= 4;
            }
            
            // For WebUI we are using ISubView instead of CnsAddressGridWrapper. 
            // By calling RefreshGrid method we update ISubView.
            if (!IsWebUI)
            {
                UpdateGrid();
            }
        }
        #endregion

        #region SlotStatus Property Adapter
        /// <summary>
        /// Gets the initial value for the Slot check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is asking for the value.</param>
        /// <returns>The initial value for the Slot check box.</returns>
        object GetHandlerSlotStatus(PropertyAdapterBase adapter)
        {
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("SlotStatus", new AttributeAccessCode(), true);
        }

        /// <summary>
        /// Sets the value of the Slot check box.
        /// </summary>
        /// <param name="adapter">The property adapter instance that is setting the value.</param>
        /// <param name="value">Value to be stored in the Model during XCopy Operation.</param>
        void SetHandlerSlotStatus(PropertyAdapterBase adapter, object value)
        {
            if (!m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("SlotStatus", new AttributeAccessCode(), false))
            {
                m_ConfigObject.AttributeAccess.AddAnyAttribute("SlotStatus", null, true, false, true);
            }
            // Rack/slot changes no mask bit and does not refresh its adapter.
            m_Slot = (bool)value;
            m_ConfigObject.AttributeAccess.SetAnyAttribute("SlotStatus", m_Slot);

            // For WebUI we are using ISubView instead of CnsAddressGridWrapper. 
            // By calling RefreshGrid method we update ISubView.
            if (!IsWebUI)
            {
                UpdateGrid();
            }
        }
#endregion

        /// <summary>
        /// Refreshes grid.
        /// </summary>
        private void RefreshGrid()
        {
            // Does nothing until the grid control has been laid out and the manager exists. After
            // Dispose both are null.
            if (null != m_AddressOverviewSubView && null != m_AddressManager)
            {
                m_AddressOverviewSubView.RefreshGrid(m_AddressManager,
                                m_SelectionStatus,
                                m_Slot);
            }
        }

        /// <summary>
        /// Updates grid.
        /// </summary>
        private void UpdateGrid()
        {
            RefreshGrid();
            // Sorting follows the refresh so the new rows are ordered. It is skipped until the sub
            // view exists.
            m_AddressOverviewSubView?.SortGrid();
        }

        /// <summary>
        /// Registers for object change.
        /// </summary>
        void RegisterObjectChanged()
        {
            // Uses the base ConfigObject, not the replaced field. If any service is missing, no
            // subscription is made.
            IServiceProvider persistence = ConfigObject.CoreObject?.Context?.Persistence as IServiceProvider;
            if (null == persistence)
            {
                return;
            }

            m_NotificationService = persistence.GetService(typeof(INotificationService)) as INotificationService;
            if (null == m_NotificationService)
            {
                return;
            }

            // A PC subscribes on itself, anything else on its CPU. If neither is found, there is
            // no subscription.
            IConfigObject config = (Subtype.Get(ConfigObject).PC) ? (IConfigObject)ConfigObject : NavigationUtilities.GetCpu(m_ConfigObject);
            if (null == config)
                return;

            // Module and property changes under that object redraw the grid.
            m_ModuleDeleteNotificationId = m_NotificationService.SubscribeNotification(NotificationType.ModelChanged,
                                                                                      ModelChangeTypes.ModuleChanged | ModelChangeTypes.PropertyChanged,
                                                                                      config.ConfigObject.CoreObject,
                                                                                      DeviceNameChangeNotificationHandler);
        }

        /// <summary>
        /// We just Register ChangeModel notification for module name change
        /// </summary>
        void DeviceNameChangeNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            RefreshGrid();
        }


        /// <summary>
        /// Unregisters the change notification associated with the dialog.
        /// </summary>
        void UnRegisterForObjectChange()
        {
            // Only a valid id is unsubscribed. The service is dropped either way, so a later call
            // does nothing.
            if (NotificationId.InvalidId != m_ModuleDeleteNotificationId)
            {
                m_NotificationService?.UnsubscribeNotification(m_ModuleDeleteNotificationId);
            }
            m_NotificationService = null;
        }
        #endregion
        #endregion

        /// <summary>
        /// Performs all user defined tasks associated with freeing and resetting objects and fields of C# implementation.
        /// </summary>
        /// <param name="disposing">Pass true to release both, managed and unmanaged resources; false to release only
        /// unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != m_ConfigObject)
                {
                    // Handlers are detached before the references are cleared. Removing a new
                    // delegate instance works because delegates compare by target and method.
                    m_ConfigObject.AcfManager.Events.UndoEnd -= new ConfigObjectEventHandler(Events_UndoEnd);
                }
                m_ConfigObject = null;
                m_ViewContext = null;
                if (null != m_AddressManager)
                {
                    // Unhooked so the manager no longer calls into a disposed controller.
                    m_AddressManager.OnModuleNameChanged -= new System.EventHandler(RefreshGridOnModuleNameChanged);
                    m_AddressManager.UnSubscribeHwcnNotification();
                    m_AddressManager = null;
                }

                #region Release Property adapters
                m_PropertyAdapterFilterLabel = null;
                m_PropertyAdapterInputsCheckbox = null;
                m_PropertyAdapterOutputsCheckbox = null;
                m_PropertyAdapterAddressGapsCheckbox = null;
                m_PropertyAdapterRackSlotNoCheckbox = null;
                #endregion
                if (null != m_AddressOverviewSubView)
                {
                    // The sub view is the only member disposed here; the adapters are just
                    // released.
                    m_AddressOverviewSubView.Dispose();
                    m_AddressOverviewSubView = null;
                }
            }
        }

        #region helpers to prepare controller for multiple tabs in property view

        /// <summary>
        /// add/prepend  a prefix and/or suffix to the xml attribute specified by the attributeName parameter
        /// </summary>
        /// <param name="node">The node whose attribute value shall be changed.</param>
        /// <param name="prefix">The prefix to be prepended to the attribute value.</param>
        /// <param name="attributeName">The attribute to be changed.</param>
        /// <param name="suffix">The suffix to be appended to the attribute value.</param>
        private void AddPrefixAndSuffixToXmlAttribute(System.Xml.XmlNode node, string prefix, string attributeName, string suffix)
        {
            System.Xml.XmlAttribute attr = node.Attributes[attributeName];
            if (null != attr)
            {
                // A missing attribute is left as is. For example "nodeA" with prefix "PLC_14711"
                // and suffix "100" becomes "PLC_14711nodeA100".
                attr.InnerText = prefix + attr.InnerText + suffix.ToString();
            }
        }

        private void MakePropertyPageDescUnique(System.Xml.XmlNodeList pageNodes)
        {
            foreach (System.Xml.XmlNode page in pageNodes)
            {
                // Walks Page, then Section, ControlUnit and Control, rewriting names, ids, target
                // ids and tags.
                AddPrefixAndSuffixToXmlAttribute(page, ControllerNamePrefix, "name", IoSystemNrSuffix);

                foreach (System.Xml.XmlNode section in page.SelectNodes("Section"))
                {
                    foreach (System.Xml.XmlNode controlUnit in section.SelectNodes("ControlUnit"))
                    {
                        foreach (System.Xml.XmlNode controlNode in controlUnit.SelectNodes("Control"))
                        {
                            // controlId is rewritten first, so the comparison with
                            // AddressPEGridView below sees the prefixed form on both sides. Every
                            // Control node must carry a controlId, since it is read without a null
                            // check.
                            AddPrefixAndSuffixToXmlAttribute(controlNode, ControllerNamePrefix, "controlId", IoSystemNrSuffix);

                            if (controlNode.Attributes["targetID"] != null)
                            {
                                // Rewritten before it is collected, so GetClientCallbacks
                                // registers the prefixed id. The list is created in the
                                // constructor only when a config object exists.
                                AddPrefixAndSuffixToXmlAttribute(controlNode, ControllerNamePrefix, "targetID", IoSystemNrSuffix);
                                m_clientCallbacks.Add(controlNode.Attributes["targetID"].InnerText);
                            }

                            // Tag for the address grid control is not changed here
                            if (controlNode.Attributes["controlId"].Value != AddressPEGridView)
                            {

                                // Only properties named "Tag" get the prefix and suffix.
                                foreach (System.Xml.XmlNode propertiesNode in controlNode.SelectNodes("Properties"))
                                {
                                    System.Xml.XmlAttribute propNameAttriubute = propertiesNode.Attributes["name"];
                                    if (propNameAttriubute != null && propNameAttriubute.Value == "Tag")
                                    {
                                        AddPrefixAndSuffixToXmlAttribute(propertiesNode, ControllerNamePrefix, "value", IoSystemNrSuffix);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type serviceType.-or- null if there is no service object of type serviceType.</returns>
        public object GetService(Type serviceType)
        {
            
            // Return ISubView (If this is address overview Tab) to support WebUI.
            if (serviceType == typeof(ISubView))
            {
                // Null until the grid control has been laid out, and again after Dispose.
                return m_AddressOverviewSubView;
            }
            return null;
        }
    }
}
