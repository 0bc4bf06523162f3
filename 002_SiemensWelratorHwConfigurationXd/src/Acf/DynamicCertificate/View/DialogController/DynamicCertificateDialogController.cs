/*
 * Builds and runs the certificate management page of a property view: it registers property
 * adapters from a view model, creates a browsable tree grid, and wires that grid into the host as
 * a sub view with commands, selection and session state. The framework calls
 * CreatePropertyAdapters before GetGrid, because the grid content, its enabled state and the
 * runtime checks all read m_ViewModel. When the dynamic certificate feature is on and the CPU
 * exposes the runtime attribute, the grid shows an OPC UA client node and server rows. Otherwise
 * it shows the group configuration collection. Attribute change notifications and the runtime
 * enable button trigger an in-place grid rebuild or a property view refresh. OnDialogDestroy
 * routes into Dispose, which unregisters and detaches everything that GetGrid and
 * CreatePropertyAdapters attached.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.ViewManager.SubView;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.Utilities;
using Siemens.Automation.UI;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Button = Siemens.Automation.UI.Controls.Button;
using Form = System.Windows.Forms.Form;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController
{
    /// <summary>
    /// This class is responsible for Certificate usage dynamic certificate grid manipulation.
    /// </summary>
    internal class DynamicCertificateDialogController : PropertyViewControllerBase, ISubView, IServiceProvider, IDisposable
    {
        /// <summary>
        /// Identify property view.
        /// </summary>
        private const string c_DialogId = "CertificateManagement";

        /// <summary>
        /// Page name associated with the "Certificate management".
        /// </summary>
        private const string c_PageName = "CertificateConfigurationPage";

        /// <summary>
        /// AnchorId associated with the "Certificate management".
        /// </summary>
        private const string c_AnchorId = "CertificateManagement";

        /// <summary>
        /// The wrapping config object; the base class receives only its inner ConfigObject, while
        /// this field keeps access to LinkAccess and the core object.
        /// </summary>
        private readonly IConfigObject m_ConfigObject;

        private readonly ICertificateUsageViewModelFactory m_CertificateUsageViewModelFactory;

        /// <summary>
        /// The grid created in GetGrid. It stays null until the host asks for the grid, so event
        /// handlers check it before use.
        /// </summary>
        private Grid m_Grid;

        /// <summary>
        /// Command target handed to the command router and the mediator. GetGrid replaces it, so
        /// the old one is unregistered first.
        /// </summary>
        private ICommandTarget m_CommandTarget;

        /// <summary>
        /// InstanceName associated with the "Dynamic Certificate" grid.
        /// </summary>
        private const string m_InstanceName = "CertificateManagementGrid";

        // support objects we need to pass to client
        private ILocalSelectionProvider m_SelectionProvider;

        /// <summary>
        /// Built from the grid in GetGrid and returned through GetService for IViewSessionState; it
        /// stays null before the grid exists.
        /// </summary>
        private IViewSessionState m_SessionState;

        /// <summary>
        /// Identify the Dynamic certificate Picture section
        /// </summary>
        private const string c_DynamicCertificatePictureContainer = "DynamicCertificateSupportContainer";

        /// <summary>
        /// Info bar and runtime button are created lazily by the client callbacks only while
        /// runtime certificate management is off; EnableRunTimeCertificateManagement removes both
        /// from the layout once it is switched on.
        /// </summary>
        private DynamicSupportContainerControl m_InfoBarControl;
        private Button m_RuntimeButton;

        /// <summary>
        /// m_SectionControl is the parent of the grid wrapper, captured in
        /// GridWrappedCustomControl_ParentChanged. It drives the focus test in
        /// OnAttributeChangedFromOutside and the relayout after enabling the runtime.
        /// </summary>
        private Control m_SectionControl;
        private Control m_GridWrappedCustomControl;

        /// <summary>
        /// Recreated by every CreatePropertyAdapters call, so handlers attached to its adapters
        /// must be detached and reattached each time.
        /// </summary>
        private ICertificateUsageViewModel m_ViewModel;

        private OpcUaClientParentBrowsable m_OpcUaClientsParent;

        /// <summary>
        /// Only assigned in OnDialogInitialized when the feature and runtime support are both
        /// present; otherwise it stays null and is passed on as null to the clients parent and
        /// command target.
        /// </summary>
        private IOpcUaClientsManager m_OpcUaClientsManager;

        private ICommandRouter m_CommandRouter;

        private ControlCommandMediator m_ControlCommandMediator;

        /// <summary>
        /// Lazily loads the command router through the working context's DLC manager on first
        /// access and caches it. It yields null when the facade is not an IDlc or the load result
        /// is not an ICommandRouter, and callers use ?. for that case.
        /// </summary>
        private ICommandRouter CommandRouter
        {
            get
            {
                return m_CommandRouter ??
                    (m_CommandRouter = (ConfigObject.HwcnBasicsFacade as IDlc)?.WorkingContext.DlcManager
                    .Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter);
            }
        }
        /// <summary>
        /// The parent node of the OPC UA clients.
        /// </summary>
        private IBrowsable OpcUaClientsParent
        {
            get
            {
                // With the feature off this returns null, so the grid support and command target
                // receive no clients node. Otherwise the node is built once and reused, which
                // keeps the same instance across grid rebuilds.
                if (!m_DynamicCertificateFeatureEnabled)
                {
                    return null;
                }
                return (m_OpcUaClientsParent ??
                    (m_OpcUaClientsParent = new OpcUaClientParentBrowsable(ViewWorkingContext,
                    m_OpcUaClientsManager)));
            }
        }

        /// <summary>
        /// This  member will keep the Feature Status to check whether certificate support is enabled or not
        /// </summary>
        private readonly bool m_DynamicCertificateFeatureEnabled;

        /// <summary>
        /// Holds every subscription handle returned by the notification service, so
        /// UnsubscribeNotificationService can release each one and then clear the list.
        /// </summary>
        private readonly List<IHwcnSubscriptionDetails> m_NotificationServiceDetailsList = new List<IHwcnSubscriptionDetails>();

        /// <summary>
        /// This member is responding the method execution and invokes the NotificationService GetService to get the interface
        ///  registered subscribe and Unsubscribe are IPI wrappers 
        /// </summary>
        private IHwcnNotificationService m_HwcnNotificationService;

        //Added IConfigObject as parameter,having code dependency reasons and this needs HwConfigurationBasics fuctionality also
        internal DynamicCertificateDialogController(IConfigObject configObject, IList<string> treeAnchors,
            ICertificateUsageViewModelFactory certificateUsageViewModelFactory)
            : base(configObject.ConfigObject, c_DialogId, treeAnchors)
        {
            // Only the config object and the view model factory are stored here; the view model
            // itself is created later in CreatePropertyAdapters.
            m_ConfigObject = configObject;
            m_CertificateUsageViewModelFactory = certificateUsageViewModelFactory;
            // The feature flag is read once per controller instance and then gates the client
            // node, the extra callbacks, command registration and notifications for the
            // controller's lifetime.
            m_DynamicCertificateFeatureEnabled = Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport");
        }

        /// <summary>
        /// Runs after the base initialisation. The clients manager takes the view model's dynamic
        /// certificate property containers, so the view model must already exist when the runtime
        /// branch is taken.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();
            if (m_DynamicCertificateFeatureEnabled && (IsCertificateManagementRuntimeSupported()))
            {
                m_OpcUaClientsManager =
                        new Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.OpcUaClientsManager(
                            m_ConfigObject.ConfigObject.CoreObject, m_ViewModel.DynamicCertificatePropertyContainers);
            }
        }

        /// <summary>
        /// This method communicates with the outside about our yet to be created subView.
        /// </summary>
        public void GetGrid(Control control)
        {
            // Called by the host with the panel that should hold the grid; a panel of any other
            // type still gets a grid created and wired, but it is not added as a child.
            m_Grid = CreateGrid();
            CustomLayoutUserControl wrapperPanel = control as CustomLayoutUserControl;
            // Add grid inside given panel.
            if (wrapperPanel != null)
            {
                Control grid = m_Grid;
                wrapperPanel.Controls.Add(grid);

                // With the feature on, the grid tree is fully expanded and the wrapper's
                // ParentChanged is hooked, so the section control can be captured and the grid
                // repositioned once the wrapper is placed.
                if (m_DynamicCertificateFeatureEnabled)
                {
                    //The Grid body should be expanded at all times
                    ((IGridTreeListView)m_Grid.Body).ExpandAllRows();
                    m_GridWrappedCustomControl = wrapperPanel;

                    m_GridWrappedCustomControl.ParentChanged += new EventHandler(GridWrappedCustomControl_ParentChanged);

                    // Unsubscribing before subscribing keeps GetGrid repeatable: a second call
                    // does not leave duplicate handles in the subscription list.
                    UnsubscribeNotificationService();
                    SubscribeHwcnNotificationService();
                }
            }

            if (m_Grid != null && m_ConfigObject != null)
            {
                // Add this as a grid's subView.
                m_Grid.AddService(typeof(ISubView), this);
                // The grid is editable only when the object is writable and certificate usage is
                // enabled. For example, a usage value of 0 disables it even on a writable object.
                m_Grid.Enabled = !(m_ConfigObject.ConfigObject.IsReadOnly()) && GetUsageCertificateEnabledState();
                if (null != m_CommandTarget)
                {
                    // An earlier command target is unregistered before a new one is built around
                    // the new grid, so the router never holds a target bound to a discarded grid.
                    UnRegisterCommandTarget();
                }
                //For handling the commands of the grid
                m_CommandTarget = new DynamicCertificateCommandTarget(m_Grid, OpcUaClientsParent, m_ConfigObject,
                    m_OpcUaClientsManager, m_ViewModel);

                // Registration comes before the mediator is created because
                // SetControlCommandMediator passes the current m_CommandTarget into the mediator.
                RegisterCommandTarget();
                SetControlCommandMediator();

                //Initialize the selection provider
                m_SelectionProvider = new GridSelectionProvider(m_Grid);

                //Create Session state for the Grid
                m_SessionState = new GridViewSessionStateProvider(m_Grid);
            }
        }

        /// <summary>
        /// Subscribing the Attribute Changed for YHW or Web Server
        /// </summary>
        private void SubscribeHwcnNotificationService()
        {
            // The service is resolved again on each subscription, because
            // UnsubscribeNotificationService sets it to null.
            m_HwcnNotificationService = GeneralUtilities.GetWorkingContext(m_ConfigObject.ConfigObject).DlcResolver.Get<IHwcnNotificationService>();
            if (IsCertificateManagementRuntimeSupported() && m_HwcnNotificationService != null)
            {
                string[] attributeStrings =
                {
                "OpcUaClientDynamicCertificateConfiguration",
                "OpcUaServerDynamicCertificateConfiguration"
            };

                // Looks up the YHW object by position number under the parent object. Its two OPC
                // UA attributes are only subscribed when that object exists.
                IConfigObject YHW = NavigationUtilities.GetElementByPositionNumber(m_ConfigObject.LinkAccess.ParentObject,
                    254);

                if (YHW != null)
                {
                    foreach (string attributeString in attributeStrings)
                    {
                        RegisterAndSubscribeAttributeChanged(YHW, attributeString);
                    }
                }

                // The web server certificate attribute and the runtime service attribute are
                // subscribed unconditionally inside this branch, so changes to either one reach
                // OnAttributeChangedFromOutside.
                string[] webServerAttribute = { "WebServerDynamicCertificateConfiguration", "EnableCertificateManagementRuntimeService" };
                var cpu = NavigationUtilities.GetCpu(ConfigObject);

                foreach (string attribute in webServerAttribute)
                {
                    RegisterAndSubscribeAttributeChanged(cpu, attribute);
                }
            }
        }
        /// <summary>
        /// Subscribe the Attribute Changed for any changes
        /// </summary>
        private void RegisterAndSubscribeAttributeChanged(IConfigObject configObject, string attributeName)
        {
            // Every subscription goes to the shared handler, and its handle is kept in the list
            // for later unsubscribe.
            m_NotificationServiceDetailsList.Add(m_HwcnNotificationService.Subscribe(attributeName, OnAttributeChangedFromOutside));
        }
        private void OnAttributeChangedFromOutside(object obj)
        {
            // When the user is working inside the section, the grid is rebuilt in place so the
            // focused view keeps its control. Otherwise the whole property view is asked to
            // refresh, if the wrapper supports updates.
            if (m_SectionControl != null && m_SectionControl.ContainsFocus)
            {
                //Update your UI elements.
                UpdateGrid();
            }
            else
            {
                (PvcWrapper as IPropertyViewUpdate)?.UpdatePropertyView();
            }
        }

        /// <summary>
        /// Client callback for the layout panels. When the runtime adapter holds false, the picture
        /// container panel gets an info bar and every panel stays visible. When it holds true or a
        /// non-bool value, the panel is hidden. When the adapter is missing, nothing changes.
        /// </summary>
        public void CustomLayoutUserControlCallBack(Control control)
        {
            if (control != null)
            {
                if (m_ViewModel.EnableCertificateManagementRuntimeAdapter != null)
                {
                    var isCertificateManagementRuntimeEnabled = m_ViewModel.EnableCertificateManagementRuntimeAdapter.PropertyValue;
                    if (isCertificateManagementRuntimeEnabled is bool)
                    {
                        var isRuntimeEnabled = (bool)isCertificateManagementRuntimeEnabled;
                        // Only a panel whose name matches the picture container receives the info
                        // bar; other panels simply return and remain visible.
                        if (!isRuntimeEnabled)    //runtime is disabled
                        {
                            if (control is CustomLayoutUserControl wrapperPanel && wrapperPanel.Name == c_DynamicCertificatePictureContainer)
                            {
                                m_InfoBarControl = new DynamicSupportContainerControl();
                                wrapperPanel.Controls.Add(m_InfoBarControl);
                            }
                            return;
                        }
                    }
                    control.Visible = false;
                }
            }
        }

        /// <summary>
        /// Client callback for the runtime button panel. While the runtime is off, the button is
        /// created inside the panel; once it is on, the panel is hidden.
        /// </summary>
        public void DynamicSupportedPlcButtonCallBack(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (!IsRunTimeCertificateManagementEnabled())
            {
                // Enter enable certificate management to runtime.
                if (control is CustomLayoutUserControl wrapperPanel)
                {
                    m_RuntimeButton = new Button();
                    m_RuntimeButton.AutoEllipsis = true;
                    m_RuntimeButton.MultiLanguageText = new MultiLanguageString("EnableCertificateManagementRuntime", typeof(DynamicCertificateResources));
                    wrapperPanel.Controls.Add(m_RuntimeButton);
                    m_RuntimeButton.Dock = DockStyle.None;
                    // Size and position are DPI scaled: 300x18 at (200, 0) at 100 percent becomes
                    // 450x27 at (300, 0) at 150 percent.
                    m_RuntimeButton.Size = new Size(DpiAwarenessHelper.GetScaledValue(300), DpiAwarenessHelper.GetScaledValue(18));
                    m_RuntimeButton.Location = DpiAwarenessHelper.GetScaledPoint(new Point(200, 0));
                    m_RuntimeButton.Enabled = !m_ConfigObject.ConfigObject.IsReadOnly();
                    m_RuntimeButton.Click += new EventHandler(EnableRunTimeCertificateManagement);

                    ToolTipInfo toolTipInfo = new ToolTipInfo(m_RuntimeButton.MultiLanguageText, string.Empty);
                    toolTipInfo.AutoConnect(wrapperPanel);
                    toolTipInfo.SetToolTip(m_RuntimeButton);

                    // After the read-only check, the button is also disabled when the OPC UA
                    // server GDS push value is false or certificate usage is off.
                    // EnableRuntimeUsagePropertyAdapter_PropertyChanged later re-evaluates this.
                    if (m_ViewModel.OpcUaServerGdsPush.PropertyValue.Equals(false) || !GetUsageCertificateEnabledState())
                    {
                        m_RuntimeButton.Enabled = false;
                    }

                    wrapperPanel.PerformLayout();
                }
            }
            else
            {
                control.Visible = false;
            }
        }

        /// <summary>
        /// The base call runs for its side effects only. This page answers only its own anchor and
        /// returns null for any other or empty anchor, which leaves the node to other providers.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
            IRequestedNodeInfo requestedInfo = null;
            // The empty check is covered by the equality test too; for example, an anchor of "" or
            // "Other" returns null.
            if (!string.IsNullOrEmpty(anchorId) && anchorId == c_AnchorId)
            {
                requestedInfo =
                    new RequestedNodeInfo(new MultiLanguageString(DynamicCertificateResources.CertificateManagement),
                        c_DialogId, c_PageName);
            }
            return requestedInfo;
        }

        /// <summary>
        /// Event handler for PropertyView. Request for details of configurated value and set it
        /// </summary>
        protected override void OnRequestPropertyPageContent
            (IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (requestingTreeEntry == null)
            {
                throw new ArgumentNullException("requestingTreeEntry");
            }
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }
            // Both arguments are validated before the base call, so a null request fails before
            // any adapters are created.
            base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);

            CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
        }

        /// <summary>
        /// Specify the callbacks to be used by the client.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // The client looks up callbacks by name and invokes them on this controller; the grid
            // target callback is always present.
            Dictionary<string, object> clientCallbacks = new Dictionary<string, object>();

            string callbackName = "CertificateConfigManagementGridTarget";
            clientCallbacks.Add(callbackName, this);

            if (m_DynamicCertificateFeatureEnabled && IsCertificateManagementRuntimeSupported())
            {
                // These two callbacks exist only when PrepareXmlTemplate keeps their controls,
                // which also needs runtime management to be off at template time.
                clientCallbacks.Add(c_DynamicCertificatePictureContainer, this);
                clientCallbacks.Add("EnableCertificateManagementRuntimeService", this);
            }
    
            return clientCallbacks;
        }

        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            base.PrepareXmlTemplate(targetNode);

            // The runtime button and picture container are removed from the template when the
            // feature is off, when the CPU lacks the runtime attribute, or when the runtime is
            // already enabled. So the callbacks only see these controls while enabling is still
            // possible.
            if (!m_DynamicCertificateFeatureEnabled || !IsCertificateManagementRuntimeSupported() || IsRunTimeCertificateManagementEnabled())
            {
                RemoveControl(targetNode, "EnableCertificateManagementRuntimeService");
                RemoveControl(targetNode, c_DynamicCertificatePictureContainer);
            }
        }

        protected override void OnDialogDestroy()
        {
            base.OnDialogDestroy();
            // Destroying the dialog releases command routing, notifications, event handlers and
            // the created controls through Dispose.
            Dispose();
        }

        /// <summary>
        /// Creates a fresh view model on each call and registers its adapters in the container by
        /// property name.
        /// </summary>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            if (null == propertyContainer)
            {
                throw new ArgumentNullException("propertyContainer", "Argument propertyContainer cannot be null");
            }

            base.CreatePropertyAdapters(propertyContainer);

            // Create the view-model
            m_ViewModel = m_CertificateUsageViewModelFactory.CreateDynamicCertificateViewModel(m_ConfigObject.ConfigObject.CoreObject);

            // Check the created adapters. If there's anything wrong, throw an exception.
            if (null == m_ViewModel.CertificateUsagePropertyAdapter)
            {
                // The usage adapter and the group config grid adapter are mandatory, because the
                // grid and the enabled-state checks read them. Without them the call fails here.
                throw new InvalidOperationException("Failed to get Property adapter");
            }
            if (null == m_ViewModel.DynamicCertificateGroupConfigGridAdapter)
            {
                throw new InvalidOperationException("Failed to get Property adapter");
            }

            // The warning level adapters are registered without a null check, unlike the optional
            // runtime adapters below.
            propertyContainer.TryAddPropertyAdapter(m_ViewModel.CertificateUsagePropertyAdapter.PropertyName,
                                                        m_ViewModel.CertificateUsagePropertyAdapter);

            propertyContainer.TryAddPropertyAdapter(m_ViewModel.CertificateWarningLevelPropertyAdapter.PropertyName,
                m_ViewModel.CertificateWarningLevelPropertyAdapter);

            propertyContainer.TryAddPropertyAdapter(m_ViewModel.EnableCertificateWarningLevelPropertyAdapter.PropertyName,
                m_ViewModel.EnableCertificateWarningLevelPropertyAdapter);

            propertyContainer.TryAddPropertyAdapter(m_ViewModel.DynamicCertificateGroupConfigGridAdapter.PropertyName,
                                                        m_ViewModel.DynamicCertificateGroupConfigGridAdapter);

            // The runtime adapters are registered only when the feature is on and the CPU has the
            // runtime attribute. Each optional container is added only if the view model provides
            // it.
            if (m_DynamicCertificateFeatureEnabled && (IsCertificateManagementRuntimeSupported()))
            {
                propertyContainer.TryAddPropertyAdapter(m_ViewModel.EnableCertificateManagementRuntimeAdapter.PropertyName,
                    m_ViewModel.EnableCertificateManagementRuntimeAdapter);

                if (null != m_ViewModel.DynamicCertificatePropertyContainers)
                {
                    propertyContainer.TryAddPropertyAdapter(m_ViewModel.DynamicCertificatePropertyContainers.PropertyName,
                        m_ViewModel.DynamicCertificatePropertyContainers);
                }
                if (null != m_ViewModel.DynamicCertificateOpcUaServer)
                {
                    propertyContainer.TryAddPropertyAdapter(m_ViewModel.DynamicCertificateOpcUaServer.PropertyName,
                    m_ViewModel.DynamicCertificateOpcUaServer);
                }
                if (null != m_ViewModel.DynamicCertificateWebServer)
                {
                    propertyContainer.TryAddPropertyAdapter(m_ViewModel.DynamicCertificateWebServer.PropertyName,
                        m_ViewModel.DynamicCertificateWebServer);
                }
                // Dialog '2nd Deletion with same user certificate.'
                if (null != m_ViewModel.ShowDynamicCertDeleteDialogAgain)
                {
                    propertyContainer.TryAddPropertyAdapter(m_ViewModel.ShowDynamicCertDeleteDialogAgain.PropertyName,
                        m_ViewModel.ShowDynamicCertDeleteDialogAgain);
                }
                
            }
            // Set the event handler
            if (null != m_ViewModel.CertificateUsagePropertyAdapter)
            {
                // Removing each handler before adding it keeps one subscription per handler when
                // this method runs again for the same adapter instance.
                m_ViewModel.CertificateUsagePropertyAdapter.PropertyChanged
                    -= CertificateUsagePropertyAdapter_PropertyChanged;
                m_ViewModel.CertificateUsagePropertyAdapter.PropertyChanged
                    += CertificateUsagePropertyAdapter_PropertyChanged;
            }
            if (null != m_ViewModel.CertificateUsagePropertyAdapter)
            {
                m_ViewModel.CertificateUsagePropertyAdapter.PropertyChanged
                    -= EnableRuntimeUsagePropertyAdapter_PropertyChanged;
                m_ViewModel.CertificateUsagePropertyAdapter.PropertyChanged
                    += EnableRuntimeUsagePropertyAdapter_PropertyChanged;
            }

        }

        #region Event Handlers

        /// <summary>
        /// Keeps the grid's enabled state in step with the usage value, and writes it only when it
        /// actually changes.
        /// </summary>
        private void CertificateUsagePropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            var isCertificateUsageEnabled = GetUsageCertificateEnabledState();

            if (null != m_Grid && m_Grid.Enabled != isCertificateUsageEnabled)
            {
                m_Grid.Enabled = isCertificateUsageEnabled;
            }
        }

        /// <summary>
        /// Re-evaluates the runtime button whenever the usage value changes.
        /// </summary>
        private void EnableRuntimeUsagePropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            var isCertificateUsageEnabled = GetUsageCertificateEnabledState();

            // Only with GDS push both enabled and true does the button follow the usage state; in
            // every other case an existing button is disabled.
            if (m_ViewModel.OpcUaServerGdsPush.Enable && m_ViewModel.OpcUaServerGdsPush.PropertyValue.Equals(true))
            {
                if (null != m_RuntimeButton && m_RuntimeButton.Enabled != isCertificateUsageEnabled)
                {
                    m_RuntimeButton.Enabled = isCertificateUsageEnabled;
                }
            }
            else if (null != m_RuntimeButton)
            {
                m_RuntimeButton.Enabled = false;
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Missing or non-numeric usage values count as enabled, and numeric ones count as enabled
        /// when positive.
        /// </summary>
        private bool GetUsageCertificateEnabledState()
        {
            var certificateUsage = m_ViewModel.CertificateUsagePropertyAdapter?.PropertyValue;
            // Trace: null gives true; "abc" fails TryParse and gives true; "0" parses to 0 and
            // gives false; "3" gives true.
            return !(certificateUsage != null && int.TryParse(certificateUsage.ToString(), out int usage)) || usage > 0;
        }

        #endregion

        #region ISubView

        /// <summary>
        /// Service lookup used by the host through the grid, to which this controller was added as
        /// ISubView. Unknown types return null.
        /// </summary>
        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            System.Object objRet = null;
            if (serviceType == typeof(ICommandTarget))
            {
                // Commands are served through the mediator rather than the raw command target, so
                // the mediator decides how grid commands reach the target.
                objRet = m_ControlCommandMediator;
            }
            else if (serviceType == typeof(ISubView))
            {
                objRet = this;
            }
            else if (serviceType == typeof(ILocalSelectionProvider))
            {
                objRet = m_SelectionProvider;
            }
            else if (serviceType == typeof(IViewSessionState))
            {
                objRet = m_SessionState;
            }
            return objRet;
        }

        /// <summary>
        /// Null until GetGrid has run.
        /// </summary>
        Control ISubView.Control
        {
            get
            {
                return m_Grid;
            }
        }

        string ISubView.InstanceName
        {
            get
            {
                return m_InstanceName;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs the managed cleanup and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// Release managed and unmanaged ressources
        /// </summary>
        /// <param name="disposing">Indicate, if managed ressources should also be released</param>
        protected virtual void Dispose(bool disposing)
        {
            // Order matters: command routing is torn down first so no command reaches a grid that
            // is being disposed.
            if (disposing)
            {
                // Release the mediator
                UnRegisterCommandTarget();
                ReleaseControlCommandMediator();

                // The grid and its wrapper are disposed only when the grid was placed into a
                // parent. The ParentChanged handler is detached before the wrapper is disposed.
                if (m_Grid?.Parent != null)
                {
                    if (m_GridWrappedCustomControl != null)
                    {
                        m_GridWrappedCustomControl.ParentChanged -= new EventHandler(GridWrappedCustomControl_ParentChanged);
                        m_GridWrappedCustomControl.Dispose();
                    }
                    m_Grid?.Dispose();
                }

                if (m_ViewModel != null)
                {
                    if (null != m_ViewModel.CertificateUsagePropertyAdapter)
                    {
                        m_ViewModel.CertificateUsagePropertyAdapter.PropertyChanged -=
                            CertificateUsagePropertyAdapter_PropertyChanged;
                        m_ViewModel.CertificateUsagePropertyAdapter.PropertyChanged -=
                            EnableRuntimeUsagePropertyAdapter_PropertyChanged;
                    }
                }
                UnsubscribeNotificationService();

                m_InfoBarControl?.Dispose();

                if (null != m_RuntimeButton)
                {
                    m_RuntimeButton.Click -= EnableRunTimeCertificateManagement;
                    m_RuntimeButton?.Dispose();
                }
            }
        }

        /// <summary>
        /// Releases each stored subscription, then clears the list and drops the service, so a
        /// later subscribe starts from an empty list.
        /// </summary>
        private void UnsubscribeNotificationService()
        {
            foreach (IHwcnSubscriptionDetails notificationServiceDetails in m_NotificationServiceDetailsList)
            {
                m_HwcnNotificationService?.UnSubscribe(notificationServiceDetails);
            }
            m_NotificationServiceDetailsList.Clear();
            m_HwcnNotificationService = null;
        }

        /// <summary>
        /// Release the command mediator
        /// </summary>
        private void ReleaseControlCommandMediator()
        {
            if (m_ControlCommandMediator != null)
            {
                m_ControlCommandMediator.Dispose();
                m_ControlCommandMediator = null;
            }
        }

        /// <summary>
        /// Registers the target at editor routing level for the add-client and delete commands. It
        /// does nothing when the feature is off or the router could not be loaded.
        /// </summary>
        private void RegisterCommandTarget()
        {
            if (!m_DynamicCertificateFeatureEnabled)
            {
                return;
            }
            CommandRouter?.RegisterCommandTarget(CommandRoutingLevel.AcfEditor, m_CommandTarget,
                 "AddNewOpcUAClient", "Common.Delete");

        }

        /// <summary>
        /// With the feature off this returns early, and m_CommandTarget is then not cleared.
        /// </summary>
        private void UnRegisterCommandTarget()
        {
            if (!m_DynamicCertificateFeatureEnabled)
            {
                return;
            }
            CommandRouter?.UnregisterCommandTarget(m_CommandTarget);
            m_CommandTarget = null;
        }
        /// <summary>
        /// Releasing first ensures only one mediator is alive for the current grid and target.
        /// </summary>
        private void SetControlCommandMediator()
        {
            // Release any mediator first
            ReleaseControlCommandMediator();
            m_ControlCommandMediator = new ControlCommandMediator(m_Grid, ViewWorkingContext, m_CommandTarget);
        }

        /// <summary>
        /// Support is decided by whether the CPU's runtime attribute can be read (access code
        /// okay), not by its value. With no config object the answer is false.
        /// </summary>
        private bool IsCertificateManagementRuntimeSupported()
        {
            if (null == ConfigObject) { return false; }
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            var cpu = NavigationUtilities.GetCpu(ConfigObject);
            cpu.AttributeAccess.GetAnyAttribute("EnableCertificateManagementRuntimeService", attributeAccessCode, false);
            return attributeAccessCode.IsOkay;
        }

        /// <summary>
        /// Captures the section control whenever the wrapper is reparented. With the runtime
        /// enabled, it moves the grid just below the warning level control.
        /// </summary>
        private void GridWrappedCustomControl_ParentChanged(object sender, EventArgs e)
        {
            m_SectionControl = m_GridWrappedCustomControl?.Parent;
            if (m_SectionControl is null || !m_DynamicCertificateFeatureEnabled) return;

            if (IsRunTimeCertificateManagementEnabled())
            {
                var warningLevel = m_SectionControl.Controls.Cast<Control>().FirstOrDefault(x => x.Name == "CertificateWarningLevel");
                if (warningLevel != null)
                {
                    // A wrapper still at (0, 0) is left alone. Otherwise its Y becomes the warning
                    // level's top plus a scaled 30; for example, top 120 at 100 percent gives Y
                    // 150.
                    if (m_GridWrappedCustomControl != null && m_GridWrappedCustomControl.Location != Point.Empty)
                    {
                        m_GridWrappedCustomControl.Location = new Point(m_GridWrappedCustomControl.Location.X, warningLevel.Bounds.Y + DpiAwarenessHelper.GetScaledValue(30));
                    }
                }
            }
        }

        /// <summary>
        /// Shows the confirmation window named after the supported module. Its "Yes" result sets
        /// the runtime property, rebuilds the grid and collapses the enable controls.
        /// </summary>
        private void EnableRunTimeCertificateManagement(object sender, EventArgs e)
        {
            using (Form dlg = new CertificateManagementRuntimeWindow((MultiLanguageString)m_ViewModel.SupportedModuleNameAdapter.PropertyValue.ToString()))
            {
                dlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                // Any result other than Yes leaves everything unchanged.
                if (dlg.ShowDialog() == DialogResult.Yes)
                {
                    m_ViewModel.EnableCertificateManagementRuntimeAdapter.PropertyValue = true;

                    // The property is already set at this point, so the layout change is skipped
                    // without a section, but the new value still applies.
                    if (m_SectionControl is null) return;

                    UpdateGrid();

                    // Both the button and the info bar must already exist, because their parents
                    // are read directly here. The callbacks create them while the runtime is off.
                    var buttonParent = m_RuntimeButton.Parent;
                    var infoBarcontrolParent = m_InfoBarControl.Parent;
                    m_SectionControl.SuspendLayout();
                    buttonParent.Controls.Remove(m_RuntimeButton);
                    infoBarcontrolParent.Controls.Remove(m_InfoBarControl);
                    m_SectionControl.Controls.Remove(buttonParent);
                    m_SectionControl.Controls.Remove(infoBarcontrolParent);

                    // The grid moves up by the space freed: an info bar of 40, the button's 18 and
                    // a scaled 4 at 100 percent shift it up 62 pixels.
                    m_GridWrappedCustomControl.Location = new Point(m_GridWrappedCustomControl.Location.X,
                        m_GridWrappedCustomControl.Location.Y - (m_InfoBarControl.Height + m_RuntimeButton.Height + DpiAwarenessHelper.GetScaledValue(4)));
                    m_SectionControl.ResumeLayout();
                }
            }
        }

        #region Grid

        /// <summary>
        /// This method defines the content of our grid (column definition, root entries, grid settings)
        /// </summary>
        private Grid CreateGrid()
        {
            // The support creator receives the config object as a browsable, the clients node
            // (null with the feature off) and a freshly built root collection.
            DynamicCertificateSupportCreatorProvider supportCreator = new DynamicCertificateSupportCreatorProvider((m_ConfigObject as Automation.Basics.Browsing.IBrowsable), OpcUaClientsParent, BrowsableCollection);

            // The SupportsInfo enum tell which supports we want for our grid
            return BrowsableGridCreator.CreateGrid(ViewWorkingContext, supportCreator, Supports.BrowsableTreeList |
                Supports.ViewContainer | Supports.UncommittedItemMarking);
        }

        /// <summary>
        /// This method will be update the grid content 
        /// </summary>
        private void UpdateGrid()
        {
            // Rebuilds the content of the existing grid with the same supports as CreateGrid, so
            // the grid instance and its services stay registered. Rows are expanded again
            // afterwards because the rebuild replaces them.
            DynamicCertificateSupportCreatorProvider supportCreator = new DynamicCertificateSupportCreatorProvider((m_ConfigObject as Automation.Basics.Browsing.IBrowsable), OpcUaClientsParent, BrowsableCollection);

            BrowsableGridCreator.UpdateGrid(m_Grid, ViewWorkingContext, supportCreator, Supports.BrowsableTreeList |
                Supports.ViewContainer | Supports.UncommittedItemMarking);

            //The Grid body should be expanded at all times
            ((IGridTreeListView)m_Grid.Body).ExpandAllRows();

        }

        /// <summary>
        /// create a collection of data to be sent to the grid (column values and applicative behaviors configuration)
        /// </summary>
        private BrowsableCollection BrowsableCollection
        {
            get
            {
                // A new collection is built on every read, so each grid build or update reflects
                // the current view model and attribute values.
                BrowsableCollection combinedBrowsableCollection =
                    new BrowsableCollection(BrowsableCollectionBehavior.KeepListReference);

                if (m_DynamicCertificateFeatureEnabled && IsCertificateManagementRuntimeSupported())
                {
                    AddOpcUaClientsParent(combinedBrowsableCollection);

                    // CPU's OPC UA Server instance And Web Server instance as groupConfigGridAdapters are included
                    AddRunTimeOpcUaAndOrWebServer(combinedBrowsableCollection);
                }
                else
                {
                    // Without runtime support, the group config adapter's value is used as the
                    // whole content; it is expected to be a BrowsableCollection.
                    BrowsableCollection groupConfiguration = m_ViewModel.DynamicCertificateGroupConfigGridAdapter.PropertyValue as BrowsableCollection;
                    combinedBrowsableCollection.Add(groupConfiguration, true);
                }
                return combinedBrowsableCollection;
            }
        }

        /// <summary>
        /// The clients node is added only when CanShowOpcUaClientCollection allows it, so the grid
        /// can show server rows without a clients node.
        /// </summary>
        private void AddOpcUaClientsParent(BrowsableCollection browsableCollection)
        {
            // Check if we can show OPC UA Client collection
            if (CanShowOpcUaClientCollection())
            {
                // OPC UA clients collection is included as a node
                browsableCollection.Add(OpcUaClientsParent);
            }
        }
        /// <summary>
        /// Adds one row for the OPC UA server and one for the web server. Each row needs its
        /// adapter present and its value to be a property container; otherwise that row is skipped.
        /// </summary>
        private void AddRunTimeOpcUaAndOrWebServer(BrowsableCollection browsableCollection)
        {              
            var opcUaServer = m_ViewModel.DynamicCertificateOpcUaServer;
            if (opcUaServer != null)
            {
                // OPC UA server Browsables
                var opcUaServerContainerValue = opcUaServer.PropertyValue;
                if (opcUaServerContainerValue is IPropertyContainer container)
                {
                    browsableCollection.Add(GetGridRowBrowsable(container));
                }
            }

            var webServer = m_ViewModel.DynamicCertificateWebServer;
            if (webServer != null)
            {
                // Web server Browsables
                var webServerInstanceValue = webServer.PropertyValue;
                if (webServerInstanceValue is IPropertyContainer container)
                {
                    browsableCollection.Add(GetGridRowBrowsable(container));
                }
            }
        }

        /// <summary>
        /// Every row shares the certificate usage adapter, which lets row content follow the usage
        /// setting.
        /// </summary>
        private IBrowsable GetGridRowBrowsable(IPropertyContainer container)
        {
            IGridRowBrowsableFactory gridRowBrowsableFactory = new
                GridRowBrowsableFactory(new GridRowBrowsableTypeInfo());
            return gridRowBrowsableFactory.CreateBrowsable(container, m_ViewModel.CertificateUsagePropertyAdapter);
        }
        /// <summary>
        /// All of these must hold: the feature is on, the OPC UA client is enabled, the runtime is
        /// enabled and the PLC is not redundant.
        /// </summary>
        private bool CanShowOpcUaClientCollection()
        {
            if (!m_DynamicCertificateFeatureEnabled)
            {
                return false;
            }
            return OpcUaClientEnableStatus() && IsRunTimeCertificateManagementEnabled() && !IsRedundantPlc();
        }

        /// <summary>
        /// Gets OpcUaClient enable status.
        /// </summary>
        /// <returns>True if opc ua client is enabled.</returns>
        private bool OpcUaClientEnableStatus()
        {
            // Uses the same position number lookup as the notification subscription; the result is
            // false when no such object exists.
            IConfigObject confObject = NavigationUtilities
                .GetElementByPositionNumber(m_ConfigObject.LinkAccess.ParentObject, 254);

            if (confObject != null)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // The attribute value itself is returned, with false as the default when it cannot
                // be read.
                var enableOpcUaClientAttribute = confObject.AttributeAccess.GetAnyAttribute("OpcUaEnableClient", attributeAccessCode, false);

                return enableOpcUaClientAttribute;
            }

            return false;
        }

        /// <summary>
        /// Returns true only for a bool true; a missing adapter, null or any non-bool value gives
        /// false.
        /// </summary>
        private bool IsRunTimeCertificateManagementEnabled()
        {
            var runTimeEnabled = m_ViewModel.EnableCertificateManagementRuntimeAdapter?.PropertyValue;
            if (runTimeEnabled is bool)
            {
                return (bool)runTimeEnabled;
            }

            return false;
        }

        /// <summary>
        /// Checks if the selected PLC is a redundant PLC
        /// </summary>
        /// <returns></returns>
        private bool IsRedundantPlc()
        {
            var cpu = NavigationUtilities.GetCpu(ConfigObject);

            if (cpu != null)
            {
                // Reads the feature flags with None as the default, so an unreadable attribute
                // counts as not redundant; only the redundant system bit decides the result.
                BusinessLogic.Constants.AttributeValues.DeviceItemFeatures deviceFeatures = (BusinessLogic.Constants.AttributeValues.DeviceItemFeatures)cpu.AttributeAccess
                    .GetAnyAttribute("DeviceItemFeatures",
                    new AttributeAccessCode(), (long)BusinessLogic.Constants.AttributeValues.DeviceItemFeatures.None);

                return deviceFeatures.HasFlag(BusinessLogic.Constants.AttributeValues.DeviceItemFeatures.RedundantSystem);
            }

            return false;
        }

        #endregion

    }
}
