using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.ViewManager.SubView;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls
{
    /// <summary>
    /// Base class for the user control.
    /// </summary>
    public abstract class CertificateClientsBase : Siemens.Automation.UI.Controls.UserControl, IUserControlInit, IServiceProvider, ICommandTarget, ISubView, IPersistSubView
    {
        // Designer unit height of control to display general HMI warning message
        internal const int c_OmsWarningMsgHeight = 50;

        // Designer unit width of control to display general HMI warning message
        internal const int c_OmsWarningMsgWidth = 850;

        /// <summary>
        /// Opc Ua UA server config object.
        /// </summary>
        private IConfigBase m_OpcUaConfigObject;

        /// <summary>
        /// Defines the view working context
        /// </summary>
        private IWorkingContext m_ViewWorkingContext;

        /// <summary>
        /// List of property adapters.
        /// </summary>
        private IList<IPropertyAdapter> m_PropertyAdapters;

        /// <summary>
        /// Interface for command router.
        /// </summary>
        private ICommandRouter m_CommandRouter;

        /// <summary>
        ///  Interface for generic browser.
        /// </summary>
        private IGenericBrowser m_GenericBrowser;

        /// <summary>
        /// Certificate Manager Config Object.
        /// </summary>
        private IConfigBase m_CertificateManagerObject;

        /// <summary>
        /// Defines an interface to add or remove service containers.
        /// </summary>
        private ServiceContainer m_ServiceContainer;

        /// <summary>
        /// Defines that the user control is read only or not.
        /// </summary>
        protected bool IsReadOnlyControl { get; set; }

        /// <summary>
        /// Defines the control command mediator.
        /// </summary>
        private ControlCommandMediator m_ControlCommandMediator;

        /// <summary>
        /// Defines the OMS information panel
        /// </summary>
        private OmsSecuritySettingsInfoPanel m_OmsInfoPanel;

        /// <summary>
        /// Method to check whether the master secret is configured or not.
        /// </summary>

        protected bool IsMasterSecretConfigured()
        {
            // Check whether plugin is running in OMS mode
            return SecurityHelper.IsMasterSecretConfigured(m_OpcUaConfigObject);
        }

        /// <summary>
        /// Creates OMS information pannel if the plugin is running in OMS mode
        /// </summary>
        /// <param name="warningMessage">Warning message to be shown on OMS information panel</param>
        /// <param name="panelLocation">Display location of the OMS information panel</param>
        /// <returns>OMS information panel</returns>
        internal OmsSecuritySettingsInfoPanel GetOmsInfoPanel(string warningMessage, Point panelLocation)
        {
            // The panel is only built when no master secret is configured; otherwise this returns
            // whatever panel an earlier call built, which is null if none was ever built.
            if (!IsMasterSecretConfigured())
            {
                // The panel is bound to the CPU common config object rather than to the OPC UA
                // server object itself.
                var cpuCommonObject = m_OpcUaConfigObject.CoreObject.GetCpuCommon().GetConfigObject();
                // The resource text is resolved to the current UI culture here, so the panel
                // receives an already translated string.
                string message = new MultiLanguageString(warningMessage, typeof(OpcUaResources)).ToString(CultureInfo.CurrentCulture);
                // Each call that gets this far replaces the previous panel reference without
                // disposing it; only the last panel is disposed in Dispose.
                m_OmsInfoPanel = new OmsSecuritySettingsInfoPanel(m_ViewWorkingContext, cpuCommonObject, (MultiLanguageString)message);
                m_OmsInfoPanel.Location = panelLocation;
                // Fixed size in designer units, 850 by 50, taken from the constants above.
                m_OmsInfoPanel.Width = c_OmsWarningMsgWidth;
                m_OmsInfoPanel.Height = c_OmsWarningMsgHeight;
            }
            return m_OmsInfoPanel;
        }

        /// <summary>
        /// View Working Context.
        /// </summary>
        internal IWorkingContext ViewWorkingContext => m_ViewWorkingContext;

        /// <summary>
        /// UA server Config object.
        /// </summary>
        internal IConfigBase OpcUaConfigObject => m_OpcUaConfigObject;

        /// <summary>
        /// Property adapters information for master and slave object.
        /// </summary>
        public IList<IPropertyAdapter> PropertyAdapters => m_PropertyAdapters;

        /// <summary>
        /// Gets certificate manager config object
        /// </summary>
        public IConfigBase CertificateManagerObject
        {
            get
            {
                // Resolved lazily on first access and cached; a null result is not cached, so
                // lookup is retried on every access until it succeeds.
                if (m_CertificateManagerObject == null)
                {
                    m_CertificateManagerObject = SecurityHelper.GetCertificateManagerObject(OpcUaConfigObject);
                }
                return m_CertificateManagerObject;
            }
        }

        /// <summary>
        /// Certificate usage.
        /// </summary>
        internal string CertificateUsage { get; set; }

        /// <summary>
        /// User certificate category.
        /// </summary>
        internal CertificateCategory CertificateCategory { get; set; }

        /// <summary>
        /// Gets a generic browser instance.
        /// </summary>
        public IGenericBrowser GenericBrowser
        {
            get
            {
                if (m_GenericBrowser == null)
                {
                    // The DLC is loaded once per control and initialised with the certificate grid
                    // browser before it is cached, so callers always get an initialised browser.
                    m_GenericBrowser = (IGenericBrowser)ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");
                    m_GenericBrowser.InitBrowser("Siemens.Simatic.HwConfiguration.XddBusinessLogic.CertificateGridBrowser");
                }

                return m_GenericBrowser;
            }
        }

        /// <summary>
        /// Command Router.
        /// </summary>
        internal ICommandRouter CommandRouter
        {
            get
            {
                if (m_CommandRouter == null)
                {
                    // Uses "as", so a failed cast leaves the field null and the load is retried on
                    // the next access.
                    m_CommandRouter = ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
                }

                return m_CommandRouter;
            }
        }

        /// <summary>
        /// Defines that the user control is read only.
        /// </summary>
        internal bool IsReadOnly
        {
            get
            {
                // A missing master secret makes the control read-only even without a config
                // object; the config object's own read-only state and the ReadOnly parameter only
                // count when the config object is set.
                return (OpcUaConfigObject != null && (OpcUaConfigObject.IsReadOnly() || IsReadOnlyControl)) || !IsMasterSecretConfigured();
            }
        }

        /// <summary>
        /// Subview ID of the sub view.
        /// </summary>
        protected virtual string SubViewId { get; set; }

        /// <summary>
        /// Defines whether delete certificate is supported or not.
        /// </summary>
        internal bool IsDeleteCertificateSupported
        {
            // Delete stays available with a local certificate store; with the global store it
            // needs a logged-in user.
            get
            {
                // Delete certificate is supported if the global certificate manager is not selected or
                // if the global certificate manager is selected and user is logged onto it.
                return !SecurityHelper.IsGlobalCertificateManagerSelected(m_OpcUaConfigObject) || SecurityHelper.IsUserLogged(CertificateManagerObject);
            }
        }

        /// <summary>
        /// Unlike delete, adding through the grid link requires the global certificate manager to
        /// be selected, so it is disabled for a local store.
        /// </summary>
        protected virtual bool IsAddNewGridLinkEnabled
        {
            get
            {
                // AddNew menu item is enabled if the global certificate manager is selected and
                // if the global certificate manager is selected and user is logged onto it.
                return SecurityHelper.IsGlobalCertificateManagerSelected(m_OpcUaConfigObject) && SecurityHelper.IsUserLogged(CertificateManagerObject);
            }
        }

        /// <summary>
        /// Defines whether Add New Certificate is supported or not.
        /// </summary>
        protected virtual bool IsAddNewCertificateSupported => false;

        /// <summary>
        ///  Checks grid status (Enable or disable) based on online state.
        /// </summary>
        /// <param name="configObject">User program config object.</param>
        protected abstract void CheckGridStatusOnline(IConfigBase configObject);

        /// <summary>
        /// Initializes the user control.
        /// </summary>
        /// <param name="propertyAdapters">List of property adapters.</param>
        /// <param name="parameters">Name object collection.</param>
        public void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters)
        {
            // Parameters are read by key below, so a null collection is rejected before any state
            // is set.
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters", "Argument cannot be null");
            }

            //Retrieve config object and property adapters from parameters
            m_OpcUaConfigObject = parameters["ConfigObject"] as IConfigBase;

            // Get the View Working Context
            m_ViewWorkingContext = parameters["WorkingContext"] as IWorkingContext;

            // Must run before InitializeComponent so a derived designer initializer can already
            // see the read-only flag.
            SetReadOnly(parameters);

            // Stored as given; null is accepted and kept.
            m_PropertyAdapters = propertyAdapters;

            //Call generated UserControl initializer
            InitializeComponent();

            // Register the view for commands i.e SubView.
            RegisterCommandTarget();

            // Subscribe to changes of the config object.
            if (m_OpcUaConfigObject != null)
            {
                // Subscribed only when a config object was passed; Dispose unsubscribes under the
                // same condition, so the handler does not keep this control alive.
                m_OpcUaConfigObject.Events.ObjectChanged += Events_ObjectChanged;
            }
        }

        /// <summary>
        /// ObjectChanged Event handler.
        /// </summary>
        /// <param name="sender"> sender of the event</param>
        /// <param name="e">configuration object event args</param>
        private void Events_ObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            // Grid enablement is re-evaluated on every change of the observed config object, using
            // the object carried in the event args.
            CheckGridStatusOnline(e.ConfigObject);
        }

        /// <summary>
        /// Gets the service object.
        /// </summary>
        /// <param name="serviceType">Type of the service</param>
        /// <returns>returns the service object</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWorkingContext))
            {
                return m_ViewWorkingContext;
            }

            // Both service types come from the same container, but only IViewSessionState is
            // registered, so a request for IPersistSubView yields whatever the container returns
            // for an unregistered type.
            if (serviceType == typeof(IPersistSubView) || serviceType == typeof(IViewSessionState))
            {
                if (m_ServiceContainer == null)
                {
                    m_ServiceContainer = new ServiceContainer();
                    // The grid is captured when the container is first built; the derived class
                    // must be able to supply it by then.
                    var grid = GetGridControl();
                    m_ServiceContainer.AddService(typeof(IViewSessionState), new CertificateGridViewSessionStateProvider(grid));
                }

                return m_ServiceContainer.GetService(serviceType);
            }

            if (serviceType == typeof(ICommandTarget))
            {
                if (m_ControlCommandMediator == null)
                {
                    // Created once and reused, so every ICommandTarget request returns the same
                    // mediator; Dispose releases it.
                    m_ControlCommandMediator = new ControlCommandMediator(this, m_ViewWorkingContext, this);
                }

                return m_ControlCommandMediator;
            }

            if (serviceType == typeof(ILocalSelectionProvider))
            {
                return GetGridSelectionProvider();
            }

            return null;
        }

        /// <summary>
        ///Registers the view as command target.
        /// </summary>
        protected abstract void RegisterCommandTarget();

        /// <summary>
        /// Determines whether the view responsible for this command or not.
        /// </summary>
        /// <param name="command">Command to be executed.</param>
        /// <returns>true if this view is responsible else false</returns>
        public virtual bool IsResponsible(ICommand command)
        {
            return false;
        }

        /// <summary>
        /// Updates command user interface.
        /// </summary>
        /// <param name="command">command.</param>
        /// <param name="updateUi">udpateUi flag</param>
        /// <returns>Returns true if command handled by subview.</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            var result = false;
            // Invalid input reports the command as not handled rather than throwing.
            if (command == null || updateUi == null)
            {
                return false;
            }

            switch (command.CommandID)
            {
                // Only derived classes that override IsAddNewCertificateSupported enable this; the
                // base returns false.
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate":
                    {
                        updateUi.Enabled = IsAddNewCertificateSupported;
                        result = true;
                        break;
                    }

                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate":
                // The generic delete command shares the certificate delete rule, so the frame's
                // delete key follows the same login restriction.
                case "Common.Delete":
                    {
                        updateUi.Enabled = IsDeleteCertificateSupported;
                        result = true;
                        break;
                    }

                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew":
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate":
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate":
                    {
                        // These commands are always enabled here; read-only state and login are
                        // not checked in this method.
                        updateUi.Enabled = true;
                        result = true;
                        break;
                    }

                default:
                    {
                        // Unknown commands are disabled and reported as not handled, so the router
                        // can ask another target.
                        updateUi.Enabled = false;
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="command">Command to be executed.</param>
        /// <returns> This returns the command Result.</returns>
        public CommandResult Execute(ICommand command)
        {
            // Commands not matched below return this failed result unchanged.
            var result = new CommandResult(CommandReturnCodes.Failed);
            if (command == null)
            {
                return result;
            }

            switch (command.CommandID)
            {
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew":
                    {
                        // Throws if the Grid argument is missing or is not an IGrid; no check
                        // precedes the cast.
                        result = ExecuteAddNewCommand((IGrid)command.Arguments["Grid"]);
                        break;
                    }

                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate":
                    {
                        result = ExecuteAddNewCertificateCommand();
                        break;
                    }

                case "Common.Delete":
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate":
                    {
                        result = ExecuteDeleteCertificateCommand(command);
                        break;
                    }

                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate":
                    {
                        // With no command objects the export is skipped and the command reports
                        // failure.
                        if (command.CommandObjects != null && command.CommandObjects.Count > 0)
                        {
                            // Placeholder empty rows of the grid are filtered out so only real
                            // certificates are exported.
                            IList<IBrowsable> browsables = command.CommandObjects.OfType<IBrowsable>().Where(browsable => !(browsable is IEmptyRowIdentifier)).ToList();
                            result = ExecuteExportCommand(browsables);
                        }
                        break;
                    }

                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate":
                    {
                        result = ExecuteLinkCertificateCommand(command);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Execute method for link certificate command.
        /// </summary>
        /// <param name="command">Executed command object relevant for link certificate.</param>
        /// <returns>Returns Succeeded if a certificate was passed, independent of the outcome of the link certificate; otherwise Failed</returns>
        private CommandResult ExecuteLinkCertificateCommand(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Failed);
            if (command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                // Only the first command object is linked; further objects are ignored, and a
                // non-browsable first object is passed on as null.
                var certificate = command.CommandObjects[0] as IBrowsable;

                // The adapter argument is optional; its key is tested first so a missing key is
                // passed as null.
                if (command.Arguments.AllKeys.Any(key => key.Equals("CertificatePropertyAdapter", StringComparison.Ordinal)))
                {
                    var certificatePropertyAdapter = command.Arguments["CertificatePropertyAdapter"] as IPropertyAdapter;
                    SecurityHelper.LinkCertificates(CertificateManagerObject, certificate, CertificateCategory, false, certificatePropertyAdapter);
                }
                else
                {
                    SecurityHelper.LinkCertificates(CertificateManagerObject, certificate, CertificateCategory, false, null);
                }
                // Success means a command object was present; the outcome of the link itself is
                // not inspected.
                result = new CommandResult(CommandReturnCodes.Succeeded);
            }

            return result;
        }

        /// <summary>
        /// Execute method for delete certificate command.
        /// </summary>
        /// <param name="command">Executed command object relevant for delte certificate.</param>
        /// <returns>returns the corresponding command execution result.</returns>
        private CommandResult ExecuteDeleteCertificateCommand(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Failed);
            // No command objects at all yields a failed result, even if rows are selected in the
            // grid.
            if (command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                List<IBrowsable> browsables = command.CommandObjects.OfType<IBrowsable>().Where(browsable => !(browsable is IEmptyRowIdentifier)).ToList();
                if (browsables.Count > 0)
                {
                    // Command objects take precedence over the grid selection when they contain
                    // real rows.
                    result = ExecuteDeleteCommand(browsables);
                }
                else
                {
                    // Falls back to the current grid selection when the command objects were only
                    // empty-row placeholders.
                    ILocalSelectionProvider selectionProvider = GetGridSelectionProvider();
                    if (selectionProvider != null)
                    {
                        IList<IBrowsable> browsablesToDelete = selectionProvider.GetSelectedComponents().OfType<IBrowsable>().Where(browsable => !(browsable is IEmptyRowIdentifier)).ToList();
                        // The filtered selection may be empty; it is still passed to the derived
                        // delete.
                        result = ExecuteDeleteCommand(browsablesToDelete);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get Undo Behavior of the control.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <returns>returns undo behavior</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.ViewSpecific;
        }

        /// <summary>
        /// Creates a Macro .
        /// </summary>
        /// <param name="command">Command.</param>
        /// <returns>null</returns>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Gets the commands description.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Outputs are preset to empty strings so unmatched commands and a null command still
            // leave valid values.
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
            if (command == null)
            {
                return;
            }

            switch (command.CommandID)
            {
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate":
                    // Linking and adding a new certificate share the same caption resource.
                    simpleDescription = new MultiLanguageString("Text_AddCertificate", typeof(OpcUaResources));
                    break;
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate":
                    simpleDescription = new MultiLanguageString("Text_AddCertificate", typeof(OpcUaResources));
                    break;
                case "Common.Delete":
                case "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate":
                    simpleDescription = new MultiLanguageString("Text_DeleteCertificate", typeof(OpcUaResources));
                    break;
            }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the instance name.
        /// </summary>
        public string InstanceName
        {
            get { return SubViewId; }
        }

        /// <summary>
        /// Gets the sub view id.
        /// </summary>
        public string Id
        {
            get { return SubViewId; }
        }

        /// <summary>
        /// Abstract method to get the grid control
        /// </summary>
        protected abstract Grid GetGridControl();

        /// <summary>
        /// Execute method for add new certificate command.
        ///  </summary>
        /// <returns>returns the corresponding command execution result.</returns>
        private CommandResult ExecuteAddNewCertificateCommand()
        {
            //Get the owner configobject i.e CertificateManager object
            IConfigBase certificateManager = CertificateManagerObject;
            // The new certificate is created by a generic method call on the certificate manager,
            // which starts the creation wizard with the given usage and working context.
            var methodData = certificateManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GenericMethodAddNewCertificate";
            methodData.Arguments.Add("CertificateUsage", CertificateUsage);
            methodData.Arguments.Add("WorkingContext", ViewWorkingContext);
            //Invokes configobject GenericMethodAddNewCertificate method to trigger AddNewCertificate creation wizard.
            certificateManager.BaseActions.CallMethod(methodData);
            // Reported as succeeded regardless of what the called method did.
            return new CommandResult(CommandReturnCodes.Succeeded);
        }

        /// <summary>
        /// Get the grid selection provider
        /// </summary>
        protected abstract ILocalSelectionProvider GetGridSelectionProvider();

        /// <summary>
        /// Execute method for export certificate command.
        /// </summary>
        /// <param name="selectedBrowsables">selectedBrowsables row of the grid.</param>
        /// <returns>returns the corresponding command execution result.</returns>
        private CommandResult ExecuteExportCommand(IList<IBrowsable> selectedBrowsables)
        {
            SecurityHelper.ExportCertificates(CertificateManagerObject, selectedBrowsables);
            return new CommandResult(CommandReturnCodes.Succeeded);
        }

        /// <summary>
        /// Execute method for add new command.
        /// </summary>
        /// <param name="grid">grid.</param>
        /// <returns>returns the corresponding command execution result.</returns>
        protected abstract CommandResult ExecuteAddNewCommand(IGrid grid);

        /// <summary>
        /// Execute method for delete command.
        /// </summary>
        /// <param name="selectedBrowsables">selectedBrowsables.</param>
        /// <returns>returns the corresponding command execution result.</returns>
        protected abstract CommandResult ExecuteDeleteCommand(IList<IBrowsable> selectedBrowsables);

        /// <summary>
        /// Dispose the internal managed objects
        /// </summary>
        /// <param name="disposing">True/false</param>
        protected override void Dispose(bool disposing)
        {
            // Everything below, including base.Dispose, only runs for explicit disposal; finalizer
            // calls do nothing here.
            if (disposing)
            {
                if (m_OpcUaConfigObject != null)
                {
                    // Unhook before dropping the reference so the config object no longer calls
                    // back into a disposed control.
                    m_OpcUaConfigObject.Events.ObjectChanged -= Events_ObjectChanged;
                    m_OpcUaConfigObject = null;
                }

                m_ViewWorkingContext = null;
                m_PropertyAdapters = null;
                m_CommandRouter = null;
                m_GenericBrowser = null;
                m_CertificateManagerObject = null;
                // The container is disposed before being dropped since it owns the session state
                // provider.
                m_ServiceContainer?.Dispose();
                m_ServiceContainer = null;

                {
                    if (m_ControlCommandMediator != null)
                    {
                        m_ControlCommandMediator.Dispose();
                        m_ControlCommandMediator = null;
                    }
                }

                if (m_OmsInfoPanel != null)
                {
                    m_OmsInfoPanel.Dispose();
                    m_OmsInfoPanel = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Method to set the view read only.
        /// </summary>
        /// <param name="parameters">NameObjectCollection containing object to determine whether initial parameter exist or not.</param>
        private void SetReadOnly(NameObjectCollection parameters)
        {
            // A missing ReadOnly entry leaves IsReadOnlyControl at its current value, false by
            // default.
            object isReadOnlyObj = parameters["ReadOnly"];
            if (isReadOnlyObj != null)
            {
                // Converted with invariant culture so a string value such as "True" parses the
                // same in every locale.
                IsReadOnlyControl = Convert.ToBoolean(isReadOnlyObj, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        ///  Default initializer which is replaced by the UserControl designer (Leave it intact!)
        /// </summary>
        protected virtual void InitializeComponent()
        {
        }
    }
}
