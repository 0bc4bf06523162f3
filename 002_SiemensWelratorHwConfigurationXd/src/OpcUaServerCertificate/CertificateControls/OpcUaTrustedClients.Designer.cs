#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Grid = Siemens.Automation.UI.Controls.Grid.Grid;
using Label = Siemens.Automation.UI.Controls.Label;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls
{
    /// <summary>
    /// This field contains the Browsable grid for displaying
    /// the OPC UA certificates
    /// </summary>
    public class OpcUaTrustedClients : CertificateClientsBase
    {
        #region Constants

        /// <summary>
        /// UMC trusted certificate data member name
        /// </summary>
        private const string c_UmcTrustedCertificateIds = "UmcTrustedCertificateIds";

        #endregion

        #region Fields

        /// <summary>
        /// Field to contain the certificate grid service object
        /// </summary>
        private CertificateGridController m_CertificateGridService;

        /// <summary>
        ///  This field contains the Browsable grid for displaying
        ///  the OPC UA certificates
        /// </summary>
        private Grid m_BrowsableGrid;

        /// <summary>
        /// Field contains the Certificate Id property adapter,
        /// used in retrieving the Certificate Ids from the register
        /// </summary>
        private IPropertyAdapter m_ServerCertificateIdsPropertyAdapter;

        /// <summary>
        /// Field contains Text for Client informational label
        /// </summary>
        private Label m_TrustedClientLabel;

        /// <summary>
        /// Informational label panel comprising of image and the text label
        /// </summary>
        private SecuritySettingsInfoPanel m_InfoPanel;

        /// <summary>
        /// Field contains AutoAcceptClient checkbox displayed with Trusted Client tab
        /// </summary>
        private CheckBox m_AutoAcceptClient;

        /// <summary>
        /// Field contains AutoAcceptClient property adapter, bound to the AutoAcceptClient checkbox
        /// </summary>
        private IPropertyAdapter m_AutoAcceptClientPropertyAdapter;

        /// <summary>
        /// Field contains localized string for Id Column
        /// </summary>
        private MultiLanguageString m_IdToolTipText;

        /// <summary>
        /// Field contains localized string for Applicant Column
        /// </summary>
        private MultiLanguageString m_ApplicantToolTipText;

        /// <summary>
        /// Field contains localized string for Issuer Column
        /// </summary>
        private MultiLanguageString m_IssuerToolTipText;

        /// <summary>
        /// Field contains localized string for ValidTo Column
        /// </summary>
        private MultiLanguageString m_ValidToToolTipText;

        /// <summary>
        /// Field contains localized string for AutoAcceptClient CheckBox
        /// </summary>
        private MultiLanguageString m_AutoAcceptClientCheckBoxToolTipText;

        /// <summary>
        /// Field contains iconless tooltip
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Certificate HelpFactory informaion
        /// </summary>
        private readonly ICertificateHelpFactory m_CertificateHelpFactory;

        /// <summary>
        /// Field contain current SysLog status
        /// </summary>
        private bool m_IsSyslog = false;

        /// <summary>
        /// Field contain current UMC status
        /// </summary>
        private bool m_UmcTrustedCertificate = false;

        /// <summary>
        /// The error provider view under which this control is embedded
        /// </summary>
        private ErrorProvider m_ErrorProvider;

        /// <summary>
        /// Certificate help info
        /// </summary>
        private ICertificateHelpInfo m_CertificateHelpInfo;

        /// <summary>
        /// Field contains Client Help Label from the Resource file
        /// </summary>
        private string TrustedClientLabel
        {
            get
            {
                return m_CertificateHelpInfo.TrustedClientDescription;
            }
        }

        #endregion
        #region Fields

        /// <summary>
        /// Array of commands IDs that need to register
        /// to Trusted Client Tab
        /// </summary>
        internal string[] CommandIdsTobeRegistered
        {
            get
            {
                return new string[] { "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew",
                                      "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate",
                                      "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate",
                                      "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate",
                                      "Common.Delete"
                };
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor for OpcUaTrustedClients
        /// </summary>
        public OpcUaTrustedClients()
        {
            CertificateCategory = CertificateCategory.TrustedClient;
        }

        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// Method to check whether this object is responsible for the command that should be executed
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns>
        /// <c>true</c> if the provided command is handled by this object, <c>false</c> otherwise
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                return false;
            }
            string commandId = command.CommandID;
            if (commandId == "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew" ||
                commandId == "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate" ||
                commandId == "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate" ||
                commandId == "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate" ||
                commandId == "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate" ||
                commandId == "Common.Delete")
            {
                if ((m_BrowsableGrid as ContainerControl).ActiveControl != null)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Virtual method to check the states of the Certificate grid object
        /// </summary>
        /// <param name="configObject">The config object</param>
        protected override void CheckGridStatusOnline(IConfigBase configObject)
        {
            if ((m_BrowsableGrid != null) && (configObject != null))
            {
                m_BrowsableGrid.Enabled = !configObject.IsReadOnly() && !m_ServerCertificateIdsPropertyAdapter.ReadOnly;

                if (m_AutoAcceptClientPropertyAdapter != null)
                {
                    m_AutoAcceptClient.Enabled = !m_AutoAcceptClientPropertyAdapter.ReadOnly;
                }
            }
        }

        /// <summary>
        /// Method responsible for adding a new certificate to the browser
        /// </summary>
        /// <param name="grid">The grid</param>
        /// <returns>
        /// A command result whether the execution was Success / Failed / Canceled
        /// </returns>
        protected override CommandResult ExecuteAddNewCommand(IGrid grid)
        {
            return m_CertificateGridService.ExecuteAddNewCommand();
        }

        /// <summary>
        /// Method responsible for deleting the selected certificate from the browser
        /// </summary>
        /// <param name="selectedBrowsables">List of selected objects</param>
        /// <returns>
        /// A command result whether the execution was Success or Failure
        /// </returns>
        protected override CommandResult ExecuteDeleteCommand(IList<IBrowsable> selectedBrowsables)
        {
            if (selectedBrowsables == null)
            {
                throw new ArgumentNullException("selectedBrowsables", @"The selectedBrowsables parameter cannot be null.");
            }

            m_CertificateGridService.ExecuteDeleteCommand(selectedBrowsables);
            SecurityHelper.DeleteCertificates(CertificateManagerObject, selectedBrowsables, m_ServerCertificateIdsPropertyAdapter, false, CertificateCategory);
            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <summary>
        /// Method to register these events only when the tab page
        /// gets selected
        /// </summary>
        protected override void RegisterCommandTarget()
        {
            if (CommandRouter != null)
            {
                CommandRouter.RegisterCommandTarget(CommandRoutingLevel.AreaLogic,
                                                    this,
                                                    CommandIdsTobeRegistered);
            }
        }

        /// <summary>
        /// Overridden to resize the certificate grid whenever
        /// host browser's bounds get changed.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (m_TrustedClientLabel != null)
            {
                // Adjust width, width must be less than the width of Opc ua client panel.
                m_TrustedClientLabel.Width = this.Width - 31;
            }
            if (m_InfoPanel != null)
            {
                // Adjust width, width must be less than the width of Opc ua client panel.
                m_InfoPanel.Width = this.Width - 31;
            }
            if (m_BrowsableGrid != null)
            {
                m_BrowsableGrid.Width = this.Width;
            }
        }

        #endregion

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Construction of uac trusted client window.
        /// </summary>
        /// <param name="certificateHelpFactory">Client Help Factory informaion</param>
        internal OpcUaTrustedClients(ICertificateHelpFactory certificateHelpFactory)
        {
            if (certificateHelpFactory == null)
            {
                throw new ArgumentNullException("certificateHelpFactory");
            }
            m_CertificateHelpFactory = certificateHelpFactory;
        }

        /// <summary>
        /// Method to get the SubViewId associated with the Certificate Grid page.
        /// </summary>
        protected override string SubViewId
        {
            get { return "OpcUaTrustedClientSubViewId"; }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Override the Dispose method
        /// </summary>
        /// <param name="disposing">true for dispose, false otherwise</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_TrustedClientLabel != null)
                {
                    m_TrustedClientLabel.Dispose();
                    m_TrustedClientLabel = null;
                }
                if (m_InfoPanel != null)
                {
                    m_InfoPanel.Dispose();
                    m_InfoPanel = null;
                }
                if (m_AutoAcceptClient != null)
                {
                    m_AutoAcceptClient.Dispose();
                    m_AutoAcceptClient = null;
                }
                if (m_CertificateGridService != null)
                {
                    m_CertificateGridService.DuplicateCertificateAdded -= m_CurrentCertificateService_DuplicateCertificateAdded;
                    m_CertificateGridService.Dispose();
                    m_CertificateGridService = null;
                }

                // Dispose the error provider
                if (m_ErrorProvider != null)
                {
                    m_ErrorProvider.Dispose();
                    m_ErrorProvider = null;
                }

                // Dispose the Tooltip providers
                if (m_TipInfoProvider != null)
                {
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }

                if (m_BrowsableGrid != null)
                {
                    m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= OnToolTipRequest;
                    m_BrowsableGrid.Dispose();
                    m_BrowsableGrid = null;
                }

                m_IdToolTipText = null;
                m_ApplicantToolTipText = null;
                m_IssuerToolTipText = null;
                m_ValidToToolTipText = null;
                m_AutoAcceptClientCheckBoxToolTipText = null;
                CommandRouter?.UnregisterCommandTarget(this);

                // dispose all the resources
                base.Dispose(disposing);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Initializes the designer components
        /// </summary>
        protected override void InitializeComponent()
        {
            bool autoAcceptClientCheckBox = true; // AutoAcceptClient default will be true

            this.SuspendLayout();
            // Set the Trusted Client page type
            CertificateCategory = CertificateCategory.TrustedClient;

            m_TrustedClientLabel = new Label();
            m_AutoAcceptClient = new CheckBox();
            m_ServerCertificateIdsPropertyAdapter = PropertyAdapters.Where(property => property.PropertyName.Equals("TrustedClientCertificatesIds")).FirstOrDefault();
            m_AutoAcceptClientPropertyAdapter = PropertyAdapters.Where(property => property.PropertyName.Equals("AutoAcceptClient")).FirstOrDefault();

            // Check if it's a SysLog server
            if (PropertyAdapters.Where(property => property.PropertyName.Equals("SysLogTrustedCertificateIds")).FirstOrDefault() != null)
            {
                m_IsSyslog = true;
                m_ServerCertificateIdsPropertyAdapter = PropertyAdapters.Where(property => property.PropertyName.Equals("SysLogTrustedCertificateIds")).FirstOrDefault();
                m_AutoAcceptClientPropertyAdapter = PropertyAdapters.Where(property => property.PropertyName.Equals("AutoAcceptClient") ||
                                                                                        property.PropertyName.Equals("SysLogAutoAcceptClient")).FirstOrDefault();
            }

            if (PropertyAdapters.Where(property => property.PropertyName.Equals(c_UmcTrustedCertificateIds)).FirstOrDefault() != null)
            {
                m_UmcTrustedCertificate = true;
                m_ServerCertificateIdsPropertyAdapter = PropertyAdapters.Where(property => property.PropertyName.Equals(c_UmcTrustedCertificateIds)).FirstOrDefault();
                autoAcceptClientCheckBox = false; // No AutoAcceptClient checkbox for UMC trusted certificates
            }
            m_CertificateGridService = new CertificateGridController(ViewWorkingContext, CertificateManagerObject.ConfigObject, m_ServerCertificateIdsPropertyAdapter, OpcUaResources.ICO_HWCN_TabTrustedRootCertification, GetSelectedBrowsable, PkiContainerCacheMethods.CertificateKeyType.TrustedCertificate);
            m_CertificateGridService.ServiceProvider = this;

            // Register to Duplicate certificate added event
            m_CertificateGridService.DuplicateCertificateAdded += m_CurrentCertificateService_DuplicateCertificateAdded;

            InitializeToolTipMessages();
            SecuritySettingsLabelDescription descriptionLabel = InitialiseSecuritySettingsLabelDescription();
            m_InfoPanel = new SecuritySettingsInfoPanel(OpcUaConfigObject, descriptionLabel);
            m_TrustedClientLabel.Name = "m_TrustedClientLabel";
            m_TrustedClientLabel.Text = m_CertificateHelpInfo.TrustedClientDescription?.Replace("\r", "").Replace("\n", string.Empty);
            m_TrustedClientLabel.Width = 400;
            m_TrustedClientLabel.LabelLines = LabelLine.Empty;

            // For adjust the height of multi lines 
            m_TrustedClientLabel.Height = 65;

            m_TrustedClientLabel.Location = new Point(31, 30);

            CertificateGridSupportCreatorProvider itemProvider = new CertificateGridSupportCreatorProvider(GenericBrowser, m_CertificateGridService.CertificateParentBrowsable, ViewWorkingContext);
            m_BrowsableGrid = BrowsableGridCreator.CreateGrid(ViewWorkingContext, itemProvider, Supports.RedundancyHandling
                                                                                                     | Supports.ToolTips
                                                                                                     | Supports.TableMode);
            itemProvider.SelectionProvider = new GridSelectionProvider(m_BrowsableGrid);
            m_BrowsableGrid.Body.GridLayout.HorizontalSeparatorsVisible = true;
            m_BrowsableGrid.Body.GridLayout.VerticalSeparatorsVisible = true;
            m_BrowsableGrid.Body.DisplayIndentations = false;
            m_BrowsableGrid.RowHeader.RowHeaderVisible = true;
            m_BrowsableGrid.Location = new Point(0, 100);
            m_BrowsableGrid.Size = new Size(855, 300);
            m_BrowsableGrid.Enabled = !IsReadOnly && !m_ServerCertificateIdsPropertyAdapter.ReadOnly;
            m_BrowsableGrid.Dock = DockStyle.None;

            // Register to tool tip event, whenever a tool tip is asked for ... do normal tool tip
            m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;

            // Initialize the AutoAcceptClient checkbox if the device is not security capable
            // or uses the OPC UA AutoAcceptClient attribute
            if ((!DeviceItemFeature.IsSecurityCapable(OpcUaConfigObject) || UseOpcUaAutoAcceptClient(OpcUaConfigObject)) && autoAcceptClientCheckBox)
            {
                // Configure AutoAcceptClient checkbox
                string autoAcceptMultiLangString = m_IsSyslog ? "Text_AutoAcceptServer" : "Text_AutoAcceptClient";
                m_AutoAcceptClient.Text = new MultiLanguageString(autoAcceptMultiLangString, typeof(OpcUaResources)).ToString();
                m_AutoAcceptClient.Location = new Point(200, 420);
                m_AutoAcceptClient.Width = 500;
                m_AutoAcceptClient.Enabled = !(m_AutoAcceptClientPropertyAdapter?.ReadOnly ?? m_ServerCertificateIdsPropertyAdapter.ReadOnly);

                // Creating the tool tip for AutoAcceptClient CheckBox
                GenerateToolTipforAutoAcceptCheckBox();

                // Bind the checkbox to the property adapter
                new CheckBoxFacade(m_AutoAcceptClient).Adapter = m_AutoAcceptClientPropertyAdapter;
                m_AutoAcceptClient.AccessibleName = "m_AutoAcceptClient";
                Controls.Add(m_AutoAcceptClient);
            }

            // Adding all the componenets to the windows control
            Controls.Add(m_TrustedClientLabel);

            if (((IConfigObject)OpcUaConfigObject.ConfigObject).AttributeAccess.GetAnyAttribute<bool>("OpcUaEnableServer", new AttributeAccessCode(), false))
            {
                var infoPanelLocation = new Point(0, 100);
                OmsSecuritySettingsInfoPanel panel = GetOmsInfoPanel("Text_TrustedClients", infoPanelLocation);
                if (panel != null)
                {
                    Controls.Add(panel);
                    m_BrowsableGrid.Location = new Point(0, 150);
                    m_AutoAcceptClient.Location = new Point(200, 470);
                }
            }
            Controls.Add(m_InfoPanel);
            Controls.Add(m_BrowsableGrid);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Method to get the certificate help info.
        /// </summary>
        /// <returns>security setting description</returns>
        private SecuritySettingsLabelDescription InitialiseSecuritySettingsLabelDescription()
        {
            m_CertificateHelpInfo = m_CertificateHelpFactory.GetCertificateHelp(OpcUaConfigObject, m_IsSyslog, m_UmcTrustedCertificate);

            SecuritySettingsLabelDescription securitySettingsLabelDescription = new SecuritySettingsLabelDescription()
                                                                                {
                                                                                    Image = m_CertificateHelpInfo.Image,
                                                                                    DescriptionText = m_CertificateHelpInfo.TrustedClientGlobalSecurityLabel
                                                                                };
            return securitySettingsLabelDescription;
        }

        /// <summary>
        /// Method to get the Grid control
        /// </summary>
        /// <returns>Grid control</returns>
        protected override Grid GetGridControl()
        {
            if (m_BrowsableGrid != null)
            {
                return m_BrowsableGrid;
            }
            return null;
        }

        /// <summary>
        /// Method to get the grid selection provider
        /// </summary>
        /// <returns>grid selection provider</returns>
        protected override ILocalSelectionProvider GetGridSelectionProvider()
        {
            if (m_BrowsableGrid == null)
            {
                return null;
            }
            CertificateGridSupportCreatorProvider itemProvider = new CertificateGridSupportCreatorProvider(GenericBrowser, m_CertificateGridService.CertificateParentBrowsable, ViewWorkingContext);
            itemProvider.SelectionProvider = new GridSelectionProvider(m_BrowsableGrid);

            return itemProvider.SelectionProvider;
        }

        /// <summary>
        /// Responds to the event if duplicate certificate is added.
        /// </summary>
        /// <param name="sender">The sender (type IBrowsable)</param>
        /// <param name="e">The event arguments</param>
        private void m_CurrentCertificateService_DuplicateCertificateAdded(object sender, EventArgs e)
        {
            IBrowsable selectedBrowsable = sender as IBrowsable;
            Cell idCell = m_BrowsableGrid.Body.Cells["OpcCertificateApplicant", selectedBrowsable];
            if (idCell != null)
            {
                if (idCell.Editor != null)
                {
                    IErrorInfo errorInfo = new RolloutInfo(OpcUaResources.Text_DuplicateCertificateAdded, ErrorState.Warning);
                    m_BrowsableGrid.Body.ReferenceCell = idCell;
                    idCell.Editor.ErrorInfo = errorInfo;
                }
            }
        }

        /// <summary>
        /// Method responsible for fetching the first selected browsable.
        /// </summary>
        /// <returns>First selected Browsable</returns>
        private IBrowsable GetSelectedBrowsable()
        {
            ILocalSelectionProvider selectorProvider = GetGridSelectionProvider();
            if (selectorProvider != null)
            {
                return selectorProvider.GetSelectedComponents().Cast<IBrowsable>().FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Occurs when a tool tip is requested.
        /// Sets ToolTipText to empty if no tool tip shall be displayed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">The event arguments.</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs args)
        {
            ToolTipInfo toolTip = new ToolTipInfo();
            string columnId = args.Cell.ColumnIdentifier;
            if (string.Compare(columnId, "OpcCertificateId", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_IdToolTipText, m_CertificateHelpInfo.HelpId.Id);
            }
            else if (string.Compare(columnId, "OpcCertificateApplicant", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_ApplicantToolTipText, m_CertificateHelpInfo.HelpId.Applicant);
            }
            else if (string.Compare(columnId, "OpcCertificateIssuer", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_IssuerToolTipText, m_CertificateHelpInfo.HelpId.Issuer);
            }
            else if (string.Compare(columnId, "OpcCertificateValidTo", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_ValidToToolTipText, m_CertificateHelpInfo.HelpId.ValidTo);
            }
            args.ToolTipText = toolTip.ToolTipStandardText;
            args.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
        }

        /// <summary>
        /// Displays tooltip information on the certificate grid.
        /// </summary>
        /// <param name="toolTip">Tool tip to be displayed</param>
        /// <param name="toolTipText">Display text</param>
        /// <param name="certificateHelpInfo">Help id from the resource file</param>
        private void DisplayToolTip(ToolTipInfo toolTip, MultiLanguageString toolTipText, string certificateHelpInfo)
        {
            if (toolTip == null)
            {
                return;
            }

            toolTip.ToolTipStandardText = toolTipText;
            TipInfo cascadedTipInfo;
            m_TipInfoProvider.TryResolve(certificateHelpInfo, null, out cascadedTipInfo);
            toolTip.CascadedTipInfo = cascadedTipInfo;
        }

        /// <summary>
        /// Method to Initialize the tool tip messages for the Grid.
        /// </summary>
        private void InitializeToolTipMessages()
        {
            m_TipInfoProvider = TipInfoProviderFactory.Create();

            // Register Error provider on the properties view
            m_ErrorProvider = new ErrorProvider();
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
            m_IdToolTipText = new MultiLanguageString("Column_Id", typeof(OpcUaResources));
            m_ApplicantToolTipText = new MultiLanguageString("Column_Applicant", typeof(OpcUaResources));
            m_IssuerToolTipText = new MultiLanguageString("Column_Issuer", typeof(OpcUaResources));
            m_ValidToToolTipText = new MultiLanguageString("Column_ValidTo", typeof(OpcUaResources));

            m_CertificateHelpInfo = m_CertificateHelpFactory.GetCertificateHelp(CertificateManagerObject, m_IsSyslog, false);
        }

        /// <summary>
        /// Method to generate tool tip for auto accept client check box
        /// </summary>
        private void GenerateToolTipforAutoAcceptCheckBox()
        {
            m_TipInfoProvider?.Dispose();
            m_TipInfoProvider = new TipInfoProvider();
            var autoAcceptClientCheckBox = new ToolTipInfo();
            string autoAccceptMultiLangString = m_IsSyslog ? "Text_AutoAcceptServer" : "Text_AutoAcceptClient";
            m_AutoAcceptClientCheckBoxToolTipText = new MultiLanguageString(autoAccceptMultiLangString, typeof(OpcUaResources));
            autoAcceptClientCheckBox.ToolTipStandardText = m_AutoAcceptClientCheckBoxToolTipText;
            TipInfo cascadedTipInfo;
            m_TipInfoProvider.TryResolve(String.Format("oh-hlp:CTHWC/{0}", 1116534), null, out cascadedTipInfo);
            autoAcceptClientCheckBox.CascadedTipInfo = cascadedTipInfo;
            autoAcceptClientCheckBox.SetToolTip(m_AutoAcceptClient);
        }

        /// <summary>
        /// Checks if UseOpcUaAutoAcceptClient attribute is Set/Unset
        /// </summary>
        /// <param name="deviceItem">config object</param>
        /// <returns>true if UseOpcUaAutoAcceptClient attribute is set</returns>
        private bool UseOpcUaAutoAcceptClient(IConfigBase deviceItem)
        {
            if (deviceItem != null)
            {
                var coreObject = deviceItem.ConfigObject.CoreObject;
                // To Decide whether the client needs to AutoAcceptClient at OPC UA on PN CPU.
                bool useOpcUaAutoAcceptClient = false;
                var errCode = new AttributeAccessCode();
                useOpcUaAutoAcceptClient = deviceItem.AttributeAccess.GetAnyAttribute<bool>("UseOpcUaAutoAcceptClient", errCode, false);
                if ((errCode.Code == AttributeAccessCode.AccessCode.Success) && (useOpcUaAutoAcceptClient == true))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
