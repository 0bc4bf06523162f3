/*
 * Shows a certificate picker row that lets the user choose or create the certificate whose id is
 * held in a property adapter, for OPC UA server, web server or syslog client use. Initialize reads
 * the config object, working context and read-only flag from its parameters, builds the child
 * controls and registers this control as target for two command ids, add-new and link. Picking a
 * certificate in the object picker sends the link command through the command processor, and that
 * command returns into Execute; a change of the stored id writes the matching certificate back
 * into the picker. An optional certificate type combo box and a warning panel, shown when no
 * master secret is configured and a checked attribute is set, shift the rows downward. Dispose
 * detaches the handlers and releases the child controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging;
using ComboBox = Siemens.Automation.UI.Controls.ComboBox;
using Label = Siemens.Automation.UI.Controls.Label;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using ObjectPicker = Siemens.Automation.FrameApplication.ObjectPicker;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.View
{
    /// <summary>
    /// OpcUaServerCertificate
    /// </summary>
    public class OpcUaServerCertificate : UserControl, ICustomControlInitialize, IServiceProvider, ICommandTarget
    {
        #region Private variables

        /// <summary>
        ///     Controls which are available for OpcUaServerCertificate
        /// </summary>
        private TextBox m_OpcUaServerCertificateTextBox;

        /// <summary>
        /// Label in front of the certificate textbox; its text switches between client and server
        /// wording by m_IsSyslog.
        /// </summary>
        private Label m_OpcUaServerCertificateLabel;
        /// <summary>
        /// Header label placed at 31, 35; OnResize keeps its width at the control width minus 31.
        /// </summary>
        private Label m_OpcUaServerAuthenticationLabel;
        /// <summary>
        /// Created only when the certificate type controller reports types as supported; its
        /// selected index decides whether the certificate textbox is editable.
        /// </summary>
        private ComboBox m_WebServerCertificateTypeComboBox;
        private Label m_WebServerCertificateTypeLabel;
        /// <summary>
        /// Shows the description of the chosen certificate type beneath the combo box.
        /// </summary>
        private Label m_WebServerCertificateTypeInfoLabel;
        /// <summary>
        /// Top panel built from the certificate help image and global security text; resized
        /// together with the control.
        /// </summary>
        private SecuritySettingsInfoPanel m_InfoPanel;
        /// <summary>
        /// Warning panel, created only when no master secret is configured and added to the view
        /// only when IsPmsWarningNeeded is true.
        /// </summary>
        private OmsSecuritySettingsInfoPanel m_OmsInfoPanel;
        /// <summary>
        /// Adapter bound to the certificate textbox through the control facade; its value is the
        /// selected certificate browsable, not the id.
        /// </summary>
        private CertificateObjectPickerAdapter m_OpcUaObjectPickerAdapter;

        /// <summary>
        /// Picker context whose root is a single certificate parent over the PFX certificates of
        /// the certificate manager.
        /// </summary>
        private CertificateObjectPickerContext m_OpcUaObjectPickerContext;

        /// <summary>
        ///     Property Adapter
        /// </summary>
        private IPropertyAdapter m_ServerCertificateIdPropertyAdapter;
        
        /// <summary>
        /// Adapter of the "WebServerCertificateType" property, bound to the combo box; stays null
        /// when certificate types are not supported.
        /// </summary>
        private IPropertyAdapter m_CertificateTypeAdapter;

        /// <summary>
        ///     Config object associated with current control
        /// </summary>
        private IConfigBase m_OpcUaConfigObject;

        /// <summary>
        ///     Working context associated with current control
        /// </summary>
        private IWorkingContext m_ViewWorkingContext;

        /// <summary>
        ///     Certificate Manager Object.
        /// </summary>
        private IConfigBase m_CertificateManagerObject;

        /// <summary>
        ///     Command Router received from WorkingContext.
        /// </summary>
        private ICommandRouter m_CommandRouter;

        /// <summary>
        ///     Control facade of the OpcUaObjectPicker
        /// </summary>
        private IControlFacade m_OpcUaObjectPickerControlFacade;

        /// <summary>
        ///     Usage Of Certificate
        /// </summary>
        private string m_CertificateUsage;

        /// <summary>
        /// Wraps the property container and answers whether this is a web server certificate,
        /// whether types are supported and which type is set.
        /// </summary>
        private WebServertCertificateTypeUtility m_CertificateTypeController;
        /// <summary>
        /// Taken from the "ReadOnly" parameter, false when absent; when true the picker adapter is
        /// made read-only.
        /// </summary>
        private bool m_IsReadOnlyInUMACMode;
        /// <summary>
        /// Name of the bool attribute that decides the warning: "WebServerActive" for web server
        /// certificates, otherwise "OpcUaEnableServer".
        /// </summary>
        private string m_CheckEnabledAttribute;
        /// <summary>
        /// Tooltip objects whose request handlers are detached in Dispose.
        /// </summary>
        private ToolTipInfo m_CertificateIdTipInfo;
        private ToolTipInfo m_CertificateTypeTipInfo;
        /// <summary>
        /// Set before the certificate row is laid out, because
        /// GetOpcUaServerCertificateControlYAxis reads it to pick the row position.
        /// </summary>
        private bool m_IsServerCertificateTypeSupported;
        /// <summary>
        /// Size of the warning panel; its height is also the offset that moves the rows below it
        /// down.
        /// </summary>
        private const int c_OmsWarningMsgHeight = 40;
        private const int c_OmsWarningMsgWidth = 850;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts true and is replaced by IsMasterSecretConfigured while the controls are built;
        /// false makes the picker read-only and creates the warning panel.
        /// </summary>
        private bool m_IsPkiContainerCachedInitialized = true;
        /// <summary>
        /// Pixel positions of the layout; the Y values follow the header, which ends at 70, and the
        /// 40 pixel warning panel that may sit beneath it.
        /// </summary>
        private const int c_OpcUaServerLabelXAxis = 50;
        private const int c_OpcUaServerLabelWidth = 130;
        private const int c_OpcUaServerTextBoxXAxis = 180;
        private const int c_OpcUaServerTextBoxWidth = 200;
        private const int c_WebServerCertificateTypeXAxis = 180;
        private const int c_WebServerCertificateTypeControlDefaultYAxis = 110;
        private const int c_WebServerCertificateTypeInfoLabelControlYAxis = 135;
        private const int c_OpcUaServerCertificateControlYAxis = 170;
        private const int c_OpcUaServerCertificateControlDefaultYAxis = 70;
        /// <summary>
        /// Factory that supplies the help image and texts for the info panel and header label.
        /// </summary>
        private readonly ICertificateHelpFactory m_CertificateHelpFactory;
        /// <summary>
        /// Filled by InitialiseSecuritySettingsLabelDescription; CreateSecurityHeaderLabelControl
        /// reads it later, so that order must hold.
        /// </summary>
        private ICertificateHelpInfo m_CertificateHelpInfo;
        /// <summary>
        /// True when the property container holds "SysLogClientCertificateId"; it selects client
        /// certificate labels and is passed to the help factory and the picker adapter.
        /// </summary>
        private bool m_IsSyslog;

        /// <summary>
        ///     Constructor
        /// </summary>
        internal OpcUaServerCertificate(ICertificateHelpFactory certificateHelpFactory)
        {
            // A null factory is rejected at once, because building the controls calls it without a
            // further check.
            if (certificateHelpFactory == null)
            {
                throw new ArgumentNullException("certificateHelpFactory");
            }
            m_CertificateHelpFactory = certificateHelpFactory;
        }

        /// <summary>
        ///     Gets whether the Control is read only or not
        /// </summary>
        internal bool IsReadOnly
        {
            get
            {
                // True when the config object or the certificate id adapter reports read-only; the
                // adapter must already be set, which Initialize does before anything reads this
                // property.
                return (m_OpcUaConfigObject != null && m_OpcUaConfigObject.IsReadOnly()) ||
                       m_ServerCertificateIdPropertyAdapter.ReadOnly;
            }
        }

        /// <summary>
        ///     Gets whether the controls are enable or disable
        /// </summary>
        internal bool IsAddNewCertificateSupported
        {
            get
            {
                // Always true, so UpdateCommandUI reports both commands as enabled.
                return true;
            }
        }

        /// <summary>
        ///     Gets the CertificateManagerObject.
        /// </summary>
        public IConfigBase CertificateManagerObject
        {
            get
            {
                // Resolved from the config object on first use and cached; a null result is looked
                // up again on every later access.
                if (m_CertificateManagerObject == null)
                {
                    m_CertificateManagerObject = SecurityHelper.GetCertificateManagerObject(m_OpcUaConfigObject);
                }
                return m_CertificateManagerObject;
            }
        }

        /// <summary>
        /// Gets the command router from the service provider.
        /// </summary>
        internal ICommandRouter CommandRouter
        {
            get
            {
                // Loaded lazily through the working context's DLC manager, so the working context
                // must be set before the first access; Dispose unregisters only a router loaded
                // here.
                if (m_CommandRouter == null)
                {
                    m_CommandRouter =
                        m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
                }
                return m_CommandRouter;
            }
        }

        /// <summary>
        /// Initializes the control with the specified property adapters and parameters
        /// </summary>
        /// <param name="propertyContainer">
        /// The instance of IPropertyContianer holding a collection of IPropertyAdapters
        /// </param>
        /// <param name="parameters">
        /// NameObjectCollection list containing the workingcontext and the cpu common config object
        /// </param>
        public void Initialize(IPropertyContainer propertyContainer, NameObjectCollection parameters)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            // The fields are filled first because InitializeComponent and RegisterCommandTarget
            // read them; a missing config object or working context entry leaves the field null.
            m_OpcUaConfigObject = parameters["ConfigObject"] as IConfigBase;
            m_ViewWorkingContext = parameters["WorkingContext"] as IWorkingContext;
            m_IsReadOnlyInUMACMode = (bool)(parameters["ReadOnly"] ?? false);
            m_CertificateTypeController = new WebServertCertificateTypeUtility(propertyContainer);
            // The certificate id adapter is the one for the first property name in the container.
            m_ServerCertificateIdPropertyAdapter = propertyContainer[propertyContainer.Properties.FirstOrDefault()];
            // Throws if the "INITDATA" entry is missing; the text becomes the CertificateUsage
            // argument of the add-new method and is checked when logging.
            m_CertificateUsage = parameters["INITDATA"].ToString();
            
            if (propertyContainer.Properties.Contains("SysLogClientCertificateId"))
            {
                m_IsSyslog= true;
            }

            // Builds the controls in a fixed order: help info and info panel, master secret check,
            // attribute name, picker context, adapter and facade, then header, optional type row,
            // certificate row and warning panel. The header must exist before the warning panel,
            // which is placed at its bottom, and the type-support flag must be set before the
            // certificate row, whose position depends on it.
            InitializeComponent();
            // Uses the CommandRouter getter, which needs the working context set above; without a
            // router nothing is registered.
            RegisterCommandTarget();
            if (m_OpcUaConfigObject != null)
            {
                // Refreshes the textbox state whenever the config object changes; the handler is
                // removed in Dispose.
                m_OpcUaConfigObject.Events.ObjectChanged += Events_ObjectChanged;
            }
        }

        #endregion

        #region Interface Implementation

        #region IServiceProvider Members

        /// <summary>
        /// Provides the working context of the view.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Only the working context is served; every other service type yields null.
            if (serviceType == typeof (IWorkingContext))
            {
                return m_ViewWorkingContext;
            }
            return null;
        }

        #endregion IServiceProvider Members

        #endregion

        #region Interface Implementation

        #region ICommandTarget Members

        /// <summary>
        /// Calling infrastructure to discriminate between received ICommand.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            // Claims only the add-new and link certificate command ids; a null command is not
            // claimed.
            if (command == null)
            {
                return false;
            }
            if (command.CommandID.Equals(
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate")
                ||
                command.CommandID.Equals(
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate")

                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calling infrastructure to update command UI status.
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null || updateUi == null)
            {
                return false;
            }
            // Both ids take their enabled state from IsAddNewCertificateSupported; any other
            // command returns false and is left untouched.
            if (command.CommandID.Equals(
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate") ||
                command.CommandID.Equals(
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate"))
            {
                updateUi.Enabled = IsAddNewCertificateSupported;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calling infrastructure to dicriminate between received ICommand.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            // The result starts as a system error, so a null command or an unknown id returns
            // RcESys.
            var cmdResult = new CommandResult(CommandReturnCodes.RcESys);
            if (command == null)
            {
                return cmdResult;
            }
            switch (command.CommandID)
            {
                case
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate":
                    cmdResult = ExecuteAddNewCertificateCommand();
                    break;
                case
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate":
                    cmdResult = ExecuteLinkCertificateCommand(command, command.CommandObjects);
                    break;
            }
            return cmdResult;
        }

        /// <summary>
        /// Defines how the target behaves with respect to Undo.
        /// </summary>
        /// <param name="command">command object.</param>
        /// <returns>UndoBehavior.No</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Neither command offers undo.
            return TargetUndoBehavior.No;
        }

        /// <summary>
        ///     Get Macro ID for macro recording.
        /// </summary>
        /// <param name="command">command object</param>
        /// <returns>Macro Id</returns>
        public string CreateMacro(ICommand command)
        {
            // No macro id is supplied for either command.
            return null;
        }

        /// <summary>
        ///     Get Description for commands.
        /// </summary>
        /// <param name="command">command object</param>
        /// <param name="simpleDescription">Short description of the command</param>
        /// <param name="detailedDescription">Detailed Description of the command</param>
        /// <param name="tooltipText">Tooltip for the description of command</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // All three outputs start empty so a null or unknown command still leaves them
            // defined.
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
            if (command == null)
            {
                return;
            }
            switch (command.CommandID)
            {
                // Both ids share the add certificate short description; the detailed description
                // and tooltip stay empty.
                case
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate":
                case
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate":
                    simpleDescription = new MultiLanguageString("Text_AddCertificate", typeof (OpcUaResources));
                    break;
            }
        }
        #endregion ICommandTarget Members

        #endregion

        #region private methods

        /// <summary>
        ///     Called when ConfigObject changed.
        ///     Resets the GUI controls in the control.
        /// </summary>
        /// <param name="sender">Config Object</param>
        /// <param name="e">Arguments for Config Object Change</param>
        private void Events_ObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            // Does nothing before the controls are built or after Dispose has cleared the config
            // object.
            if (m_OpcUaServerCertificateTextBox != null && m_OpcUaConfigObject != null)
            {
                // The read-only state is applied first; when the type combo box exists, the
                // type-based state applied next overrides it.
                m_OpcUaServerCertificateTextBox.Enabled = !IsReadOnly;
                m_OpcUaServerCertificateTextBox.ReadOnly = IsReadOnly;
                if (m_WebServerCertificateTypeComboBox != null)
                {
                    EnableWebServerCertificateControl(m_CertificateTypeController.GetCertificateType());
                }
            }
        }

        /// <summary>
        /// Enable Web Server Certificate Control based on the certificate type.
        /// </summary>
        private void EnableWebServerCertificateControl(int webServerCertificateType)
        {
            // Type 2 is the only value that keeps the textbox editable; any other type locks it
            // and clears the picker value.
            if (webServerCertificateType == 2)
            {
                m_OpcUaServerCertificateTextBox.Enabled = true;
                m_OpcUaServerCertificateTextBox.ReadOnly = false;
            }
            else
            {
                m_OpcUaServerCertificateTextBox.Enabled = false;
                m_OpcUaServerCertificateTextBox.ReadOnly = true;
                // If this raises the picker's change event,
                // OpcUaObjectPickerAdapterPropertyChanged returns early on the null value, so no
                // link command follows.
                m_OpcUaObjectPickerAdapter.PropertyValue = null;
            }
        }

        /// <summary>
        ///     Call the LinkCertificates command when new certificate is selected from the certificate configuration editor
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Arguments for Property Adapter Update Event</param>
        private void OpcUaObjectPickerAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The sender is taken as the picker adapter and its value as the chosen certificate
            // browsable; any other value is ignored.
            var selectedBrowsable = (sender as IPropertyAdapter).PropertyValue as IBrowsable;
            if (selectedBrowsable == null)
            {
                return;
            }
            // The link command is sent only when the chosen certificate's OpcCertificateId differs
            // from the stored id, so choosing the current certificate again does nothing.
            if (!selectedBrowsable.PropertyContainer()["OpcCertificateId"].PropertyValue.Equals(
                m_ServerCertificateIdPropertyAdapter.PropertyValue))
            {
                CallLinkCertificateCommand(selectedBrowsable);
            }
        }

        /// <summary>
        ///     Calls the Update certificate method on the certificate manager object
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Arguments for Property Adapter Update Event</param>
        private void ServerCertificateIdPropertyAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Ignored until the picker adapter, its facade and the certificate manager all exist,
            // which is not yet so when InitializeComponent subscribes this handler.
            if (m_OpcUaObjectPickerAdapter == null || CertificateManagerObject == null ||
                m_OpcUaObjectPickerControlFacade == null)
            {
                return;
            }
            // Only a ThinPropertyAdapter sender is handled; the new id text is used to look up the
            // matching certificate for the picker.
            var propertyAdapter = sender as ThinPropertyAdapter;
            if (propertyAdapter != null)
            {
                UpdateObjectPickerAdapter(propertyAdapter.PropertyValue.ToString(),
                    CertificateManagerObject, m_ServerCertificateIdPropertyAdapter, m_OpcUaObjectPickerAdapter);
            }
        }

        /// <summary>
        ///     Register the shipped commands with the CommandService.
        /// </summary>
        private void RegisterCommandTarget()
        {
            // Both ids are registered at the domain-specific routing level.
            if (CommandRouter != null)
            {
                CommandRouter.RegisterCommandTarget(CommandRoutingLevel.DomainSpecific, this,
                    new[]
                    {
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate",
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate"
                    });
            }
        }

        /// <summary>
        /// Updates the certificate adapter values to selected values
        /// </summary>
        /// <param name="id">
        /// Certificate ID
        /// </param>
        private void UpdateCertificatePropertyAdapter(uint id)
        {
            // The id is stored as its decimal text, for example 42 becomes "42", and the picker is
            // then set to the certificate for it.
            var certificateId = id.ToString();
            m_ServerCertificateIdPropertyAdapter.PropertyValue = certificateId;
            UpdateObjectPickerAdapter(certificateId, CertificateManagerObject, m_ServerCertificateIdPropertyAdapter,
                m_OpcUaObjectPickerAdapter);
        }

        /// <summary>
        /// Set the object picker adapter value with the certificate object
        /// </summary>
        /// <param name="id">
        /// Certificate id
        /// </param>
        public static void UpdateObjectPickerAdapter(string id, IConfigBase certificateManagerObject,
            IPropertyAdapter serverCertificateIdPropertyAdapter, IPropertyAdapter opcUaObjectPickerAdapter)
        {
            // Public and static so it works on any manager and adapters passed in; it returns
            // without change when either the manager or the picker adapter is null.
            if (certificateManagerObject == null)
            {
                return;
            }
            if (opcUaObjectPickerAdapter == null)
            {
                return;
            }

            // Fetches the PFX certificates for OPC UA server usage with the id adapter, and the
            // list is disposed when the block ends.
            using (var certificatesList =
                SecurityHelper.GetSpecificCertificates(certificateManagerObject,
                    PkiContainerCacheMethods.CertificateKeyType.Pfx,
                    BusinessLogic.X509Certificate.CertificateUsage.OpcUaServer, serverCertificateIdPropertyAdapter))
            {
                // Only the first browsable in the list is written to the picker; a null or empty
                // list leaves the picker value as it was.
                if (certificatesList != null && certificatesList.Count > 0)
                {
                    foreach (IBrowsable browsable in certificatesList)
                    {
                        opcUaObjectPickerAdapter.PropertyValue = browsable;
                        return;
                    }
                }
            }
        }

        #endregion

        #region Generic commands

        /// <summary>
        /// Execute method for add new certificate command.
        /// </summary>
        private CommandResult ExecuteAddNewCertificateCommand()
        {
            // Runs the generic add-new method on the certificate manager with the usage text, the
            // working context and single-certificate mode.
            var method = CertificateManagerObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GenericMethodAddNewCertificate";
            method.Arguments.Add("CertificateUsage", m_CertificateUsage);
            method.Arguments.Add("WorkingContext", m_ViewWorkingContext);
            method.Arguments.Add("IsSingleCertificate", true);
            // A failed call, a null return value or an id of 0 leaves the stored id unchanged, and
            // the command reports RcEOk in every such case.
            if (CertificateManagerObject.BaseActions.CallMethod(method))
            {
                if (method.ReturnValue != null)
                {
                    var certificateId = (uint) method.ReturnValue;
                    if (certificateId != 0)
                    {
                        // The new id is stored before logging, and the log resolves the
                        // certificate name from that id.
                        UpdateCertificatePropertyAdapter(certificateId);
                        LogAddNewCertificateMessage(certificateId);
                    }
                }
            }
            return new CommandResult(CommandReturnCodes.RcEOk);
        }

        /// <summary>
        /// Log the message entry for add new certificate
        /// </summary>
        /// <param name="certificateId">
        /// Certificate ID
        /// </param>
        private void LogAddNewCertificateMessage(uint certificateId)
        {
            // Logs only for usages containing the OPC UA server or TLS client usage names; other
            // usages add the certificate without a log entry.
            if (m_CertificateUsage.Contains("CertificateUsage_OpcUA_Server") ||
                m_CertificateUsage.Contains("CertificateUsage_TLS_Client"))
            {
                // The name is looked up relative to the parent of the config object, and the entry
                // is written through the certificate log writer resolved from the working context.
                var certificateName = SecurityLoggerHelper.GetCertificateName(certificateId,
                    m_OpcUaConfigObject.GetParent());
                m_ViewWorkingContext.DlcResolver.Get<ISecurityMessageWriter>(
                    "Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.PlcCertificateManager.CertificateLogWriter")
                    .Log("Certificate {0} assigned to OPC UA Server for {1}.", EventType.Information,
                        m_OpcUaConfigObject.ConfigObject, certificateName);
            }
        }

        /// <summary>
        /// Execute method for Link certificate command.
        /// </summary>
        private CommandResult ExecuteLinkCertificateCommand(ICommand command, System.Collections.IList commandObjects)
        {
            // Needs at least one command object, the first taken as the certificate browsable, and
            // a CertificatePropertyAdapter argument; otherwise RcESys is returned.
            if (commandObjects != null && commandObjects.Count > 0)
            {
                var browsable = commandObjects[0] as IBrowsable;
                if (command.Arguments.AllKeys.Any(key => key.Equals("CertificatePropertyAdapter")))
                {
                    var certificatePropertyAdatper =
                        command.Arguments["CertificatePropertyAdapter"] as IPropertyAdapter;
                    // Links the browsable in the Received category with the flag set to true and
                    // the given id adapter.
                    SecurityHelper.LinkCertificates(CertificateManagerObject, browsable,
                        BusinessLogic.X509Certificate.CertificateCategory.Received,
                        true, certificatePropertyAdatper);
                    return new CommandResult(CommandReturnCodes.RcEOk);
                }
            }
            return new CommandResult(CommandReturnCodes.RcESys);
        }

        #endregion

        #region methods

        /// <summary>
        ///     This method request the shared command for Link certificate command.
        /// </summary>
        private void CallLinkCertificateCommand(IBrowsable selectedBrowsable)
        {
            // The same collection is passed when creating the command and as its arguments, so
            // ExecuteLinkCertificateCommand finds the adapter under CertificatePropertyAdapter.
            var certificatePropertyAdapter = new NameObjectCollection();
            if (m_ServerCertificateIdPropertyAdapter != null)
            {
                certificatePropertyAdapter.Add("CertificatePropertyAdapter", m_ServerCertificateIdPropertyAdapter);
            }
            // The command processor is loaded for this one call and unloaded after it; if it
            // cannot be loaded, nothing happens.
            var processor = m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            // Get Command Linkcertificate from the command processor
            if (processor != null)
            {
                ICommand command = processor.CreateCommand(
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate",
                    new[] { certificatePropertyAdapter });
                command.WorkingContext = m_ViewWorkingContext;
                command.CommandObjects = new List<IBrowsable> {selectedBrowsable};
                command.Arguments = certificatePropertyAdapter;
                var commandResult = processor.Execute(command);
                // On success the id is read from the adapter after the command ran and converted
                // to uint for the log.
                if (commandResult.CommandResult.ReturnCode == CommandReturnCodes.RcEOk)
                {
                    LogCallLinkCertificateMessage(Convert.ToUInt32(m_ServerCertificateIdPropertyAdapter.PropertyValue));
                }
                m_ViewWorkingContext.DlcManager.Unload(processor as IDlc);
            }
        }

        /// <summary>
        /// Logs call link certificate information 
        /// </summary>
        /// <param name="certificateId">
        /// Certificate ID
        /// </param>
        private void LogCallLinkCertificateMessage(uint certificateId)
        {
            // Only the ServerCertificateId property is logged; adapters with other property names
            // are linked without a log entry.
            if (m_ServerCertificateIdPropertyAdapter.PropertyName.Equals("ServerCertificateId"))
            {
                // Unlike the add-new log, the name is resolved against the certificate manager
                // object.
                var certificateName = SecurityLoggerHelper.GetCertificateName(certificateId,
                    CertificateManagerObject);
                m_ViewWorkingContext.DlcResolver.Get<ISecurityMessageWriter>(
                    "Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.PlcCertificateManager.CertificateLogWriter")
                    .Log("Certificate {0} assigned to OPC UA Server for {1}.", EventType.Information,
                        m_OpcUaConfigObject.ConfigObject, certificateName);
            }
        }

        /// <summary>
        ///     Called when control is resized.
        /// </summary>
        /// <param name="e">arguments</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Both widths follow the control with a 31 pixel inset matching the header's left
            // position; a 600 pixel wide control gives 569.
            if (m_OpcUaServerAuthenticationLabel != null)
            {
                m_OpcUaServerAuthenticationLabel.Width = Width - 31;
            }
            if (m_InfoPanel != null)
            {
                m_InfoPanel.Width = Width - 31;
            }
        }

        /// <summary>
        ///     Checks whether the master secret is configured on the CPU.
        /// </summary>
        /// <returns>true if configured or no CPU is found</returns>
        private bool IsMasterSecretConfigured()
        {
            // Calls the master secret method on the CPU found from the config object; when no CPU
            // is found or the call fails, true is returned, so no warning is built and the picker
            // is not locked for this reason.
            var cpuCommon = SecurityHelper.GetCpuCommon(m_OpcUaConfigObject.CoreObject);
            if (cpuCommon != null)
            {
                var cpuConfigObject = cpuCommon.GetConfigObject();
                var method = cpuConfigObject.HwcnBasicsFacade.CreateMethodData();
                method.Name = "MasterSecretConfiguredGenericMethod";
                if (cpuConfigObject.BaseActions.CallMethod(method))
                {
                    return (bool) method.ReturnValue;
                }
            }
            return true;
        }

        /// <summary>
        ///     Destroys the control
        /// </summary>
        /// <param name="disposing">flag to check if control has to be destroyed</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup detaches every handler this control added, disposes its child
            // controls and drops its references.
            if (disposing == true)
            {
                // Only a router that was already loaded during registration is unregistered here.
                m_CommandRouter?.UnregisterCommandTarget(this);
                if (m_OpcUaConfigObject != null)
                {
                    // Removing this handler stops config changes from reaching a disposed control.
                    m_OpcUaConfigObject.Events.ObjectChanged -= Events_ObjectChanged;
                    m_OpcUaConfigObject = null;
                }
                if (m_ServerCertificateIdPropertyAdapter != null)
                {
                    m_ServerCertificateIdPropertyAdapter.PropertyChanged -=
                        ServerCertificateIdPropertyAdapterPropertyChanged;
                    m_ServerCertificateIdPropertyAdapter = null;
                }
                if (m_InfoPanel != null)
                {
                    m_InfoPanel.Dispose();
                    m_InfoPanel = null;
                }
                
                if (m_OmsInfoPanel != null)
                {
                    m_OmsInfoPanel.Dispose();
                    m_OmsInfoPanel = null;
                }
   
                if (m_OpcUaServerCertificateTextBox != null)
                {
                    m_OpcUaServerCertificateTextBox.Dispose();
                    m_OpcUaServerCertificateTextBox = null;
                }
                if (m_WebServerCertificateTypeComboBox != null)
                {
                    m_WebServerCertificateTypeComboBox.Dispose();
                    m_WebServerCertificateTypeComboBox = null;
                }
                if (m_WebServerCertificateTypeLabel != null)
                {
                    m_WebServerCertificateTypeLabel.Dispose();
                    m_WebServerCertificateTypeLabel = null;
                }
                if (m_WebServerCertificateTypeInfoLabel != null)
                {
                    m_WebServerCertificateTypeInfoLabel.Dispose();
                    m_WebServerCertificateTypeInfoLabel = null;
                }
                // The picker adapter is only unhooked here, not disposed; its reference is cleared
                // further down.
                if (m_OpcUaObjectPickerAdapter != null)
                {
                    m_OpcUaObjectPickerAdapter.PropertyChanged -= OpcUaObjectPickerAdapterPropertyChanged;
                }
                if (m_CertificateIdTipInfo != null)
                {
                    m_CertificateIdTipInfo.ToolTipInfoRequest -= OnCertificateIdToolTipInfoRequest;
                    m_CertificateIdTipInfo = null;
                }
                if (m_CertificateTypeTipInfo != null)
                {
                    m_CertificateTypeTipInfo.ToolTipInfoRequest -= OnCertificateTypeToolTipInfoRequest;
                    m_CertificateTypeTipInfo = null;
                }
                if (m_WebServerCertificateTypeComboBox != null)
                {
                    m_WebServerCertificateTypeComboBox.SelectedIndexChanged -= WebServerSecurityCertificateTypeComboBox_SelectedIndexChanged;
                }
                if (m_ServerCertificateIdPropertyAdapter != null)
                {
                    m_ServerCertificateIdPropertyAdapter.PropertyChanged -=
                        ServerCertificateIdPropertyAdapterPropertyChanged;
                }
                if (m_OpcUaServerCertificateLabel != null)
                {
                    m_OpcUaServerCertificateLabel.Dispose();
                    m_OpcUaServerCertificateLabel = null;
                }
                if (m_OpcUaServerAuthenticationLabel != null)
                {
                    m_OpcUaServerAuthenticationLabel.Dispose();
                    m_OpcUaServerAuthenticationLabel = null;
                }

                if (m_OpcUaObjectPickerControlFacade != null)
                {
                    m_OpcUaObjectPickerControlFacade.Dispose();
                    m_OpcUaObjectPickerControlFacade = null;
                }
                // The remaining references are cleared last; none of these objects is disposed
                // here.
                m_OpcUaObjectPickerAdapter = null;
                m_OpcUaObjectPickerContext = null;
                m_ViewWorkingContext = null;
                m_CertificateManagerObject = null;
                m_CommandRouter = null;
                m_CertificateUsage = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Initializes Component and Adds Control to View
        /// </summary>
        private void InitializeComponent()
        {

            SuspendLayout();
            var descriptionForContentPanel = InitialiseSecuritySettingsLabelDescription();
            m_InfoPanel = new SecuritySettingsInfoPanel(m_OpcUaConfigObject, descriptionForContentPanel);
            m_IsPkiContainerCachedInitialized = IsMasterSecretConfigured();
            
            //Create instances
            m_OpcUaServerCertificateTextBox = new TextBox();
            m_OpcUaServerCertificateLabel = new Label();
            m_OpcUaServerAuthenticationLabel = new Label();
            m_OpcUaObjectPickerContext = new CertificateObjectPickerContext();
            m_CheckEnabledAttribute = m_CertificateTypeController.IsWebServerCertificate()
                ? "WebServerActive"
                : "OpcUaEnableServer";

            m_ServerCertificateIdPropertyAdapter.PropertyChanged +=
                ServerCertificateIdPropertyAdapterPropertyChanged;

            var objectPickerParentBrowsables = new BrowsableCollection();
            var certificateParentBrowsable = new CertificateParentBrowsable(CertificateManagerObject);
            certificateParentBrowsable.CertificateKey = PkiContainerCacheMethods.CertificateKeyType.Pfx;
            objectPickerParentBrowsables.Add(certificateParentBrowsable);

            m_OpcUaObjectPickerContext.RootObjectCollection = objectPickerParentBrowsables;

            m_OpcUaObjectPickerContext.SetGenericBrowserListViewScopes(new[] {"RootBrowsable", "AllChilds"});
            m_OpcUaObjectPickerContext.EnableShowProperties = true;
            m_OpcUaObjectPickerContext.CustomNameColumnInfo = new CertificateNameColumnInfoService();
            m_OpcUaObjectPickerContext.TreeBrowsingContext =
                new BrowsingContext("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificateBrowser",
                    new[] {"RootBrowsable"});
            ObjectPicker.CreateNewObjectInfo objectPickerCreateNewObjectInfo =
                new ObjectPicker.CreateNewObjectInfo(
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables.CertificateParentBrowsable",
                    new MultiLanguageString("Add New Certificate"),
                    "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate");
            objectPickerCreateNewObjectInfo.ExplicitCommandObject = certificateParentBrowsable;
            objectPickerCreateNewObjectInfo.ProvideCommandObject = true;
            m_OpcUaObjectPickerContext.NewOptions = new ObjectPicker.ObjectPickerNewOption(true,
                new[] {objectPickerCreateNewObjectInfo});
            m_OpcUaObjectPickerContext.TreeOptions = ObjectPicker.ObjectPickerTreeOption.ShowTreeNever;

            m_OpcUaObjectPickerAdapter = new CertificateObjectPickerAdapter("OpcUaServerCertificate",
                m_OpcUaObjectPickerContext, this, m_ServerCertificateIdPropertyAdapter, m_IsSyslog);
            m_OpcUaObjectPickerAdapter.PropertyChanged += OpcUaObjectPickerAdapterPropertyChanged;
            m_OpcUaObjectPickerAdapter.ReadOnly = m_IsReadOnlyInUMACMode || IsReadOnly || !m_IsPkiContainerCachedInitialized;

            var serviceProvider = new ServiceContainer();
            serviceProvider.AddService(typeof (IWorkingContext), m_ViewWorkingContext);
            m_OpcUaObjectPickerControlFacade =
                ViewAdapter.ControlFacadeFactory(m_OpcUaServerCertificateTextBox, m_OpcUaObjectPickerAdapter, serviceProvider);
            m_OpcUaObjectPickerControlFacade.Adapter = m_OpcUaObjectPickerAdapter;

            CreateSecurityHeaderLabelControl();
            if (m_CertificateTypeController.IsCertificateTypeSupported())
            {
                m_IsServerCertificateTypeSupported = true;
                CreateCertificateTypeControl();
            }
            CreateServerCertificateControl();
            if (!m_IsPkiContainerCachedInitialized)
            {
                CreateOmsWarningMessage();
            }

            var toolTipLabelCertificateId = m_IsSyslog ? "Text_ClientCertificateLabel" : "Text_ServerCertificateLabel";
            m_CertificateIdTipInfo = AddToolTipToControl(m_OpcUaObjectPickerAdapter, m_OpcUaServerCertificateTextBox, OnCertificateIdToolTipInfoRequest, toolTipLabelCertificateId);
            m_CertificateTypeTipInfo = AddToolTipToControl(m_CertificateTypeAdapter, m_WebServerCertificateTypeComboBox, OnCertificateTypeToolTipInfoRequest, "Text_ServerCertificateTypeLabel");

            Controls.Add(m_InfoPanel);
            Controls.Add(m_OpcUaServerAuthenticationLabel);
            if (IsPmsWarningNeeded())
            {
                Controls.Add(m_OmsInfoPanel);
            }
            Controls.Add(m_OpcUaServerCertificateLabel);
            Controls.Add(m_OpcUaServerCertificateTextBox);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            ResumeLayout(false);
        }

        /// <summary>
        /// Asks the help factory for help info with the syslog flag and false, keeps it for the
        /// header label, and returns its image and global security text as the info panel
        /// description.
        /// </summary>
        private SecuritySettingsLabelDescription InitialiseSecuritySettingsLabelDescription()
        {
            m_CertificateHelpInfo = m_CertificateHelpFactory.GetCertificateHelp(m_OpcUaConfigObject, m_IsSyslog, false);
            var labelDescription = new SecuritySettingsLabelDescription();
            labelDescription.Image = m_CertificateHelpInfo.Image;
            labelDescription.DescriptionText = m_CertificateHelpInfo.ServerCertificateGlobalSecurityLabel;
            return labelDescription;
        }

        private bool IsPmsWarningNeeded()
        {
            // Reads the bool attribute named by m_CheckEnabledAttribute, defaulting to false; with
            // the non-short-circuit operator it is read every time, and the warning is needed only
            // when the master secret is missing and the attribute is true.
            bool isPMSCheckEnabled =
                    m_OpcUaConfigObject.ConfigObject.AttributeAccess.GetAnyAttribute<bool>(m_CheckEnabledAttribute,
                        new AttributeAccessCode(), false);
            return !m_IsPkiContainerCachedInitialized & isPMSCheckEnabled;
        }

        private void CreateOmsWarningMessage()
        {
            // Display panel for PMS Check warning
            IConfigBase cpuObjectWrapper =
                SecurityHelper.GetCpuCommon(m_OpcUaConfigObject.CoreObject).GetConfigObject();

            if (cpuObjectWrapper != null)
            {
                // The warning text depends on whether this is a web server certificate, and the
                // panel sits right under the header label, whose bottom is 35 + 35 = 70.
                m_OmsInfoPanel = new OmsSecuritySettingsInfoPanel(m_ViewWorkingContext, cpuObjectWrapper,
                    (new MultiLanguageString(m_CertificateTypeController.IsWebServerCertificate()
                                ? "Text_WebServerPMSWarningLabel"
                                : "Text_OpcUaPMSWarningLabel", typeof (OpcUaResources)).ToString()));

                m_OmsInfoPanel.Location = new Point(0, m_OpcUaServerAuthenticationLabel.Bottom);
                m_OmsInfoPanel.Width = c_OmsWarningMsgWidth;
                m_OmsInfoPanel.Height = c_OmsWarningMsgHeight;
            }
        }

        /// <summary>
        ///     Create the Label for Security Header on the control
        /// </summary>
        private void CreateSecurityHeaderLabelControl()
        {
            // Header text comes from the help info; the label starts at 31, 35 with height 35, so
            // it ends at 70, where the warning panel or the first row begins.
            m_OpcUaServerAuthenticationLabel.Name = "m_OpcUaServerAuthenticationLabel";
            m_OpcUaServerAuthenticationLabel.Text = m_CertificateHelpInfo.ServerCertificateDescription;
            m_OpcUaServerAuthenticationLabel.Location = new Point(31, 35);
            m_OpcUaServerAuthenticationLabel.Width = 400;
            m_OpcUaServerAuthenticationLabel.LabelLines = LabelLine.DownLine;
            m_OpcUaServerAuthenticationLabel.Height = 35;
        }

        private void CreateCertificateTypeControl()
        {
            // Builds the certificate type label, combo box and info label, binds the combo box to
            // the WebServerCertificateType adapter and adds all three through the DPI helper
            // instead of Controls.Add.
            m_WebServerCertificateTypeComboBox = new ComboBox();
            m_WebServerCertificateTypeLabel = new Label();
            m_WebServerCertificateTypeInfoLabel = new Label();
            m_WebServerCertificateTypeLabel.Name = "m_OpcUaWebServerSecurityCertificateTypeLabel";
            m_WebServerCertificateTypeLabel.Text =
                new MultiLanguageString("Text_ServerCertificateTypeLabel", typeof (OpcUaResources)).
                    ToString();
            m_WebServerCertificateTypeLabel.Location = new Point(81, GetWebServerCertificateTypeControlYAxis());
            m_WebServerCertificateTypeLabel.Width = 100;

            m_WebServerCertificateTypeComboBox.Name = "m_OpcUaWebServerSecurityCertificateTypeComboBox";
            m_WebServerCertificateTypeComboBox.AccessibleName = "OpcUaWebServerSecurityCertificateTypeComboBox";
            m_WebServerCertificateTypeComboBox.Location = new Point(c_WebServerCertificateTypeXAxis,
                GetWebServerCertificateTypeControlYAxis());
            m_WebServerCertificateTypeComboBox.Width = c_OpcUaServerTextBoxWidth;
            m_WebServerCertificateTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The combo box starts without a selection before the adapter is bound.
            m_WebServerCertificateTypeComboBox.SelectedIndex = -1;

            ComboBoxFacade certificateTypeFacade = new ComboBoxFacade(m_WebServerCertificateTypeComboBox);
            m_CertificateTypeAdapter = m_CertificateTypeController.GetPropertyAdapter("WebServerCertificateType");
            certificateTypeFacade.Adapter = m_CertificateTypeAdapter;
            // Type changes update the info label and empty the textbox for any index but 2.
            m_WebServerCertificateTypeComboBox.SelectedIndexChanged += WebServerSecurityCertificateTypeComboBox_SelectedIndexChanged;

            m_WebServerCertificateTypeInfoLabel.Name = "m_OpcUaWebServerSecurityCertificateTypeInfoLabel";
            m_WebServerCertificateTypeInfoLabel.Text =
                GetWebServerCertificateTypeDescription(m_CertificateTypeController.GetCertificateType());
            m_WebServerCertificateTypeInfoLabel.Location = new Point(c_OpcUaServerTextBoxXAxis, GetWebServerCertificateTypeInfoLabelControlYAxis());
            m_WebServerCertificateTypeInfoLabel.Width = 800;

            DpiAwarenessHelper.AddControl(this, m_WebServerCertificateTypeComboBox);
            DpiAwarenessHelper.AddControl(this, m_WebServerCertificateTypeLabel);
            DpiAwarenessHelper.AddControl(this, m_WebServerCertificateTypeInfoLabel);
        }

        private int GetWebServerCertificateTypeControlYAxis()
        {
            // The type row Y is 70 without the warning and 110 with it, the 40 pixel panel lying
            // between.
            if (!IsPmsWarningNeeded())
            {
                return c_OpcUaServerCertificateControlDefaultYAxis;
            }
             return  c_WebServerCertificateTypeControlDefaultYAxis;
        }

        private int GetWebServerCertificateTypeInfoLabelControlYAxis()
        {
            // The info label sits 25 pixels below the type row: 95 without the warning, 135 with
            // it.
            if(!IsPmsWarningNeeded()) 
            {
                return 95;
            }
            return c_WebServerCertificateTypeInfoLabelControlYAxis;
        }


        private void WebServerSecurityCertificateTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is read from the combo box; for any index but 2 the textbox text is
            // emptied, in line with the locked state EnableWebServerCertificateControl gives those
            // types.
            int webServerCertificateType = (sender as ComboBox).SelectedIndex;
            m_WebServerCertificateTypeInfoLabel.Text = GetWebServerCertificateTypeDescription(webServerCertificateType);
            if (webServerCertificateType != 2)
            {
                m_OpcUaServerCertificateTextBox.Text = string.Empty;
            }
        }

        private string GetWebServerCertificateTypeDescription(int webServerCertificateType)
        {
           // Index 0 has no description, 1 has the hardware-generated text, and every other value,
           // including 2 and -1, gets the software-downloaded text.
           if (webServerCertificateType == 0)
           {
                return string.Empty;
           }
            else if(webServerCertificateType == 1)
            {
                return (new MultiLanguageString("Text_HardwareGeneratedCertificateTypeLabel",typeof (OpcUaResources)).ToString());
            }
            else
            {
                return (new MultiLanguageString("Text_SoftwareDownlodedCertificateTypeLabel", typeof(OpcUaResources)).ToString());
            }
        }



        /// <summary>
        ///     Create the Label And Textbox for Server Certificate on the control
        /// </summary>
        private void CreateServerCertificateControl()
        {
            // Puts the label and textbox on the same row, then sets the picker to the certificate
            // for the stored id; when types are supported, the current type decides whether the
            // textbox is editable.
            m_OpcUaServerCertificateLabel.Name = "m_OpcUaServerCertificateLabel";
            var toolTipLabel = m_IsSyslog ? "Text_ClientCertificateLabel" : "Text_ServerCertificateLabel";
            m_OpcUaServerCertificateLabel.Text =
                new MultiLanguageString(toolTipLabel, typeof (OpcUaResources)).ToString();
            m_OpcUaServerCertificateLabel.Location = new Point(c_OpcUaServerLabelXAxis, GetOpcUaServerCertificateControlYAxis());
            m_OpcUaServerCertificateLabel.Width = c_OpcUaServerLabelWidth;

            m_OpcUaServerCertificateTextBox.Name = "m_OpcUaServerCertificateTextbox";
            m_OpcUaServerCertificateTextBox.AccessibleName = "OpcUaServerCertificateTextbox";
            m_OpcUaServerCertificateTextBox.Location = new Point(c_OpcUaServerTextBoxXAxis, GetOpcUaServerCertificateControlYAxis());
            m_OpcUaServerCertificateTextBox.Width = c_OpcUaServerTextBoxWidth;
            // The picker adapter has to exist by now, since UpdateObjectPickerAdapter returns
            // without change when it is null.
            UpdateObjectPickerAdapter(m_ServerCertificateIdPropertyAdapter.PropertyValue.ToString(),
                CertificateManagerObject,
                m_ServerCertificateIdPropertyAdapter, m_OpcUaObjectPickerAdapter);

            if (m_CertificateTypeController.IsCertificateTypeSupported())
            {
                EnableWebServerCertificateControl(m_CertificateTypeController.GetCertificateType());
            }
        }

        private int GetOpcUaServerCertificateControlYAxis()
        {
             // Worked values: with the type row, 130 without the warning and 170 with it; without
             // the type row, 70 or 70 + 40 = 110.
             int warningHeightIfPmsWarningNeeded = IsPmsWarningNeeded() ? c_OmsWarningMsgHeight : 0;
            if (m_IsServerCertificateTypeSupported)
            {
                if (!IsPmsWarningNeeded())
                {
                    return  c_OpcUaServerLabelWidth ;
                }
                return c_OpcUaServerCertificateControlYAxis;
            }
            return c_OpcUaServerCertificateControlDefaultYAxis + warningHeightIfPmsWarningNeeded;
        }

        private static ToolTipInfo AddToolTipToControl(IPropertyAdapter propertyAdapter, Control control, EventHandler<ToolTipInfoEventArgs> eventHandler, string toolTipLabel)
        {
            // The tooltip text is the resource string with trailing colons removed, so a label
            // text ending in ':' shows without it.
            var tipInfo = new ToolTipInfo((new MultiLanguageString(toolTipLabel, typeof(OpcUaResources)).ToString().TrimEnd(':')) ?? string.Empty);
            // Connects the tooltip to the control and hooks the request handler, which fills in
            // the cascaded part on demand.
            tipInfo.AutoConnect(control);
            tipInfo.ToolTipInfoRequest += eventHandler;
            return tipInfo;
        }

        private void OnCertificateIdToolTipInfoRequest(object sender, ToolTipInfoEventArgs e)
        {
            // The cascaded tip source comes from the picker adapter's tooltip service; if it
            // offers none, only the plain text tip is shown.
            RedrareNorolTip(m_OpcUaObjectPickerAdapter.GetService(typeof(IToolTipServiceProvider)) as IToolTipServiceProvider, m_CertificateIdTipInfo);
        }

        private void OnCertificateTypeToolTipInfoRequest(object sender, ToolTipInfoEventArgs e)
        {
            // Built on every tooltip request, but RedrareNorolTip keeps the first cascaded tip it
            // resolves.
            var tooltipSupport = new ServerCertificateTooltipSupport("Text_ServerCertificateTypeLabel", "1461");
            RedrareNorolTip(tooltipSupport, m_CertificateTypeTipInfo);
        }

        private static void RedrareNorolTip(IToolTipServiceProvider tooltipSupport, ToolTipInfo toolTipInfo)
        {
            // Once a cascaded tip is set it is kept, so later requests return at once.
            if (toolTipInfo.CascadedTipInfo != null)
            {
                return;
            }
            if (tooltipSupport == null)
            {
                return;
            }
            // Only text that looks like XML is parsed into a cascading tooltip, combined with the
            // provider's image streams.
            var toolTipText = (tooltipSupport?.MultiLanguageCascadedInfo)?.ToString() ?? string.Empty;
            if (!toolTipText.IsLikeXml())
            {
                return;
            }
            TipInfo tipInfo = TipInfoFactory.CreateTipInfo(toolTipText.CreateFromXml<CascadingToolTip>(),
                tooltipSupport?.ImageStreams);
            toolTipInfo.CascadedTipInfo = tipInfo;
        }

        #endregion
    }
}
