using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.BrowsableGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.AssignFullAccessToUserDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Button = Siemens.Automation.UI.Controls.Button;
using Form = Siemens.Automation.UI.Controls.Form;
using Panel = Siemens.Automation.UI.Controls.Panel;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage
{
	/// <summary>
	/// Wizard page listing the users chosen for full access to the configured CPU and the active
	/// users, with a button that opens the selection dialog. The button's enabled state follows the
	/// access-level notification.
	/// </summary>
	class AdministratorSetUpWizardPageView : UserControl
	{
		/// <summary>
		/// Border.
		/// </summary>
		private const int m_LeftIndent = 20;

		/// <summary>
		/// Default component container for view.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Working Context from the Command class.
		/// </summary>
		private readonly IWorkingContext m_ViewWorkingContext;

		/// <summary>
		/// Select Users Button Control.
		/// </summary>
		private Button m_ButtonSelectOrAddUser = null;

		/// <summary>
		/// Access control model of this local device class. 
		/// </summary>
		private readonly IAdministratorSetUpViewModel m_AdministratorSetUpViewModel;

		/// <summary>
		/// Root browsable of the tree.
		/// </summary>
		private IActiveUmcUserRootBrowsable m_RootBrowsable;

		/// <summary>
		/// Device User Account Label
		/// </summary>
		private Control m_UserAccountsWithFullAccessThisDeviceLabelText = null;

		/// <summary>
		/// Top-down container; every control is added to it in call order, so the order in
		/// InitializeComponent is the order on screen.
		/// </summary>
		private FlowLayoutPanel m_FlowLayoutPanelAdminSetUp = null;

		/// <summary>
		/// Cpu coreobject from the Page, it consists of umc information
		/// </summary>
		private ICoreObject m_Cpu;

		/// <summary>
		/// IfullAccess browser panel.
		/// </summary>
		private readonly IDeviceFullAccessUserGridBrowsable m_FullAccessUserGridBrowsable;

		/// <summary>
		/// Hosts the grid passed into the constructor at a fixed scaled size.
		/// </summary>
		private Panel m_AdminSetUpPanel=null;

		/// <summary>
		/// Resolved in SubscribeToAccessLevelChange and used again in Dispose to unsubscribe.
		/// </summary>
		private IHwcnNotificationService m_HwcnNotificationService=null;

		/// <summary>
		/// Handle returned by Subscribe; the same instance must be passed to UnSubscribe.
		/// </summary>
		private IHwcnSubscriptionDetails m_SubscriptionDetails=null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cpu">The global active cpu coreobject</param>
		/// <param name="workingContext">The working context</param>
		/// <param name="deviceUserAccount">The device user account browser</param>
		/// <param name="administratorSetUpViewModel">The view model to this administrator setup view</param>
		public AdministratorSetUpWizardPageView(ICoreObject cpu, IWorkingContext workingContext, Grid deviceUserAccount, IAdministratorSetUpViewModel administratorSetUpViewModel, IDeviceFullAccessUserGridBrowsable fullAccessUserGridBrowsable)
		{
			// Fields are assigned before InitializeComponent because the subscription and the
			// grids built there read m_Cpu, the working context and the view model.
			m_ViewWorkingContext = workingContext;
			m_AdministratorSetUpViewModel = administratorSetUpViewModel;
			m_Cpu = cpu;
			m_FullAccessUserGridBrowsable = fullAccessUserGridBrowsable;

			//Intiate Screen Control
			InitializeComponent(deviceUserAccount);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Clean up
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

			}

			// These controls are also children of the flow panel, so they may already be disposed
			// through components or base.Dispose; setting each field to null keeps this method
			// from disposing it twice.
			if (m_ButtonSelectOrAddUser != null)
			{
				m_ButtonSelectOrAddUser.Dispose();
				m_ButtonSelectOrAddUser = null;
			}

			if (m_UserAccountsWithFullAccessThisDeviceLabelText != null)
			{
				m_UserAccountsWithFullAccessThisDeviceLabelText.Dispose();
				m_UserAccountsWithFullAccessThisDeviceLabelText = null;
			}

			if (m_FlowLayoutPanelAdminSetUp != null)
			{
				m_FlowLayoutPanelAdminSetUp.Dispose();
				m_FlowLayoutPanelAdminSetUp = null;
			}

			if (m_AdminSetUpPanel != null)
			{
				m_AdminSetUpPanel.Dispose();
				m_AdminSetUpPanel = null;
			}

			// Only the concrete root browsable is disposable here; a different implementation is
			// left alone.
			if (m_RootBrowsable as ActiveUmcUserRootBrowsable != null)
			{
				(m_RootBrowsable as ActiveUmcUserRootBrowsable).Dispose();
			}

			// Unsubscribes once, on the managed Dispose path only. Without this the
			// notification service would keep calling OnAccessLevelChange on a disposed button.
			if (disposing && m_HwcnNotificationService != null)
			{
				m_HwcnNotificationService.UnSubscribe(m_SubscriptionDetails);
				m_HwcnNotificationService = null;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>Required method for Designer support - do not modify
		/// the contents of this method with the code editor.</summary>
		private void InitializeComponent(Grid deviceUserAccount)
		{
			components = new System.ComponentModel.Container();
			SuspendLayout();

			this.ApplyAutoScaleDimension();
			this.ApplyAutoScaleMode();

			//Add flowlayout control to size and position the below controls automaticallly.
			m_FlowLayoutPanelAdminSetUp = new FlowLayoutPanel();
			m_FlowLayoutPanelAdminSetUp.FlowDirection = FlowDirection.TopDown;
			m_FlowLayoutPanelAdminSetUp.AutoSize = true;
			m_FlowLayoutPanelAdminSetUp.Padding = new Padding(25, 25, 25, 0);

			//Subscribe to HwcnNotificationService
			SubscribeToAccessLevelChange();

			//Add Admin Panel
			AddAdminSetUpAdminHeaderPanel();

			//Add Select Users Button Control. 
			AddSelectUsersButtonControl();

			//Add User accounts with full access this device label 
			AddUserAccountsWithFullAccessLabel();

			//Browser to add user accoutns with full access this device 
			SetupDeviceUserAccountBrowser(deviceUserAccount);

			//Add the tree view for Active Users
			AddActiveUserGrid();

			//Add FlowLayout Panel control to display the  label, user accounts with full access this device  and the device browser
			Controls.Add(m_FlowLayoutPanelAdminSetUp);

			ResumeLayout();
		}
		#endregion

		/// <summary>
		/// Subscribes to Hwcn notification service to receive 
		/// any update on access level change.
		/// </summary>
		private void SubscribeToAccessLevelChange()
		{
			// Subscribing before AddSelectUsersButtonControl means a notification raised in
			// between would find m_ButtonSelectOrAddUser still null.
			m_HwcnNotificationService = m_Cpu.GetWorkingContext().DlcResolver.Get<IHwcnNotificationService>();
			// The callback receives the enabled flag as an object; see OnAccessLevelChange.
			m_SubscriptionDetails = m_HwcnNotificationService.Subscribe("DisableLegacyAccessControlViaAccessLevel", OnAccessLevelChange);
		}

		/// <summary>
		/// This function determines whether the controls should be in enabled or
		/// disabled state and returns the status flag.
		/// 
		/// Enabled state - only when Access to configured CPU is controlled by user and
		///                 user has selected the legacy access control via user account list		
		/// Disabled state - for other cases
		/// </summary>
		/// <returns>
		/// Boolean value indicating whether controls are enabled or not
		/// </returns>
		private bool IsControlEnabled()
		{
			// Reads the runtime access-control setting from the CPU common module.
			var configBase = GetCpuCommon();

			var accessControlConfig = m_ViewWorkingContext.DlcResolver.Get<IAccessControlConfigurationDataAccessFactory>()
								.Create((IConfigObject)configBase);

			// A non-zero or true AccessControlAtRuntime counts as enabled.
			return Convert.ToBoolean(accessControlConfig.AccessControlAtRuntime);
		}

		/// <summary>
		/// Returns configured CPU common module.
		/// </summary>
		/// <returns>
		/// Configured CPU Common Module
		/// </returns>
		private IConfigBase GetCpuCommon()
		{
			// Position number 5 is taken as the CPU common module. This throws if no element sits
			// at that position.
			return m_Cpu.GetElementByPositionNumber(5).GetConfigObject();
		}

		/// <summary>
		/// Callback method for Hwcn notification service.
		/// 
		/// Triggers control state update.
		/// </summary>
		/// <param name="obj">flag indicating whether controls are enabled or disabled</param>
		private void OnAccessLevelChange(object obj)
		{
            // The payload is converted with invariant culture, so string payloads such as "True"
            // or "False" parse the same in every UI language.
            m_ButtonSelectOrAddUser.Enabled = Convert.ToBoolean(obj, CultureInfo.InvariantCulture);
        }

		/// <summary>
		/// Method to add Button control to the same panel adminSetupFlowLayoutPanel
		/// </summary>
		private void AddSelectUsersButtonControl()
		{
			// Width is in unscaled pixels, unlike the panel sizes, which go through
			// DpiAwarenessHelper.
			m_ButtonSelectOrAddUser = new Button { Width = 400 };

			// The adapter comes from the view model and drives the button's state alongside the
			// notification callback.
			new ButtonFacade(m_ButtonSelectOrAddUser).Adapter = m_AdministratorSetUpViewModel.SelectOrAddUserButtonAdapter;

			var fSupportedResult = new AttributeAccessCode();

			// If the attribute is missing or unreadable, the access code is not okay and the 0
			// default is returned.
			var FSupport=m_Cpu.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("Failsafe_Supported_F_Par_Version", fSupportedResult, 0);

			// The F-user text is shown only when the attribute was read successfully and equals 1;
			// every other case shows the standard text.
			m_ButtonSelectOrAddUser.Text = fSupportedResult.IsOkay && FSupport == 1 ?
								new MultiLanguageString("SelectFUsersText", typeof(SecurityWizardResources)).ToString(CultureInfo.CurrentCulture)
								: new MultiLanguageString("SelectUsersText", typeof(SecurityWizardResources)).ToString(CultureInfo.CurrentCulture);

			m_ButtonSelectOrAddUser.Click += LaunchDialog;

			m_FlowLayoutPanelAdminSetUp.Controls.Add(m_ButtonSelectOrAddUser);
		}

		/// <summary>
		/// Method to add user grid to the same panel adminSetupFlowLayoutPanel
		/// </summary>
		/// <returns>Grid</returns>
		private Grid AddActiveUserGrid()
		{
			// The generic browser must be initialised with the load key before the grid is created
			// from it.
			var genericBrowser = (IGenericBrowser)m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");
			IUmacConfigurationWrapperFactory umacAdminSetUpUserConfigurationWrapperFactory = new UmacConfigurationWrapperFactory(m_Cpu, new UmcUserHwcnModelFactory());

			var umacAdminSetUpUserConfigurationWrapper = umacAdminSetUpUserConfigurationWrapperFactory.CreateUmacConfigurationWrapper();
			var userBrowsableProvider = new AdminSetUpUserBrowsableProvider(m_Cpu, umacAdminSetUpUserConfigurationWrapper);

			// Kept in a field so Dispose can release it.
			m_RootBrowsable = new ActiveUmcUserRootBrowsable(userBrowsableProvider);

			var creatorProvider = new AdminSupportCreatorProvider(genericBrowser, m_RootBrowsable);

			var gridLoadKey = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizardSelectUsers";

			genericBrowser.InitBrowser(gridLoadKey);

			// The grid is added to the flow panel once its size and docking are set.
			var grid = BrowsableGridCreator.CreateGrid(m_ViewWorkingContext, creatorProvider, Supports.Tree);

			SetupActiveUserBrowser(grid);
			m_FlowLayoutPanelAdminSetUp.Controls.Add(grid);
			return grid;
		}

		/// <summary>
		/// Helper Function to clear all child browsables in the tree view
		/// </summary>
		protected void ClearBrowsables()
		{
			//This is to avoid enumerated collection has been modified error
			using (var browsables = new BrowsableCollection(m_FullAccessUserGridBrowsable.ChildBrowsableCollection, BrowsableCollectionBehavior.Default))
			{
				// Iterates over a snapshot so that Remove can change the live collection without
				// invalidating the enumerator.
				foreach (var browsable in browsables)
				{
					m_FullAccessUserGridBrowsable.ChildBrowsableCollection.Remove(browsable);
				}
			}
		}

		/// <summary>
		/// Launches dialog box window assignfullaccesstousers
		/// </summary>
		/// <param name="sender">the sender of the event</param>
		/// <param name="e">event args</param>
		private void LaunchDialog(object sender, EventArgs e)
		{
			// Converts the button's top-left corner to screen coordinates so the dialog opens over
			// the button.
			var point = PointToScreen(new System.Drawing.Point(m_ButtonSelectOrAddUser.Left, m_ButtonSelectOrAddUser.Top));

            IUserFullAcessDialogWindow coreObjectForm = new UserFullAccessDialogWindow(m_Cpu, m_ViewWorkingContext);

            (coreObjectForm as Form).Location = point;
            (coreObjectForm as Form).StartPosition = FormStartPosition.Manual;
			// Manual start position is required, or the Location set above is ignored.
			var result = coreObjectForm.ShowDialog();

			// Cancel or any other non-OK result leaves the current full-access list unchanged.
			if (result.FullAccessDialogResult != DialogResult.OK)
			{
				return;
			}

			// Replaces the list rather than merging into it: the old entries are cleared, then
			// every child chosen in the dialog is added.
			ClearBrowsables();

			foreach (IBrowsable childBrowsableCollection in result.FullAccessUserGridBrowsable.ChildBrowsableCollection)
			{
				m_FullAccessUserGridBrowsable.ChildBrowsableCollection.Add(childBrowsableCollection);
			}
		}


		/// <summary>
		/// Method to create the lable UserAccountsWithFullAccessThisDevice control. This control holds the text to display 
		/// for the standard hmi label welrator panels account and the label for the user accounts with full access this device that holds 
		/// access configuration on the cpu coreobject.
		/// </summary>
		/// <param name="PanelHeader">the header of the panel</param>
		/// <param name="DisplayText">DisplayText to be attached</param>
		/// <param name="accName">AccessName</param>
		/// <returns>Panel Control</returns>
		private Control CreatePanel(string PanelHeader, string DisplayText, string accName)
		{
			// The display text is wrapped as a single-element array of lines.
			return SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(new MultiLanguageString(PanelHeader), new MultiLanguageString[] { DisplayText }, accName);
		}

		/// <summary>
		/// Method to add device user account browser control.
		/// </summary>
		/// <param name="deviceUserAccount">User Account Browser</param>
		private void SetupDeviceUserAccountBrowser(Grid deviceUserAccount)
		{
			var panelAdminSetUp = new Panel();
			m_AdminSetUpPanel = panelAdminSetUp;
			// 500 x 370 logical pixels, scaled for the current DPI.
			panelAdminSetUp.Size = new System.Drawing.Size(DpiAwarenessHelper.GetScaledValue(500), DpiAwarenessHelper.GetScaledValue(370));

			panelAdminSetUp.Controls.Add(deviceUserAccount);

			//Add flow layout control.
			m_FlowLayoutPanelAdminSetUp.Controls.Add(m_AdminSetUpPanel);
		}

		/// <summary>
		/// Assign docking, location and size of the browser panel.
		/// </summary>
		/// <param name="deviceUserAccount">browser control</param>
		private void SetupActiveUserBrowser(Grid deviceUserAccount)
		{
			// m_LeftIndent is used here as a vertical offset; with DockStyle.Bottom the docking
			// layout takes over the position anyway.
			deviceUserAccount.Location = new System.Drawing.Point(0, m_LeftIndent);
			deviceUserAccount.Dock = DockStyle.Bottom;
			deviceUserAccount.Size = new System.Drawing.Size(DpiAwarenessHelper.GetScaledValue(300), DpiAwarenessHelper.GetScaledValue(300));  // Size MUST be set here, otherwise grid control will not be expanded
		}

		/// <summary>
		/// Adds label for the user accounts with full access this device
		/// </summary>
		private void AddUserAccountsWithFullAccessLabel()
		{			
			// " User accounts with full access this device"
			m_UserAccountsWithFullAccessThisDeviceLabelText = CreatePanel(String.Empty, SecurityWizardResources.UserAccountsWithFullAccessThisDeviceLabelText, "UserAccountsWithFullAccessThisDeviceLabelText");

			//Add LabelText flow layout
			m_FlowLayoutPanelAdminSetUp.Controls.Add(m_UserAccountsWithFullAccessThisDeviceLabelText);
		}

		/// <summary>
		/// Helper Function to add admin set up label
		/// </summary>
		private void AddAdminSetUpAdminHeaderPanel()
		{
			// "Administrator set up for these project users"
			// "Users with full rights can address any project object. Remember that there must be a command on the CPU graphical interface (for example, a function with Full Access) for loading the change in the security option to the device."
			
			var panelAdminAccounts = CreatePanel(SecurityWizardResources.AdminSetUpPanelHeader, SecurityWizardResources.AdminSetUpPanelText, "AdminSetUpPanelAccName");			
			// Added first, so the header appears above the button.
			m_FlowLayoutPanelAdminSetUp.Controls.Add(panelAdminAccounts);
		}
	}
}
