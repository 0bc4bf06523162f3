namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.FormattedText.Model;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.FrameApplication.BrowsableGridSupport;
    using BrowsableGridSupport = Siemens.Automation.FrameApplication.BrowsableGridSupport;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Automation.UI.Dpi;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

    /// <summary>
    /// Class <code>PartnerCertificateManager</code>
    /// Used in Identification and Authentication Subview to manage events from the partner certificate property and positioning of grid control.
    /// </summary>
    public class PartnerCertificateManager : CertificateClientsBase
	{
        #region === Privates ===

        /// <summary>
        /// This attribute is used to manage the partner certificates.
        /// </summary>
        private CertificateGridController m_PartnerCertificateService;

        /// <summary>
        /// This attribute is used to create a partner certificate grid.
        /// </summary>
        private Grid m_BrowsableGrid;

        /// <summary>
        /// Defines the partner device certificate property
        /// </summary>
        private IPropertyAdapter m_PartnerDeviceCertificatePropertyAdapter;

        /// <summary>
        /// This value indicates whether to use global security settings.
        /// </summary>
        private IPropertyAdapter m_UseGlobalSecuritySettings; 

        /// <summary>
        /// Additional Certificate Label which needs to be displayed on top of the customized grid control.
        /// </summary>
        private Label m_PartnerDeviceCertificateInfoLabel;

        /// <summary>
        /// This attribute is used to display Note on top of certificate controller.
        /// </summary>
        private Label m_Note;

        /// <summary>
        /// This attribute is used to display Id Column tooltip text.
        /// This is corresponding to the cleartext of Certificate ID from key table.
        /// </summary>
        private MultiLanguageString m_IdToolTipText;

        /// <summary>
        /// This attribute is used to display Applicant Column tooltip text.
        /// This is corresponding to the cleartext of Certificate subject column from key table.
        /// </summary>
        private MultiLanguageString m_ApplicantToolTipText;

        /// <summary>
        /// This attribute is used to display Issuer Column tooltip text.
        /// This is corresponding to the cleartext of Certificate issuer column from key table.
        /// </summary>
        private MultiLanguageString m_IssuerToolTipText;

        /// <summary>
        /// This attribute is used to display ValidTo Column tooltip text.
        /// This is corresponding to the cleartext of Certificate valid to date column from key table.
        /// </summary>
        private MultiLanguageString m_ValidToToolTipText;

        /// <summary>
        /// Defines the tool tip provider to resolve entry ID to tool tip info
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Defines the helpInfo of current certificate.
        /// This object holds client specific helpId values such as certificateType etc.
        /// </summary>
        private ICertificateHelpInfo m_CertificateHelpInfo;

        /// <summary>
        /// This attribute stores helpFactory for current certificate.
        /// </summary>
        private readonly ICertificateHelpFactory m_CertificateHelpFactory; 

        /// <summary>
        /// Returns the error provider, if required by use case.
        /// </summary>
        private ErrorProvider m_ErrorProvider;
        #endregion === Privates ===

		#region === Override ===
        /// <inheritdoc/>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                return false;
            }

            var commandID = command.CommandID;
           
            // This list includes Common.Delete and leaves out EnableGlobalSecurity, so it is not
            // the same set that RegisterCommandTarget registers; keep the two lists in step
            // deliberately when adding a command.
            if (commandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew" ||
                commandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate" ||
                commandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate" ||
                commandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate" ||
                commandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate" ||
                commandID == "Common.Delete"
                )
            {               
                // All listed commands are claimed only while a control inside the grid is active,
                // so the same command IDs reach other targets when focus is elsewhere in the view.
                if (m_BrowsableGrid?.ActiveControl != null)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override CommandResult ExecuteAddNewCommand(IGrid grid)
        {
            // The error code is always overwritten below, so this command reports success even
            // when no controller exists.
            var result = new CommandResult(CommandReturnCodes.Error);
            if (m_PartnerCertificateService != null)
            {
                m_PartnerCertificateService.ExecuteAddNewCommand();
            }
            // Success is reported regardless of what the controller's add command did.
            result.ReturnCode = CommandReturnCodes.Success;
            return result;
        }

        /// <inheritdoc/>
        protected override CommandResult ExecuteDeleteCommand(IList<IBrowsable> selectedBrowsables)
        {
            // A null selection is a caller error, while an empty list simply deletes nothing.
            if (selectedBrowsables == null)
            {
                throw new ArgumentNullException(nameof(selectedBrowsables), @"Argument cannot be null");
            }

            // Without a controller nothing is deleted, yet the command still reports success.
            if (m_PartnerCertificateService != null)
            {
                m_PartnerCertificateService.ExecuteDeleteCommand(selectedBrowsables);
                // The controller removes the rows first, then the certificates are deleted from
                // the configuration object for this category; both steps share the same selection
                // list.
                SecurityHelper.DeleteCertificates((IConfigObject)CertificateManagerObject, selectedBrowsables, true, CertificateCategory);
            }

            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <inheritdoc/>
        protected override void CheckGridStatusOnline(IConfigBase configObject)
        {
            SetCertificateManagerStatus();
        }

        /// <inheritdoc/>
        protected override void RegisterCommandTarget()
        {
            if (CommandRouter != null)
            {
                CommandRouter.RegisterCommandTarget(CommandRoutingLevel.Viewlet, this,
                    new[]
                    {
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew",
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate",
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate",
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate",
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate",
                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.EnableGlobalSecurity"
                    });
            }
        }
        #endregion === Override ===

        #region === Private Methods ===
        /// <summary>
        /// This method is an eventhandler for the UseGlobalSecuritySettings property changed event.
        /// It is used to perform the certificate manager appropriate subview actions, when the UseGlobalSecuritySettings property is updated.
        /// </summary>
        /// <param name="sender">Defines UseGlobalSecuritySettings Controller property adapter.</param>
        /// <param name="e">arguments</param>
        private void m_UseGlobalSecuritySettings_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            SetCertificateManagerStatus();
        }

        /// <summary>
        /// This method is used to set status of subview CertificateManagerSubView.
        /// </summary>
        private void SetCertificateManagerStatus()
        {
            var result = false;

            if (m_BrowsableGrid != null)
            {
                // Editing needs every condition at once: global security settings on, a logged-in
                // user, a writable OPC UA object, a control that is not read-only, and a
                // configured master secret. The right-hand checks run only once the first two
                // hold, and if the grid is null, nothing is changed.
                if (m_UseGlobalSecuritySettings != null && (bool)m_UseGlobalSecuritySettings.PropertyValue
                    && SecurityHelper.IsUserLogged(CertificateManagerObject))
                {
                    // Any single failing condition leaves result false, so the grid is disabled
                    // rather than partly editable.
                    result = !OpcUaConfigObject.IsReadOnly() && !IsReadOnlyControl && IsMasterSecretConfigured();
                }

                // This runs on every change of UseGlobalSecuritySettings and on the online status
                // check, so the enabled state always reflects the latest property value.
                m_BrowsableGrid.Enabled = result;
            }
        }

        /// <summary>
        /// Handles the resize of the subview and adjusts the widths of the info label and the grid.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (m_PartnerDeviceCertificateInfoLabel != null && m_BrowsableGrid != null)
            {
                // This leaves 200 pixels beside the label, matching its 200-pixel X offset set in
                // InitializeComponent. For example, a panel 1000 pixels wide gives a label 800
                // wide.
                m_PartnerDeviceCertificateInfoLabel.Width = Width - 200;
                // The grid spans the full width; its fixed starting size of 1600 is replaced on
                // the first resize.
                m_BrowsableGrid.Width = Width;
            }   
        }

        /// <summary>
        /// Initializes the <see cref="PartnerCertificateManager"/> class.
        /// </summary>
        /// <param name="certificateHelpFactory">Defines helpFactory for current certificate.</param>
        internal PartnerCertificateManager(ICertificateHelpFactory certificateHelpFactory)
        {
            // The help factory is used in InitializeToolTipMessages to get the help IDs for the
            // tooltips, so it must be set before InitializeComponent runs.
            m_CertificateHelpFactory = certificateHelpFactory;
        }

        /// <inheritdoc/>
        protected override string SubViewId => "PartnerCertificateManagerSubViewId";

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_UseGlobalSecuritySettings != null)
                {
                    // Unsubscribing before releasing the adapter stops later property changes from
                    // calling back into a disposed control.
                    m_UseGlobalSecuritySettings.PropertyChanged -= m_UseGlobalSecuritySettings_PropertyChanged;
                    m_UseGlobalSecuritySettings = null;
                }

                if (m_PartnerCertificateService != null)
                {
                    // The handler is detached before Dispose so that a late duplicate event cannot
                    // reach the grid that is disposed below.
                    m_PartnerCertificateService.DuplicateCertificateAdded -= m_CurrentCertificateService_DuplicateCertificateAdded;
                    m_PartnerCertificateService.Dispose();
                    m_PartnerCertificateService = null;
                }

                m_IdToolTipText = null;
                m_ApplicantToolTipText = null;
                m_IssuerToolTipText = null;
                m_ValidToToolTipText = null;

                // The target is unregistered before the grid is disposed, so routed commands can
                // no longer call IsResponsible, which reads m_BrowsableGrid.
                CommandRouter?.UnregisterCommandTarget(this);

                if (m_PartnerDeviceCertificateInfoLabel != null)
                {
                    m_PartnerDeviceCertificateInfoLabel.Dispose();
                    m_PartnerDeviceCertificateInfoLabel = null;
                }

                if (m_Note != null)
                {
                    m_Note.Dispose();
                    m_Note = null;
                }

                if (m_ErrorProvider != null)
                {
                    m_ErrorProvider.Dispose();
                    m_ErrorProvider = null;
                }

                if (m_TipInfoProvider != null)
                {
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }

                if (m_BrowsableGrid != null)
                {
                    // The tooltip handler is removed before the grid is disposed because it reads
                    // tooltip texts and help info that are cleared above.
                    m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= OnToolTipRequest;
                    m_BrowsableGrid.Dispose();
                    m_BrowsableGrid = null;
                }
                
                // The base dispose runs only when disposing is true; finalizer-path calls skip it
                // entirely.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Handles the InitializeComponent event of certificate manager subview.
        /// </summary>
        protected override void InitializeComponent()
        {
            SuspendLayout();

            m_TipInfoProvider = TipInfoProviderFactory.Create();

            CertificateCategory = CertificateCategory.PartnerCertificate;

            m_PartnerDeviceCertificateInfoLabel = new Label();
            m_PartnerDeviceCertificatePropertyAdapter = PropertyAdapters.Where(property => property.PropertyName.Equals("PartnerDeviceCertificateManagementIds")).FirstOrDefault();
            m_UseGlobalSecuritySettings = PropertyAdapters.Where(property => property.PropertyName.Equals("UseGlobalSecuritySettings")).FirstOrDefault();
            if (m_UseGlobalSecuritySettings != null)
            {
                m_UseGlobalSecuritySettings.PropertyChanged += m_UseGlobalSecuritySettings_PropertyChanged;
            }

            if (m_PartnerDeviceCertificatePropertyAdapter != null)
            {
                m_PartnerCertificateService = new CertificateGridController(ViewWorkingContext, CertificateManagerObject.ConfigObject, OpcUaResources.ICO_HWCN_TabTrustedRootCertification,
                    PkiContainerCacheMethods.CertificateKeyType.Default, GetSelectedBrowsable);

                m_PartnerCertificateService.DuplicateCertificateAdded += m_CurrentCertificateService_DuplicateCertificateAdded;
            }

            // Additional Grid Label
            m_Note = new Label();
            m_Note.Name = "m_NoteInfoLabel";
            m_Note.Text = new MultiLanguageString("Text_Notes", typeof(OpcUaResources)).ToString();
            m_Note.Location = new System.Drawing.Point(200, 0);
            m_Note.Width = 150;
            m_Note.Left = 50;
            m_Note.TextAlign = System.Drawing.ContentAlignment.TopRight;
            m_Note.Height = 15;
            Controls.Add(m_Note);

            InitializeToolTipMessages();

            m_PartnerDeviceCertificateInfoLabel.Name = "m_CurrentDeviceCertificateInfoLabel";
            m_PartnerDeviceCertificateInfoLabel.Text = new MultiLanguageString("Text_PartnerCertificateAuthentication", typeof(OpcUaResources)).ToString();
            m_PartnerDeviceCertificateInfoLabel.Location = new System.Drawing.Point(200, 0);
            m_PartnerDeviceCertificateInfoLabel.Width = 580;
            m_PartnerDeviceCertificateInfoLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_PartnerDeviceCertificateInfoLabel.LabelLines = LabelLine.NonSelectable;
            m_PartnerDeviceCertificateInfoLabel.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            m_PartnerDeviceCertificateInfoLabel.Height = 35;
            Controls.Add(m_PartnerDeviceCertificateInfoLabel);

            if (m_PartnerCertificateService != null)
            {
                var bgsc = new CertificateGridSupportCreatorProvider(GenericBrowser, m_PartnerCertificateService.CertificateParentBrowsable, ViewWorkingContext);
                m_BrowsableGrid = BrowsableGridSupport.BrowsableGridCreator.CreateGrid(ViewWorkingContext, bgsc, Supports.CheckedColumn | Supports.ColumnHeader | Supports.ColumnReset);
                bgsc.SelectionProvider = new GridSelectionProvider(m_BrowsableGrid);
                m_BrowsableGrid.Body.GridLayout.HorizontalSeparatorsVisible = true;
                m_BrowsableGrid.Body.GridLayout.VerticalSeparatorsVisible = true;
                m_BrowsableGrid.Body.DisplayIndentations = false;
                m_BrowsableGrid.RowHeader.RowHeaderVisible = true;
                m_BrowsableGrid.Location = new System.Drawing.Point(0, 55);
                m_BrowsableGrid.Size = new System.Drawing.Size(1600, 250);
                m_BrowsableGrid.Dock = System.Windows.Forms.DockStyle.None;
                m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;
                Controls.Add(m_BrowsableGrid);

                SetCertificateManagerStatus();
            }

            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            ResumeLayout(false);
        }

        /// <inheritdoc/>
        protected override Grid GetGridControl()
        {
            if (m_BrowsableGrid != null)
            {
                return m_BrowsableGrid;
            }
            // Null means the grid was never created, which happens when the certificate property
            // adapter was not found.
            return null;
        }

        /// <inheritdoc/>
        protected override ILocalSelectionProvider GetGridSelectionProvider()
        {
            if (m_BrowsableGrid == null)
            {
                return null;
            }

            // A new selection provider is built on every call, so callers must not rely on getting
            // the same instance twice; it reads m_PartnerCertificateService, which is only set
            // when the certificate property adapter exists.
            var supportCreatorProvider = new CertificateGridSupportCreatorProvider(GenericBrowser, m_PartnerCertificateService.CertificateParentBrowsable, ViewWorkingContext);
            var gridSelectionProvider = new GridSelectionProvider(m_BrowsableGrid);
            supportCreatorProvider.SelectionProvider = gridSelectionProvider;
            return supportCreatorProvider.SelectionProvider;
        }

        /// <summary>
        /// Event handler for the duplicate certificate added event
        /// </summary>
        /// <param name="sender">Browsable (IBrowsable)</param>
        /// <param name="e">EventArgs</param>
        private void m_CurrentCertificateService_DuplicateCertificateAdded(object sender, EventArgs e)
        {
            // The sender carries the duplicate certificate, and it becomes the row key for the
            // Applicant cell lookup.
            var certificate = sender as IBrowsable;
            var duplicateCell = m_BrowsableGrid.Body.Cells["OpcCertificateApplicant", certificate];
            // The error is shown only if the row is visible and its cell has an editor; otherwise
            // the duplicate is not flagged in the grid.
            if (duplicateCell != null && duplicateCell.Editor != null)
            {
                var errorInfo = new RolloutInfo(OpcUaResources.Text_DuplicateCertificateAdded, ErrorState.Error);
                // Making the cell the reference cell keeps the error rollout attached to the
                // duplicate row.
                m_BrowsableGrid.Body.ReferenceCell = duplicateCell;
                duplicateCell.Editor.ErrorInfo = errorInfo;
            }
        }

        /// <summary>
        /// Get selected browsable
        /// </summary>
        /// <returns>IBrowsable</returns>
        private IBrowsable GetSelectedBrowsable()
        {
            ILocalSelectionProvider provider = GetGridSelectionProvider();
            if (provider != null)
            {
                // Only the first selected row is returned; an empty selection yields null.
                return provider.GetSelectedComponents().Cast<IBrowsable>().FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Custom tool tip request for certificates grid
        /// </summary>
        /// <param name="sender"> sender</param>
        /// <param name="args">GridToolTipInfoEventArgs</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs args)
        {
            var toolTip = new ToolTipInfo();

            string columnIdentifier = args.Cell.ColumnIdentifier;

            if (string.Compare(columnIdentifier, "OpcCertificateId", StringComparison.Ordinal) == 0)
            {
                // The tooltip for each column combines its localized column text with help
                // resolved from the help ID of the current certificate type.
                this.DisplayToolTip(toolTip, m_IdToolTipText, m_CertificateHelpInfo.HelpId.Id);
            }
            else if (string.Compare(columnIdentifier, "OpcCertificateApplicant", StringComparison.Ordinal) == 0)
            {
                this.DisplayToolTip(toolTip, m_ApplicantToolTipText, m_CertificateHelpInfo.HelpId.Applicant);
            }
            else if (string.Compare(columnIdentifier, "OpcCertificateIssuer", StringComparison.Ordinal) == 0)
            {
                this.DisplayToolTip(toolTip, m_IssuerToolTipText, m_CertificateHelpInfo.HelpId.Issuer);
            }
            else if (string.Compare(columnIdentifier, "OpcCertificateValidTo", StringComparison.Ordinal) == 0)
            {
                // The ValidTo column takes the Service help ID, not a separate ValidTo entry.
                this.DisplayToolTip(toolTip, m_ValidToToolTipText, m_CertificateHelpInfo.HelpId.Service);
            }

            // For an unknown column the ToolTipInfo stays empty, and its empty values are still
            // handed to the grid.
            args.ToolTipText = toolTip.ToolTipStandardText;
            args.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
        }

        /// <summary>
        /// Display tool tip of respective certificate cells.
        /// </summary>
        /// <param name="toolTip">Defines tool tip info.</param>
        /// <param name="toolTipText">Defines tool tip text.</param>
        /// <param name="certificateHelpInfo">Defines custom tool tip help info for a particular cell in certificate grid.</param>
        private void DisplayToolTip(ToolTipInfo toolTip, MultiLanguageString toolTipText, string certificateHelpInfo)
        {
            if (toolTip == null)
            {
                return;
            }

            toolTip.ToolTipStandardText = toolTipText;

            TipInfo tipInfo;
            // If the help ID cannot be resolved, tipInfo stays at its default, and that value is
            // still assigned below.
            m_TipInfoProvider.TryResolve(certificateHelpInfo, null, out tipInfo);
            toolTip.CascadedTipInfo = tipInfo;
        }

        /// <summary>
        /// Initialize tool tip messages for partner certificate grid columns.
        /// </summary>
        private void InitializeToolTipMessages()
        {
            // Register error provider
            m_ErrorProvider = new ErrorProvider();
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);

            // These texts are released in Dispose, so tooltip requests after disposal would find
            // null texts.
            m_IdToolTipText = new MultiLanguageString("Column_Id", typeof(OpcUaResources));

            m_ApplicantToolTipText = new MultiLanguageString("Column_Applicant", typeof(OpcUaResources));

            m_IssuerToolTipText = new MultiLanguageString("Column_Issuer", typeof(OpcUaResources));

            m_ValidToToolTipText = new MultiLanguageString("Column_ValidTo", typeof(OpcUaResources));

            // Get helpId helpInfo for current certificate.
            m_CertificateHelpInfo = m_CertificateHelpFactory.GetCertificateHelp(CertificateManagerObject, false, false);
        }

        #endregion === Private Methods ===
    }
}
