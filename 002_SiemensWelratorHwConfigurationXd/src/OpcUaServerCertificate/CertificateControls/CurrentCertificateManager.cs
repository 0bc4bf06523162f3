/*
 * Manages the device's current certificates in a grid driven by a CertificateGridController.
 * InitializeComponent loads and initializes a generic browser, sets the certificate usage and the
 * Device category, and looks up the "CurrentDeviceCertificateManagementIds" adapter. Only when
 * that adapter exists does it create the controller, and then the grid over the controller's
 * parent browsable, with column tooltips and an optional info panel above. Routed commands reach
 * this control while the grid holds focus: add-new is passed to the controller, and delete goes to
 * the controller and then to SecurityHelper. The controller calls back GetSelectedBrowsable for
 * the current row and raises DuplicateCertificateAdded, which puts a warning on that row's
 * applicant cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls
{
    /// <summary>
    /// Also serves as the controller's ServiceProvider, which InitializeComponent assigns.
    /// </summary>
    public class CurrentCertificateManager : CertificateClientsBase, IServiceProvider
    {
        #region Private Members
        /// <summary>
        /// Controller owning the certificate rows; it stays null when the ids adapter is missing,
        /// and every use below checks for null or runs only after the grid exists.
        /// </summary>
        private CertificateGridController m_CurrentCertificateService;
        /// <summary>
        /// Adapter named "CurrentDeviceCertificateManagementIds"; whether it exists decides if the
        /// controller and grid are created at all.
        /// </summary>
        private IPropertyAdapter m_CurrentDeviceCertificatePropertyAdapter;

        /// <summary>
        /// The grid is created only together with the controller, so a non-null grid implies a
        /// non-null controller until Dispose clears the controller.
        /// </summary>
        private Grid m_BrowsableGrid;
        /// <summary>
        /// Column header tooltip texts, created in InitializeToolTipMessages and cleared in
        /// Dispose.
        /// </summary>
        private MultiLanguageString m_IdToolTipText;
        private MultiLanguageString m_ApplicantToolTipText;
        private MultiLanguageString m_IssuerToolTipText;
        private MultiLanguageString m_ValidToToolTipText;
        private MultiLanguageString m_ServiceToolTipText;
        /// <summary>
        /// Resolves the help ids of the columns into rich tips; it is disposed through an
        /// IDisposable cast.
        /// </summary>
        private ITipInfoProvider m_TipInfoProvider;
        /// <summary>
        /// Browser loaded through the DlcManager and initialized with the id below before a grid
        /// provider uses it.
        /// </summary>
        private IGenericBrowser m_GenericBrowser;
        private const string CurrentCertificateGenericBrowser = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.CurrentCertificateBrowser";

        /// <summary>
        /// Per-column help ids, read by OnToolTipRequest; set in InitializeToolTipMessages, which
        /// runs before the tooltip handler is attached.
        /// </summary>
        private ICertificateHelpInfo m_CertificateHelpInfo;
        /// <summary>
        /// Factory passed to the constructor; it supplies m_CertificateHelpInfo.
        /// </summary>
        private readonly ICertificateHelpFactory m_CertificateHelpFactory;
        /// <summary>
        /// Error provider registered for this control in InitializeToolTipMessages.
        /// </summary>
        private ErrorProvider m_ErrorProvider;
        #endregion

        #region Protected Overridden Methods

        /// <summary>
        /// Checks the grid status online.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        protected override void CheckGridStatusOnline(IConfigBase configObject)
        {
            // The grid is null before InitializeComponent, when no controller was created, and
            // after Dispose.
            if (m_BrowsableGrid != null)
            {
                // Enabled only for a non-null config object that is writable and has a master
                // secret, e.g. a read-only object or a null one disables the grid.
                this.m_BrowsableGrid.Enabled = (configObject == null)
                    ? false
                    : !configObject.IsReadOnly() && SecurityHelper.IsMasterSecretConfigured(configObject);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is add new grid link enabled.
        /// </summary>
        protected override bool IsAddNewGridLinkEnabled
        {
            get
            {
                //status of globalsecurity as a controller is selected
                if (SecurityHelper.IsGlobalCertificateManagerSelected(OpcUaConfigObject))
                {
                    // When the global certificate manager is selected, the add-new link depends on
                    // a logged-in user; otherwise it is always enabled.
                    return SecurityHelper.IsUserLogged(CertificateManagerObject);
                }
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is add new certificate supported.
        /// </summary>
        protected override bool IsAddNewCertificateSupported
        {
            get
            {
                // Adding new certificates is always offered by this control.
                return true;
            }
        }

        /// <summary>
        /// Determines whether this instance is responsible the specified command.
        /// this method evaluates whether the command is relevant in the selected context.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is responsible for the specified command; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            // A null command is never handled here.
            if (command == null)
            {
                return false;
            }
            string commandId = command.CommandID;
            switch (commandId)
            {
                case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew":
                case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate":
                case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate":
                case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate":
                case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate":
                case "Common.Delete":
                    // Even a listed command is taken only while a child of the grid has focus;
                    // e.g. "Common.Delete" with focus outside the grid returns false.
                    if (m_BrowsableGrid?.ActiveControl != null)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Executes the Add new command.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <returns>CommandResult</returns>
        protected override CommandResult ExecuteAddNewCommand(IGrid grid)
        {
            // Create the result for the command
            var returnValue = new CommandResult(CommandReturnCodes.NotProcessed);

            // Without a controller nothing is added, yet the result is still Processed.
            if (m_CurrentCertificateService != null)
            {
                m_CurrentCertificateService.ExecuteAddNewCommand();
            }
            returnValue.ReturnCode = CommandReturnCodes.Processed;
            return returnValue;
        }

        /// <summary>
        /// Executes the Delete command. Since it involves native call for deletion, it may raise an exception.
        /// </summary>
        /// <param name="selectedBrowsables">list of selected Browsables.</param>
        /// <returns>CommandResult</returns>
        protected override CommandResult ExecuteDeleteCommand(IList<IBrowsable> selectedBrowsables)
        {
            // A null list is rejected before any deletion starts.
            if (selectedBrowsables == null)
            {
                throw new ArgumentNullException("selectedBrowsables", "Argument cannot be null");
            }

            if (m_CurrentCertificateService != null)
            {
                // The controller deletes the rows first, then SecurityHelper removes the same
                // certificates from the certificate manager for this control's category.
                m_CurrentCertificateService.ExecuteDeleteCommand(selectedBrowsables);
                SecurityHelper.DeleteCertificates(CertificateManagerObject, selectedBrowsables, true, CertificateCategory);
            }

            // Processed is returned even when no controller exists and nothing was deleted.
            return new CommandResult(CommandReturnCodes.Processed);
        }

        /// <summary>
        /// Registers the command target.
        /// </summary>
        protected override void RegisterCommandTarget()
        {
            if (CommandRouter != null)
            {
                // Registers six command ids; IsResponsible still decides per command whether this
                // control takes it.
                CommandRouter.RegisterCommandTarget(CommandRoutingLevel.BackgroundContainer, this, new[] { "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.EnableGlobalSecurity" });
            }
        }

        #endregion

        #region Protected Overridden Methods

        /// <summary>
        /// Called when [resize].
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            // Only the width follows the control; the grid height stays at what
            // InitializeComponent set.
            base.OnResize(e);
            if (m_BrowsableGrid != null)
            {
                // Keeps the grid as wide as the control on every resize.
                this.m_BrowsableGrid.Width = this.Width;
            }
        }

        #endregion

        #region Internal members

        /// <summary>
        /// initializes an instance of type <see cref="CurrentCertificateManager" />.
        /// </summary>
        internal CurrentCertificateManager(ICertificateHelpFactory certificateHelpFactory)
        {
            // Stores the help factory that InitializeToolTipMessages uses later, so it must be set
            // before InitializeComponent runs.
            m_CertificateHelpFactory = certificateHelpFactory;
        }

        #endregion

        #region Protected Overridden Properties/Methods

        protected override string SubViewId
        {
            get
            {
                // Fixed id for this sub view.
                return "CurrentCertificateManagerSubViewId";
            }
        }
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // All cleanup happens only on the disposing path.
            if (disposing)
            {
                if (m_CurrentCertificateService != null)
                {
                    // The handler is removed before the controller is disposed, so a late event
                    // cannot reach this control.
                    m_CurrentCertificateService.DuplicateCertificateAdded -= m_CurrentCertificateService_DuplicateCertificateAdded;
                    m_CurrentCertificateService.Dispose();
                    m_CurrentCertificateService = null;
                }

                m_IdToolTipText = null;
                m_ApplicantToolTipText = null;
                m_IssuerToolTipText = null;
                m_ValidToToolTipText = null;
                m_ServiceToolTipText = null;

                // Stops the router from sending commands to a disposed control.
                CommandRouter?.UnregisterCommandTarget(this);

                if (m_ErrorProvider != null)
                {
                    m_ErrorProvider.Dispose();
                    m_ErrorProvider = null;
                }

                if (m_TipInfoProvider != null)
                {
                    ((IDisposable)m_TipInfoProvider).Dispose();
                    m_TipInfoProvider = null;
                }

                if (m_BrowsableGrid != null)
                {
                    // The tooltip handler is detached before the grid is disposed.
                    m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= OnToolTipRequest;
                    m_BrowsableGrid.Dispose();
                    m_BrowsableGrid = null;
                }
                // The base class is disposed last, after every member above is released.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        protected override void InitializeComponent()
        {
            this.SuspendLayout();
            m_GenericBrowser = ((IGenericBrowser)(ViewWorkingContext.DlcManager.Load(GenericBrowserConstants.ServiceId)));
            m_GenericBrowser.InitBrowser(CurrentCertificateGenericBrowser);
            m_TipInfoProvider = TipInfoProviderFactory.Create();

            CertificateUsage = "CertificateUsage_TLS_Client_Server,CertificateUsage_OpcUA_Client,CertificateUsage_OpcUA_Client_Server,CertificateUsage_OpcUA_Server,CertificateUsage_Webserver";

            CertificateCategory = CertificateCategory.Device;

            m_CurrentDeviceCertificatePropertyAdapter = PropertyAdapters.Where(
                    property => property.PropertyName.Equals("CurrentDeviceCertificateManagementIds")).FirstOrDefault();

            if (m_CurrentDeviceCertificatePropertyAdapter != null)
            {
                // Create service handling CurrentDeviceCertificatesEditor in the background
                m_CurrentCertificateService = new CertificateGridController(ViewWorkingContext, this.CertificateManagerObject.ConfigObject, OpcUaResources.ICO_HWCN_TabEquipmentCertificates, PkiContainerCacheMethods.CertificateKeyType.MachineCertificate,
                    new Func<IBrowsable>(GetSelectedBrowsable));

                m_CurrentCertificateService.ServiceProvider = this;
                m_CurrentCertificateService.DuplicateCertificateAdded += m_CurrentCertificateService_DuplicateCertificateAdded;
            }

            InitializeToolTipMessages();

            if (m_CurrentCertificateService != null)
            {
                CertificateGridSupportCreatorProvider provider = new CertificateGridSupportCreatorProvider(m_GenericBrowser, m_CurrentCertificateService.CertificateParentBrowsable, ViewWorkingContext);
                m_BrowsableGrid = BrowsableGridCreator.CreateGrid(ViewWorkingContext, provider, Supports.GridOperations | Supports.RowHeader | Supports.Bookmarks | Supports.ColumHeader);
                provider.SelectionProvider = new GridSelectionProvider(m_BrowsableGrid);

                m_BrowsableGrid.Body.GridLayout.HorizontalSeparatorsVisible = true;
                m_BrowsableGrid.Body.GridLayout.VerticalSeparatorsVisible = true;
                m_BrowsableGrid.Body.DisplayIndentations = false;

                m_BrowsableGrid.RowHeader.RowHeaderVisible = true;
                m_BrowsableGrid.Size = new System.Drawing.Size(1600, 250);
                m_BrowsableGrid.Enabled = !IsReadOnly;
                m_BrowsableGrid.Dock = System.Windows.Forms.DockStyle.None;
                m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;
                this.Controls.Add(m_BrowsableGrid);
            }
            System.Drawing.Point location = new System.Drawing.Point(0, 0);
            OmsSecuritySettingsInfoPanel infoPanel = GetOmsInfoPanel("Text_CurrentDeviceCertificates", location);

            if (infoPanel != null)
            {
                this.Controls.Add(infoPanel);
                if (m_BrowsableGrid != null)
                {
                    m_BrowsableGrid.Location = new System.Drawing.Point(0, 50);
                }
            }
            else
            {
                if (m_BrowsableGrid != null)
                {
                    m_BrowsableGrid.Location = new System.Drawing.Point(0, 0);
                }
            }
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets the grid control.
        /// </summary>
        protected override Grid GetGridControl()
        {
            // Returns the grid, or null when it was never created or has been disposed.
            if (m_BrowsableGrid != null)
                return m_BrowsableGrid;

            return null;
        }

        /// <summary>
        /// Gets the current grid selection provider.
        /// </summary>
        /// <returns>Selection Provider</returns>
        protected override ILocalSelectionProvider GetGridSelectionProvider()
        {
            // No grid means no selection, so GetSelectedBrowsable returns null.
            if (m_BrowsableGrid == null)
                return null;

            // Builds a new creator provider on each call only to carry a GridSelectionProvider
            // over the grid; just that selection provider is returned.
            return new CertificateGridSupportCreatorProvider(m_GenericBrowser, m_CurrentCertificateService.CertificateParentBrowsable, ViewWorkingContext) { SelectionProvider = new GridSelectionProvider(m_BrowsableGrid) }.SelectionProvider;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Event is used to show indicate that certificate with same name already exist.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void m_CurrentCertificateService_DuplicateCertificateAdded(object sender, EventArgs e)
        {
            // The controller passes the duplicate certificate row as the sender.
            IBrowsable certificate = sender as IBrowsable;
            // Looks up the applicant cell by column name and row.
            Cell cell = m_BrowsableGrid.Body.Cells["OpcCertificateApplicant", certificate];

            // The warning is shown only when that cell currently has an editor.
            if (cell != null && cell.Editor != null)
            {
                IErrorInfo errorinfo = new RolloutInfo(OpcUaResources.Text_DuplicateCertificateAdded, ErrorState.Warning);
                // The cell becomes the grid's reference cell before the warning is set on its
                // editor.
                m_BrowsableGrid.Body.ReferenceCell = cell;
                cell.Editor.ErrorInfo = errorinfo;
            }
        }

        /// <summary>
        /// Gets the selected browsable.
        /// </summary>
        /// <returns>Browsable</returns>
        private IBrowsable GetSelectedBrowsable()
        {
            // Invoked by the controller through the Func given to it in InitializeComponent.
            ILocalSelectionProvider selectionProvider = GetGridSelectionProvider();
            // Returns the first selected row, or null when nothing is selected or there is no
            // grid.
            return (selectionProvider != null) ? (selectionProvider.GetSelectedComponents().Cast<IBrowsable>()).FirstOrDefault() : null;
        }

        /// <summary>
        /// Invoked to fetch the tooltips
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="GridToolTipInfoEventArgs">GridToolTipInfoEventArgs</see> instance containing the event data.</param>
        private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs args)
        {
            // For a column not listed below, the empty tip values are copied to the event
            // arguments unchanged.
            ToolTipInfo toolTip = new ToolTipInfo();
            string columnName = args.Cell.ColumnIdentifier;
            // Column names are matched exactly with ordinal comparison, so case matters.
            if (string.Compare(columnName, "OpcCertificateId", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_IdToolTipText, m_CertificateHelpInfo.HelpId.Id);
            }
            else if (string.Compare(columnName, "OpcCertificateApplicant", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_ApplicantToolTipText, m_CertificateHelpInfo.HelpId.Applicant);
            }
            else if (string.Compare(columnName, "OpcCertificateIssuer", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_IssuerToolTipText, m_CertificateHelpInfo.HelpId.Issuer);
            }
            else if (string.Compare(columnName, "OpcCertificateValidTo", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_ValidToToolTipText, m_CertificateHelpInfo.HelpId.ValidTo);
            }
            else if (string.Compare(columnName, "CertificateService", StringComparison.Ordinal) == 0)
            {
                DisplayToolTip(toolTip, m_ServiceToolTipText, m_CertificateHelpInfo.HelpId.Service);
            }

            // The plain text and the rich tip are both passed back to the grid's tooltip manager.
            args.ToolTipText = toolTip.ToolTipStandardText;
            args.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
        }

        /// <summary>
        /// Displays the tool tip.
        /// </summary>
        /// <param name="toolTip">The tool tip info.</param>
        /// <param name="toolTipText">multi language string object containing tool tip text.</param>
        /// <param name="certificateHelpInfo">certificate help info.</param>
        private void DisplayToolTip(ToolTipInfo toolTip, MultiLanguageString toolTipText, string certificateHelpInfo)
        {
            // A null tip info is left as it is.
            if (toolTip == null)
            {
                return;
            }
            // Standard tooltip - is a fallback and should never be empty
            toolTip.ToolTipStandardText = toolTipText;
            // The result of TryResolve is not checked; the rich tip takes whatever the out
            // parameter holds, while the plain text stays as the fallback.
            TipInfo tipInfo;
            m_TipInfoProvider.TryResolve(certificateHelpInfo, null, out tipInfo);
            toolTip.CascadedTipInfo = tipInfo;
        }


        /// <summary>
        /// Initialized the tool tip messages.
        /// </summary>
        private void InitializeToolTipMessages()
        {
            // register for unhandled tooltip requests
            m_ErrorProvider = new ErrorProvider();
            // Registers the error provider for this control.
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);

            // Tooltip texts come from OpcUaResources by resource key.
            m_IdToolTipText = new MultiLanguageString("Column_Id", typeof(OpcUaResources));
            m_ApplicantToolTipText = new MultiLanguageString("Column_Applicant", typeof(OpcUaResources));
            m_IssuerToolTipText = new MultiLanguageString("Column_Issuer", typeof(OpcUaResources));
            m_ValidToToolTipText = new MultiLanguageString("Column_ValidTo", typeof(OpcUaResources));
            m_ServiceToolTipText = new MultiLanguageString("Column_Service", typeof(OpcUaResources));

            // Help info is fetched for the certificate manager object with both flags false.
            m_CertificateHelpInfo = m_CertificateHelpFactory.GetCertificateHelp(CertificateManagerObject, false, false);
        }

        #endregion
    }
}
