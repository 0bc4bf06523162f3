/*
 * Builds the wizard page content for connecting to a user management server: a header panel with
 * text, and below it a control loaded at runtime through the working context's DLC manager. The
 * constructor stores the view model and factory, applies font-based DPI scaling and calls
 * InitializeComponent between SuspendLayout and ResumeLayout. InitializeComponent places the
 * panel, then loads the control, initializes it with the view model's trusted certificate ids and
 * the named object collection, and resizes it and two of its nested children before adding it.
 */
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Class representing the connection to the user management server user control
    /// </summary>
    public class ConnectionToUmcServerView : System.Windows.Forms.UserControl
    {
        #region Private Data fields
        private IConnectionServerViewModel m_ConnectionServerViewModel;
        private readonly IUserControlFactory connectionToUserManagementFactory;
        /// <summary>
        /// Scaled once at construction from 530 wide and 410 high for the loaded control, 270 high
        /// for its first-level child and 190 high for that child's grid.
        /// </summary>
        private int m_UmcTrustedUserControlWidth = DpiAwarenessHelper.GetScaledValue(530);
        private int m_UmcTrustedUserControlheight = DpiAwarenessHelper.GetScaledValue(270);
        private int m_UmcTrustedGridControlheight = DpiAwarenessHelper.GetScaledValue(190);
        private int m_UmcTrustedControlheight = DpiAwarenessHelper.GetScaledValue(410);
        private System.Windows.Forms.Control m_AccessControlConfiguration;
        /// <summary>
        /// Positions inside the loaded control's own Controls collections; the resizing depends on
        /// that control keeping this child layout.
        /// </summary>
        private const int TrustedUserControlIndex = 1;
        private const int TrustedGridControlIndex = 2;
        private const int m_PanelControlYPosition = 20;
        private const string m_AccessControlConfigurationGroupAccName = "AccessControlConfigurationGroup";
        private const string m_AccessControlLabelName = "AccessControlLabel";
        private const string m_ConnectionToUserManagementWizardPageViewAccName = "ConnectionToUserManagementWizardPageView";
        #endregion

        #region UmcOverviewPage Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionToUmcServerView"/> class.
        /// </summary>
        /// <param name="userManagementConnectionServerViewModel">The connection server view model.</param>
        internal ConnectionToUmcServerView(IConnectionServerViewModel userManagementConnectionServerViewModel, IUserControlFactory connectionToUserManagementFactory, NameObjectCollection namedObjectCollection)
        {
            SuspendLayout();
            m_ConnectionServerViewModel = userManagementConnectionServerViewModel;
            this.connectionToUserManagementFactory = connectionToUserManagementFactory;
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            this.InitializeComponent(connectionToUserManagementFactory, namedObjectCollection, m_ConnectionServerViewModel);
            ResumeLayout();
        }
        #endregion

        /// <summary>
        /// The named object collection must hold an IWorkingContext under "WorkingContext" and an
        /// IConfigObject under "ConfigObject". Otherwise the as-cast gives null and the first use
        /// of workingContext throws. The loaded control must implement ICustomControlInitialize and
        /// derive from Control.
        /// </summary>
        private void InitializeComponent(IUserControlFactory connectionToUserManagementFactory, NameObjectCollection nameObjectCollection, IConnectionServerViewModel connectionServerViewModel)
        {
            m_AccessControlConfiguration = CreatePanel(SecurityWizardResources.UserManagementDisplayHeader, SecurityWizardResources.UserManagementDisplayText, m_AccessControlConfigurationGroupAccName);
            DpiAwarenessHelper.AddControl(this, m_AccessControlConfiguration);
            MapUIControlToAdapter();

            IWorkingContext workingContext = nameObjectCollection["WorkingContext"] as IWorkingContext;
            IConfigObject configObject = nameObjectCollection["ConfigObject"] as IConfigObject;

            //load Umc user control
            var dlcFactory = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.XddBusinessLogic.ConnectionToUmcServer.ConnectionToUmcServerPageFactory") as IUserControlFactory;
            var untypedUmcControl = dlcFactory.CreateUserControl("ConnectionToUmcServerId");
            var umcTrustedServerDataAdapterUserControl = untypedUmcControl as ICustomControlInitialize;

            var service = workingContext.DlcResolver.Get<IUmcManagerFactory>();
            var manager = service.Create(configObject);
            var adapters = manager.GetBlPropertyAdapters();
            var UmcTrustedCertificateIdsPropertyAdapter = adapters["UmcTrustedCertificateIds"];

            umcTrustedServerDataAdapterUserControl.Initialize(new UmcTrustedCertificateIdContainer(connectionServerViewModel.UmcTrustedCertificateIds), nameObjectCollection);

            //set child control properties
            var connectionUmcPageControl = (System.Windows.Forms.Control)umcTrustedServerDataAdapterUserControl;
            connectionUmcPageControl.Location = new System.Drawing.Point(10, 140);
            connectionUmcPageControl.Size = new Size(m_UmcTrustedUserControlWidth, m_UmcTrustedControlheight);

            var umcMainControl = connectionUmcPageControl.Controls[TrustedUserControlIndex];
            umcMainControl.Width = m_UmcTrustedUserControlWidth;
            umcMainControl.Height = m_UmcTrustedUserControlheight;

            var umcMainControl_GridControl = umcMainControl.Controls[TrustedGridControlIndex];
            umcMainControl_GridControl.Height = m_UmcTrustedGridControlheight;
            DpiAwarenessHelper.AddControl(this, (System.Windows.Forms.Control) umcTrustedServerDataAdapterUserControl);
        }

        /// <summary>
        /// Wraps the header and the single text line as MultiLanguageString values for the shared
        /// panel creator and passes accName through.
        /// </summary>
        private System.Windows.Forms.Control CreatePanel(string PanelHeader, string DisplayText, string accName)
        {
            return SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(
                new MultiLanguageString(PanelHeader),
                new MultiLanguageString[] { DisplayText }, accName);
        }

        /// <summary>
        /// Maps the UI control to adapter.
        /// </summary>
        private void MapUIControlToAdapter()
        {
            // Only the panel is positioned here, at (5, 20); the loaded control gets its location
            // in InitializeComponent.
            this.AccessibleName = m_ConnectionToUserManagementWizardPageViewAccName;
            m_AccessControlConfiguration.Location = new System.Drawing.Point(5, m_PanelControlYPosition);
        }
    }
}
