/*
 * Shows a grid of authentication certificates and keeps the grid rows and the
 * "AuthenticationCertificatesIds" property adapter in step. InitializeComponent loads the already
 * selected certificates as child rows of a grid browsable and builds the grid over it. The add-new
 * command then appends an empty row whose applicant picker is wired to
 * CertificatePropertyAdapter_PropertyChanged. Picking a certificate copies its id into the owning
 * row, rebuilds the grid and writes a value built from all rows back to the ids adapter.
 * InitializeComponent must therefore run before any add or pick, since both use the grid and the
 * parent browsable it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls
{
    /// <summary>
    /// User control for the authentication certificates; it registers only the add-new command with
    /// the router.
    /// </summary>
    public class CertificateAuthentification : CertificateClientsBase
    {
        #region Private Members

        /// <summary>
        /// Grid shown to the user; created in InitializeComponent, refreshed by UpdateGrid and
        /// Rebuild, and disposed and cleared in Dispose.
        /// </summary>
        private Grid m_BrowsableGrid;
        private Siemens.Automation.UI.Controls.Label m_Certificates;
        /// <summary>
        /// Parent browsable whose IntermediateChildBrowsables are the grid rows, both the loaded
        /// certificates and the rows added by the add-new command.
        /// </summary>
        private CertificateGridBrowsable m_ServerCertificateBrowsable;
        /// <summary>
        /// Adapter found by the name "AuthenticationCertificatesIds" in the inherited
        /// PropertyAdapters; FirstOrDefault leaves it null when no adapter has that name.
        /// </summary>
        private IPropertyAdapter m_ServerCertificateIdsPropertyAdapter;

        #endregion

        #region Overridden Methdos

        /// <summary>
        /// Checks the online status of a grid.
        /// </summary>
        /// <param name="configObject">The configuration object.</param>
        protected override void CheckGridStatusOnline(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase configObject)
        {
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

            // Each add creates a new row with its own adapter set, so the change handler can find
            // the row that owns the adapter that fired.
            ServerCertificateBrowsable serverCertificateBrowsable = new ServerCertificateBrowsable();
            serverCertificateBrowsable.PropertyAdapters.AddRange(CreatePropertyAdapters());
            m_ServerCertificateBrowsable.IntermediateChildBrowsables.Add(serverCertificateBrowsable);

            // A new provider over the same parent browsable is passed to UpdateGrid, so the grid
            // takes in the row just added.
            CertificateGridSupportCreatorProvider provider = new CertificateGridSupportCreatorProvider(GenericBrowser, m_ServerCertificateBrowsable, ViewWorkingContext);
            BrowsableGridCreator.UpdateGrid(m_BrowsableGrid, ViewWorkingContext, provider, Supports.GridOperations | Supports.RowHeader | Supports.Bookmarks);
            // The refreshed grid is handed back to the caller as the command's return value.
            returnValue.ReturnValue = m_BrowsableGrid;
            returnValue.ReturnCode = CommandReturnCodes.Processed;
            return returnValue;

        }

        /// <summary>
        /// Executes the Delete command.
        /// </summary>
        /// <param name="selectedBrowsables">The selected browsables.</param>
        /// <returns>CommandResult</returns>
        protected override CommandResult ExecuteDeleteCommand(IList<IBrowsable> selectedBrowsables)
        {
            // Reports Processed without removing any row from the parent browsable.
            return new CommandResult(CommandReturnCodes.Processed);
        }

        private void CertificatePropertyAdapter_PropertyChanged(object sender, Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            // The sender is the applicant picker adapter, and its value is the picked certificate
            // browsable.
            var propertyAdapter = sender as IPropertyAdapter;
            var certificate = propertyAdapter.PropertyValue as IBrowsable;

            // The grid selection is read only to serve as the fallback row named in the comment
            // below.
            var selectionProvider = new Siemens.Automation.FrameApplication.BrowsableGridSupport.GridSelectionProvider(m_BrowsableGrid);
            var selectedBrowsables = selectionProvider.GetSelectedComponents();
            var browsableList = selectedBrowsables.Cast<IBrowsable>();
            // The row receiving the id is the row that owns the sender; the grid selection is only
            // used when no row owns it.
            var browsable = m_ServerCertificateBrowsable.IntermediateChildBrowsables
                                .OfType<ServerCertificateBrowsable>()
                                .FirstOrDefault(row => row.PropertyAdapters.Contains(propertyAdapter))
                            ?? browsableList.FirstOrDefault();
            // With no owning row and an empty selection, no row is changed and the ids adapter
            // keeps its value.
            if (browsable == null)
            {
                return;
            }

            var container = browsable.PropertyContainer();
            // Copies the picked certificate's id into the row's "OpcCertificateId" column, which
            // has no other setter in this class.
            container["OpcCertificateId"].PropertyValue = certificate.PropertyContainer()["OpcCertificateId"].PropertyValue;

            // Rebuild runs before the ids are collected, so the rows passed to GetConstructValue
            // already show the new id.
            m_BrowsableGrid.Rebuild();

            // The stored ids come from every grid row, not only the changed one.
            m_ServerCertificateIdsPropertyAdapter.PropertyValue =
                SecurityHelper.GetConstructValue(m_BrowsableGrid.Body.Rows);
        }

        /// <summary>
        /// Creates the propert adapters.
        /// </summary>
        /// <returns></returns>
        private List<IPropertyAdapter> CreatePropertyAdapters()
        {
            // Id column as a plain string adapter; only the picker's change handler fills it.
            IPropertyAdapter id = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.SimplePropertyAdapter("OpcCertificateId", typeof(string));
            // Applicant column as an object picker over machine certificates; its PropertyChanged
            // subscription is what ties a pick to its row.
            IPropertyAdapter applicant = SecurityHelper.GetObjectPickerPropertyAdapter(OpcUaConfigObject, this
                , Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.MachineCertificate);
            applicant.PropertyChanged +=
                new EventHandler<Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs>(
                    CertificatePropertyAdapter_PropertyChanged);
            // Issuer and valid-to columns are plain adapters created empty.
            IPropertyAdapter issuer = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.SimplePropertyAdapter("OpcCertificateIssuer", typeof(string));
            IPropertyAdapter validTo = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.SimplePropertyAdapter("OpcCertificateValidTo", typeof(DateTime));

            // A new list of new adapters on each call, so no two rows share an adapter instance.
            return new List<IPropertyAdapter>() { id, applicant, issuer, validTo };
        }

        /// <summary>
        /// Registers the command target.
        /// </summary>
        protected override void RegisterCommandTarget()
        {
            // Without a command router the add-new command cannot reach this control.
            if (CommandRouter != null)
            {
                CommandRouter.RegisterCommandTarget(CommandRoutingLevel.BackgroundContainer, this,
                                                    new[] { CertificateConstants.OpcUaServerCertificateAddNew });
            }
        }

        /// <summary>
        /// Gets the grid control.
        /// </summary>
        protected override Grid GetGridControl()
        {
            // Hands no grid to the base class; the grid is used only through m_BrowsableGrid.
            return null;
        }

        /// <summary>
        /// Gets the current grid selection provider.
        /// </summary>
        /// <returns>Selection Provider</returns>
        protected override ILocalSelectionProvider GetGridSelectionProvider()
        {
            // Hands no selection provider to the base class; the change handler builds its own
            // from the grid.
            return null;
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
                if (m_BrowsableGrid != null)
                {
                    // Clearing the field after disposal keeps later null checks from reaching a
                    // disposed grid.
                    m_BrowsableGrid.Dispose();
                    m_BrowsableGrid = null;
                }

                if (m_Certificates != null)
                {
                    m_Certificates.Dispose();
                }

                // Releases the row tree; the rows are dropped together with their parent.
                m_ServerCertificateBrowsable = null;
                if (CommandRouter != null)
                {
                    // Unregisters so the router stops sending the add-new command to a disposed
                    // control.
                    CommandRouter.UnregisterCommandTarget(this);
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void InitializeComponent()
        {
            m_Certificates = new Siemens.Automation.UI.Controls.Label();
            m_ServerCertificateIdsPropertyAdapter = PropertyAdapters.Where(
                    property => property.PropertyName.Equals("AuthenticationCertificatesIds")).FirstOrDefault();

            m_ServerCertificateBrowsable = new CertificateGridBrowsable(ViewWorkingContext);

            foreach (IBrowsable browsable in SecurityHelper.GetSelectedCertificates(OpcUaConfigObject, m_ServerCertificateIdsPropertyAdapter))
            {
                m_ServerCertificateBrowsable.IntermediateChildBrowsables.Add(browsable);
            }

            CertificateGridSupportCreatorProvider provider = new CertificateGridSupportCreatorProvider(GenericBrowser, m_ServerCertificateBrowsable, ViewWorkingContext);
            m_BrowsableGrid = BrowsableGridCreator.CreateGrid(ViewWorkingContext, provider, Supports.GridOperations | Supports.RowHeader | Supports.Bookmarks);

            // suspend all layout
            SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);

            // Setup the subelements

            //
            // CertificatesLabel
            //
            m_Certificates.Name = "m_CertificatesLabel";
            m_Certificates.Text = "Certificates:";
            m_Certificates.Location = new System.Drawing.Point(0, 0);
            m_Certificates.Width = 100;
            Controls.Add(m_Certificates);

            m_BrowsableGrid.Body.GridLayout.HorizontalSeparatorsVisible = true;
            m_BrowsableGrid.Body.GridLayout.VerticalSeparatorsVisible = true;
            m_BrowsableGrid.Body.DisplayIndentations = false;
            m_BrowsableGrid.RowHeader.RowHeaderVisible = true;

            // 
            // grid
            // 
            m_BrowsableGrid.Location = new System.Drawing.Point(0, 20);
            m_BrowsableGrid.Size = new System.Drawing.Size(650, 250);
            m_BrowsableGrid.Dock = System.Windows.Forms.DockStyle.None;
            this.Controls.Add(m_BrowsableGrid);

            ResumeLayout(false);
        }

        #endregion
    }
}
