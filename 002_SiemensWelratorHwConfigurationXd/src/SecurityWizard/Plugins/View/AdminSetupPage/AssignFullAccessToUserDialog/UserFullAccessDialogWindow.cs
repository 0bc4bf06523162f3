/*
 * Shows a modal dialog with a grid of device users that have check boxes, and applies the
 * full-access role to match the boxes that are ticked when the dialog closes with OK. The
 * constructor builds the controls and a configuration wrapper. The interface ShowDialog then sizes
 * the window, adds the user grid and footer, and shows it. The grid's root browsable is shared by
 * three paths: it is created when the grid is built, the New button adds rows to it, and the OK
 * path reads every row to assign or remove the role. The OK path also collects every checked user
 * into the returned grid browsable, while Cancel returns that browsable with no rows added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.BrowsableGrid;
using Button = Siemens.Automation.UI.Controls.Button;
using Panel = Siemens.Automation.UI.Controls.Panel;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.AssignFullAccessToUserDialog;

/// <summary>
/// UserFullAccessDialogWindow to manage user which having full access rights
/// </summary>
internal class UserFullAccessDialogWindow : DialogWindow, IUserFullAcessDialogWindow
{
    #region private members
    /// <summary>
    /// Captured once at construction; all button captions and the window title are resolved in this
    /// culture.
    /// </summary>
    private readonly CultureInfo m_CurrentCulture = CultureInfo.CurrentCulture;
    /// <summary>
    /// Supplies both the overall dialog size and the footer button positions, so both derive from
    /// the same layout grid.
    /// </summary>
    private readonly UserPasswordDialogWindowLayout m_PasswordDialogWindowLayout;
    private Button m_OkButton;
    private Button m_CancelButton;
    private Button m_NewButton;
    private Panel m_PagePanel;

    /// <summary>
    /// The button section panel belonging to this dialog.
    /// </summary>
    public Panel m_ButtonSectionPanel;
    /// <summary>
    /// Created in GridToolTipProvider and replaced in ButtonTooltipProvider; DisplayToolTip uses
    /// whichever instance is current to resolve the cascaded tip info.
    /// </summary>
    private ITipInfoProvider m_TipInfoProvider;
    private ToolTipInfo m_ToolTipInfoItem;
    private ErrorProvider m_ErrorProvider;
    private readonly IWorkingContext m_ViewWorkingContext;
    private ICoreObject m_Cpu;
    /// <summary>
    /// Root of the rows shown in the grid; stays null until AddActiveUserGrid runs, and both the OK
    /// path and the New button handler rely on it being set.
    /// </summary>
    private IActiveUmcUserRootBrowsable m_ActiveAllUmcUserBrowsable;
    /// <summary>
    /// Source of the current full-access users and the only route through which roles are assigned
    /// or removed.
    /// </summary>
    private IUmacAdminSetUpConfigurationWrapper umacAdminSetUpConfigurationWrapper;
    private MultiLanguageString m_UserNameToolTipText;
    private Grid m_BrowsableGrid;
    #endregion

    #region constructors
    /// <summary>
    /// InitializeComponents only builds controls, so it can run before the wrapper exists; the
    /// wrapper is first needed when ShowDialog builds the grid.
    /// </summary>
    internal UserFullAccessDialogWindow(ICoreObject cpu, IWorkingContext workingContext)
    {
        m_Cpu = cpu;
        m_ViewWorkingContext = workingContext;
        m_PasswordDialogWindowLayout = new UserPasswordDialogWindowLayout();
        InitializeComponents();
        var umacAdminSetUpConfigFactory = new UmacConfigurationWrapperFactory(m_Cpu, new UmcUserHwcnModelFactory());
        umacAdminSetUpConfigurationWrapper = umacAdminSetUpConfigFactory.CreateUmacConfigurationWrapper();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Explicit interface implementation, so the unqualified ShowDialog call inside resolves to the
    /// Form's modal ShowDialog rather than to itself.
    /// </summary>
    IUserFullAccessDialogWindowResult IUserFullAcessDialogWindow.ShowDialog()
    {
        var dialogSize = m_PasswordDialogWindowLayout.GetDialogSize(GetLayoutDefinitions());
        // Width and height come from the two components of the layout size, each scaled for DPI,
        // with 150 added to the height before scaling.
        Size = new Size(DpiAwarenessHelper.GetScaledValue((int)dialogSize.Y), DpiAwarenessHelper.GetScaledValue((int)dialogSize.X + 150));
        // The page panel takes the dialog height minus a 75-unit footer. For example, a height of
        // 500 with a scaled footer of 75 gives a 425-high page panel, and the button panel is then
        // placed at y = 425.
        m_PagePanel.Size = new Size(Size.Width, Size.Height - DpiAwarenessHelper.GetScaledValue(75));
        m_ButtonSectionPanel.Size = new Size(Size.Width, DpiAwarenessHelper.GetScaledValue(75));

        m_ButtonSectionPanel.BackColor = Color.DarkGray;
        m_ButtonSectionPanel.Location = new Point(0, m_PagePanel.Size.Height);
        DesignDialog();
        StartPosition = FormStartPosition.CenterScreen;
        // Result container for checked users; it stays empty unless the dialog closes with OK.
        IDeviceFullAccessUserGridBrowsable fullAccessUserGridBrowsable = new DeviceFullAccessUserAccountGridBrowsable(null, null, null);
        var dialogResult = ShowDialog();
        if (dialogResult == DialogResult.OK)
        {
            // The typed foreach casts each child, so a row of any other browsable type throws
            // InvalidCastException.
            foreach (UmacActiveUserBrowsable browsable in m_ActiveAllUmcUserBrowsable.ChildBrowsables)
            {
                UpdateActiveUserBasedOnSelection(fullAccessUserGridBrowsable, browsable);
            }
            return new UserFullAccessDialogWindowResult(fullAccessUserGridBrowsable, DialogResult.OK);
        }
        return new UserFullAccessDialogWindowResult(fullAccessUserGridBrowsable, DialogResult.Cancel);
    }

    private void UpdateActiveUserBasedOnSelection(IDeviceFullAccessUserGridBrowsable fullAccessUserGridBrowsable, UmacActiveUserBrowsable browsable)
    {
        UmacActiveUserBrowsable umcBrowsable = browsable;
        // Properties are read by name; these names match the adapters built in
        // UpdateAllUsersBrowsable, so users added through the New button are handled like existing
        // rows. The casts unbox and throw if a value is null or of another type.
        string userName = ((IPropertyContainer)umcBrowsable)["Name"].PropertyValue.ToString();
        var userSelection = (CheckState)((IPropertyContainer)umcBrowsable)["UserCheck"].PropertyValue;
        UmcUserType userType = (UmcUserType)((IPropertyContainer)umcBrowsable)["UserType"].PropertyValue;
        IUmcUserHwcnModel userHwcnModel = new UmcUserHwcnModel(userName, userType);
        UpdateUserWithRole(fullAccessUserGridBrowsable, userSelection, userHwcnModel);
    }

    private void UpdateUserWithRole(IDeviceFullAccessUserGridBrowsable fullAccessUserGridBrowsable, CheckState userSelection, IUmcUserHwcnModel userHwcnModel)
    {
        // A user counts as already having full access only when both the ordinal name and the user
        // type match an existing entry.
        var isUserHavingHighestRights = umacAdminSetUpConfigurationWrapper.GetUsersWithFullAccessRights().Any(x => x.UmcUserName.Equals(userHwcnModel.UmcUserName, StringComparison.Ordinal) && x.TypeOfUmcUser.Equals(userHwcnModel.TypeOfUmcUser));

        // Outcomes: checked and not yet full access means added to the result and assigned;
        // checked and already full access means added only; unchecked with full access means the
        // role is removed; unchecked without it, or Indeterminate, leaves the user unchanged.
        if (userSelection == CheckState.Checked)
        {
            UpdateUnAssignedRoleToSelectedUser(fullAccessUserGridBrowsable, userHwcnModel, isUserHavingHighestRights);
        }
        else if (userSelection == CheckState.Unchecked && isUserHavingHighestRights)
        {
            RemovePLCAdminRole(userHwcnModel.TypeOfUmcUser, userHwcnModel.UmcUserName);
        }
    }

    private void UpdateUnAssignedRoleToSelectedUser(IDeviceFullAccessUserGridBrowsable fullAccessUserGridBrowsable, IUmcUserHwcnModel userHwcnModel, bool isUserHavingHighestRights)
    {
        var propertyContainerFactory = new DeviceUserBrowsablePropertyContainerFactory();
        var deviceFullAccessUserAccountBrowsableFactory = (IDeviceFullAccessUserAccountBrowsableFactory)new DeviceFullAccessUserAccountBrowsableFactory();
        // Every checked user gets a fresh row in the returned grid, whether or not it already had
        // the role.
        var fullAccessUserAccountBrowsable = deviceFullAccessUserAccountBrowsableFactory.CreateDeviceFullAccessUserAccountBrowsable(userHwcnModel, propertyContainerFactory.CreateDeviceUserBrowsablePropertyContainer());
        fullAccessUserGridBrowsable.ChildBrowsableCollection.Add(fullAccessUserAccountBrowsable);
        // Skips the assignment for users who already hold full access, so the role is not assigned
        // twice.
        if (!isUserHavingHighestRights)
        {
            AssignPLCAdminRole(userHwcnModel.TypeOfUmcUser, userHwcnModel.UmcUserName);
        }
    }

    private void AssignPLCAdminRole(UmcUserType type, string name)
    {
        // Resolves the user model from type and name before changing the role; RemovePLCAdminRole
        // below follows the same lookup.
        IUser userBasedOnTypeAndName = umacAdminSetUpConfigurationWrapper.GetUserBasedOnTypeAndName(type, name);
        umacAdminSetUpConfigurationWrapper.AssignFullAccessRoleToUser(userBasedOnTypeAndName);
    }

    private void RemovePLCAdminRole(UmcUserType type, string name)
    {
        IUser userBasedOnTypeAndName = umacAdminSetUpConfigurationWrapper.GetUserBasedOnTypeAndName(type, name);
        umacAdminSetUpConfigurationWrapper.RemoveFullAccessRoleofUser(userBasedOnTypeAndName);
    }

    #endregion

    #region private Methods
    private void InitializeComponents()
    {
        // Layout stays suspended while all controls are created and added, and is resumed once at
        // the end.
        SuspendLayout();
        DpiAwarenessHelper.ApplyAutoScaleDimension(this);
        DpiAwarenessHelper.ApplyAutoScaleMode(this);
        m_OkButton = new Button();
        m_CancelButton = new Button();
        m_NewButton = new Button();
        m_PagePanel = new Panel();
        m_ButtonSectionPanel = new Panel();
        m_ErrorProvider = new ErrorProvider();
        // Must run before ButtonTooltipProvider, which disposes the tip provider created here and
        // creates a new one.
        GridToolTipProvider();
        m_ButtonSectionPanel.Controls.Add(m_NewButton);
        m_ButtonSectionPanel.Controls.Add(m_OkButton);
        m_ButtonSectionPanel.Controls.Add(m_CancelButton);
        Controls.Add(m_PagePanel);
        Controls.Add(m_ButtonSectionPanel);
        // Sets the Name and Tag values that the button tooltip handler later checks, so it has to
        // run before tooltips are requested.
        SetButtonContent();
        ButtonTooltipProvider();
        SetAccessibleNames();
        ResumeLayout();
        SizeGripStyle = SizeGripStyle.Hide;
    }

    /// <summary>
    /// Sets the accessible names.
    /// </summary>
    private void SetAccessibleNames()
    {
        AccessibleName = "AdminSetupPasswordDialogWindow";
        m_OkButton.AccessibleName = "m_OkButton";
        m_CancelButton.AccessibleName = "m_CancelButton";
        m_PagePanel.AccessibleName = "m_PasswordContentPanel";
        m_ButtonSectionPanel.AccessibleName = "m_ButtonContentPanel";
    }

    /// <summary>
    /// used to register the tool tip to the navigation table when ever tool tip event
    /// is called
    /// </summary>
    private void ButtonTooltipProvider()
    {
        // Releases the provider created by GridToolTipProvider before replacing it.
        m_TipInfoProvider?.Dispose();
        m_TipInfoProvider = TipInfoProviderFactory.Create();
        m_ToolTipInfoItem = new ToolTipInfo();
        m_ToolTipInfoItem.AutoConnect(this);
        m_ToolTipInfoItem.ToolTipInfoRequest += OnButtonToolTipRequested;
    }

    /// <summary>
    /// Used to show the tool tip when ever the mouse is over the control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="toolTipInfoEventArgs"></param>
    private void OnButtonToolTipRequested(object sender, ToolTipInfoEventArgs toolTipInfoEventArgs)
    {
        // Cleared first so a control without a Tag or Name does not show the text left from the
        // previous request.
        m_ToolTipInfoItem.ToolTipStandardText = string.Empty;
        if (sender is Control control && control.Tag != null &&
            !string.IsNullOrEmpty(control.Name))
        {
            AddButtonToolTipInfo(control, toolTipInfoEventArgs);
        }
    }

    /// <summary>
    /// Adds the Button tool tip info.
    /// </summary>
    /// <param name="control">
    /// The control.
    /// </param>
    /// <param name="toolTipInfoEventArgs">
    /// The tool tip info event args.
    /// </param>
    private void AddButtonToolTipInfo(Control control,
        ToolTipInfoEventArgs toolTipInfoEventArgs)
    {
        // Only the three footer buttons get tooltips; their Tag holds the same resource key that
        // SetButtonContent used for the caption.
        if (control.Name == "m_NewButton" || control.Name == "m_OkButton" || control.Name == "m_CancelButton")
        {
            // The null-forgiving operator is safe here because the caller has already checked that
            // Tag is not null.
            MultiLanguageString buttonFixedText = new MultiLanguageString(control.Tag.ToString()!, typeof(SecurityWizardResources));
            m_ToolTipInfoItem.ToolTipStandardText = buttonFixedText;
            toolTipInfoEventArgs.ToolTipText = m_ToolTipInfoItem.ToolTipStandardText;
            toolTipInfoEventArgs.FixedFormattedTipInfo = m_ToolTipInfoItem.CascadedTipInfo;
        }
    }

    /// <summary>
    /// used to register the tool tip to the grid when ever tool tip event
    /// is called on columns
    /// </summary>
    private void GridToolTipProvider()
    {
        // Also used for grid header tips; ButtonTooltipProvider disposes and replaces this
        // instance shortly afterwards.
        m_TipInfoProvider = TipInfoProviderFactory.Create();
        ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
        // ToolTip sets
        m_UserNameToolTipText = new MultiLanguageString("Column_UserName", typeof(SecurityWizardResources));
    }

    /// <summary>
    /// Handles the ToolTipInfoRequest event of the grid column header.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="gridToolTipInfoEventArgs">The <see cref="Siemens.Automation.UI.Controls.Grid.GridToolTipInfoEventArgs"/> instance containing the event data.</param>
    private void OnGridToolTipRequest(object sender, GridToolTipInfoEventArgs gridToolTipInfoEventArgs)
    {
        // create a new tooltip
        var toolTip = new ToolTipInfo();
        // Only the "Name" column gets text; any other column gets whatever the freshly created
        // ToolTipInfo holds.
        string columnIdentifier = gridToolTipInfoEventArgs.Cell.ColumnIdentifier;
        if (string.Compare(columnIdentifier, "Name", StringComparison.Ordinal) == 0)
        {
            DisplayToolTip(toolTip, m_UserNameToolTipText);
        }
        gridToolTipInfoEventArgs.ToolTipText = toolTip.ToolTipStandardText;
        gridToolTipInfoEventArgs.FixedFormattedTipInfo = toolTip.CascadedTipInfo;
    }

    private void DisplayToolTip(ToolTipInfo toolTip, MultiLanguageString toolTipText)
    {
        if (toolTip == null)
        {
            return;
        }
        toolTip.ToolTipStandardText = toolTipText;
        // The result of TryResolve is ignored; tipInfo is assigned to the tooltip whether or not
        // the resolve succeeds.
        m_TipInfoProvider.TryResolve(null, null, out var tipInfo);
        toolTip.CascadedTipInfo = tipInfo;
    }

    /// <summary>
    /// Sets the button content of Ok and cancel button.
    /// </summary>
    private void SetButtonContent()
    {
        m_OkButton.Text = new MultiLanguageString("OkButtonToolTip", typeof(SecurityWizardResources)).ToString(m_CurrentCulture);
        m_OkButton.Name = "m_OkButton";
        m_OkButton.Tag = "OkButtonToolTip";
        m_CancelButton.Text = new MultiLanguageString("CancelButtonToolTip", typeof(SecurityWizardResources)).ToString(m_CurrentCulture);
        m_CancelButton.Name = "m_CancelButton";
        m_CancelButton.Tag = "CancelButtonToolTip";
        // Only Cancel gets its DialogResult here; OK gets DialogResult.OK later in
        // SetupFooterDialog.
        m_CancelButton.DialogResult = DialogResult.Cancel;
        m_NewButton.Text = new MultiLanguageString("AddNewProjectUserButtonToolTip", typeof(SecurityWizardResources)).ToString(m_CurrentCulture);
        m_NewButton.Name = "m_NewButton";
        m_NewButton.Tag = "AddNewProjectUserButtonToolTip";
        m_NewButton.Click += M_NewButton_Click;
        // Enter triggers the OK button and Escape triggers the Cancel button.
        AcceptButton = m_OkButton;
        CancelButton = m_CancelButton;
    }

    private void M_NewButton_Click(object sender, EventArgs e)
    {
        // Creates a user through a separately registered command target. The CPU's parent is the
        // command object and the CPU is passed as the "Cpu" argument.
        ICommandProcessor commandProcessor = (ICommandProcessor)m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true);
        ICommand command = commandProcessor.CreateCommand("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.CommandTarget");
        command.CommandObjects = new ICoreObject[]
        {
            NavigationUtilities.GetParent(m_Cpu)
        };
        command.WorkingContext = m_ViewWorkingContext;
        command.Arguments.Add("Cpu", m_Cpu);
        commandProcessor.Execute(command);
        // The command is expected to return a bool; on success it also places the created IUser
        // under the "User" argument. A null return value makes this unboxing cast throw.
        bool result = (bool)command.CommandResult.ReturnValue;
        if (result)
        {
            IUser user = (IUser)command.Arguments["User"];
            // Adds the new user as a checked row, so pressing OK afterwards assigns it the
            // full-access role.
            UpdateAllUsersBrowsable(user);
        }
    }

    private void SetupFooterDialog()
    {
        m_OkButton.DialogResult = DialogResult.OK;
        m_OkButton.Enabled = true;
        // The OK button is positioned from a cell of the layout grid; the other buttons are placed
        // relative to fixed offsets.
        var footerLocationPoints = m_PasswordDialogWindowLayout.GetPosition(3, 3, 0, 0);
        m_OkButton.Top = DpiAwarenessHelper.GetScaledValue(10);
        m_CancelButton.Top = DpiAwarenessHelper.GetScaledValue(10);
        m_NewButton.Top = DpiAwarenessHelper.GetScaledValue(10);
        m_OkButton.Left = DpiAwarenessHelper.GetScaledValue((int)footerLocationPoints.X) + DpiAwarenessHelper.GetScaledValue(70);
        // Cancel follows OK with a 6-unit scaled gap, while New is pinned near the left edge.
        m_CancelButton.Left = m_OkButton.Left + m_OkButton.Width + DpiAwarenessHelper.GetScaledValue(6);
        m_NewButton.Left = DpiAwarenessHelper.GetScaledValue(15);
        // The width is set as a plain 150, not passed through DPI scaling like the other values.
        m_NewButton.Width = 150;
    }

    /// <summary>
    /// Get the UserPasswordDialogWindow layout
    /// </summary>
    /// <returns>
    /// Return the layout of UserPasswordDialogWindow
    /// </returns>
    private UserDialogLayoutDefinition GetLayoutDefinitions()
    {
        // The columns total 20+160+5+220+20 = 425 units. The rows total 50+5+2×(25+1)+25+1+15+70+5
        // = 223 units.
        UserDialogLayoutDefinition userDialogLayout = new UserDialogLayoutDefinition();
        userDialogLayout.DefineColumnDefintion(20);
        userDialogLayout.DefineColumnDefintion(160);
        userDialogLayout.DefineColumnDefintion(5);
        userDialogLayout.DefineColumnDefintion(220);
        userDialogLayout.DefineColumnDefintion(20);
        userDialogLayout.DefineRowDefintion(50);
        userDialogLayout.DefineRowDefintion(5);
        // Adds two 25/1 row pairs; together with the pair after the loop, there are three such
        // pairs.
        for (int i = 0; i < 2; i++)
        {
            userDialogLayout.DefineRowDefintion(25);
            userDialogLayout.DefineRowDefintion(1);
        }
        userDialogLayout.DefineRowDefintion(25);
        userDialogLayout.DefineRowDefintion(1);
        userDialogLayout.DefineRowDefintion(15);
        userDialogLayout.DefineRowDefintion(70);
        userDialogLayout.DefineRowDefintion(5);
        return userDialogLayout;
    }

    /// <summary>
    /// Creates the active user grid
    /// </summary>
    private void AddActiveUserGrid()
    {
        // This creates the root browsable that ShowDialog's OK path and the New button handler
        // use, so DesignDialog must run before either of them.
        IGenericBrowser genericBrowser = (IGenericBrowser)m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");
        IUserBrowsableProvider userBrowsableProvider = new AdminSetUpUserBrowsableProvider(m_Cpu, umacAdminSetUpConfigurationWrapper);
        m_ActiveAllUmcUserBrowsable = new ActiveUmcUserRootBrowsable(userBrowsableProvider);
        AbstractSupportCreatorProvider serviceProvider = new AdminSupportCreatorProvider(genericBrowser, m_ActiveAllUmcUserBrowsable);
        string browserView = "Siemens.Simatic.HwConfiguration.XddBusinessLogic.SecurityWizardSelectUsers";
        // The browser view must be initialized before the grid is created from the support
        // provider.
        genericBrowser.InitBrowser(browserView);
        m_BrowsableGrid = BrowsableGridCreator.CreateGrid(m_ViewWorkingContext, serviceProvider);
        m_PagePanel.Controls.Add(m_BrowsableGrid);
        // The header tooltip handler is hooked here and unhooked in Dispose before the grid is
        // disposed.
        m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnGridToolTipRequest;
    }

    /// <summary>
    /// This function updates the userHwModel that was created newly .
    /// </summary>
    /// <param name="user"></param>
    private void UpdateAllUsersBrowsable(IUser user)
    {
        // Users added through the dialog are always treated as local users.
        IUmcUserHwcnModel userHwcnModel = new UmcUserHwcnModel(user.Name, UmcUserType.LocalUser);
        // The property names "Name", "UserIcon", "UserCheck" and "UserType" must match those read
        // in UpdateActiveUserBasedOnSelection and shown by the grid.
        SimplePropertyAdapter namePropertyAdapter = new SimplePropertyAdapter("Name", typeof(string))
        {
            Enable = true,
            PropertyValue = userHwcnModel.UmcUserName
        };
        SimplePropertyAdapter userIconPropertyAdapter = new SimplePropertyAdapter("UserIcon", typeof(ImageResource))
        {
            PropertyValue = userHwcnModel.UserIcon
        };
        SimplePropertyAdapter userCheckPropertyAdapter = new SimplePropertyAdapter(m_Cpu, "UserCheck", typeof(CheckState))
        {
            ReadOnly = false,
            Enable = true,
            PropertyValue = CheckState.Checked
        };
        SimplePropertyAdapter userTypePropertyAdapter = new SimplePropertyAdapter(m_Cpu, "UserType", typeof(UmcUserType))
        {
            ReadOnly = false,
            Enable = true,
            PropertyValue = userHwcnModel.TypeOfUmcUser
        };
        IBrowsable userBrowsable = new UmacActiveUserBrowsable(new List<IPropertyAdapter> { userCheckPropertyAdapter, userIconPropertyAdapter, namePropertyAdapter, userTypePropertyAdapter });
        // Adding the row to the shared root lets the OK loop process it like the users loaded from
        // the provider.
        m_ActiveAllUmcUserBrowsable.ChildBrowsables.Add(userBrowsable);
    }

    /// <summary>
    /// Designs the dialog.
    /// </summary>
    private void DesignDialog()
    {
        Text = new MultiLanguageString("SelectUsersText", typeof(SecurityWizardResources)).ToString(m_CurrentCulture);
        // The grid must exist before the footer is laid out and before the dialog is shown.
        AddActiveUserGrid();
        SetupFooterDialog();
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Releases the controls and providers and detaches event handlers. Each field is set to null
    /// after release so that a repeated call skips it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (m_OkButton != null)
            {
                m_OkButton.Dispose();
                m_OkButton = null;
            }
            if (m_CancelButton != null)
            {
                m_CancelButton.Dispose();
                m_CancelButton = null;
            }
            if (m_PagePanel != null)
            {
                // Disposes the children of the page panel, which include the user grid, before the
                // panel itself.
                foreach (Control control in m_PagePanel.Controls)
                {
                    control?.Dispose();
                }
                m_PagePanel.Dispose();
                m_PagePanel = null;
            }
            if (m_ButtonSectionPanel != null)
            {
                m_ButtonSectionPanel.Dispose();
                m_ButtonSectionPanel = null;
            }
            m_TipInfoProvider?.Dispose();
            m_TipInfoProvider = null;
            m_ErrorProvider?.Dispose();
            m_ErrorProvider = null;
            if (m_ToolTipInfoItem != null)
            {
                // Detaches the button tooltip handler so the tooltip item keeps no reference to
                // this window.
                m_ToolTipInfoItem.ToolTipInfoRequest -= OnButtonToolTipRequested;
            }
            m_ToolTipInfoItem = null;
            if (m_NewButton != null)
            {
                m_NewButton.Click -= M_NewButton_Click;
                m_NewButton.Dispose();
                m_NewButton = null;
            }

            if (m_BrowsableGrid != null)
            {
                // Detaches the header tooltip handler before the grid is disposed.
                m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= OnGridToolTipRequest;
                m_BrowsableGrid.Dispose();
                m_BrowsableGrid = null;
            }
            base.Dispose(disposing);
        }
    }
    #endregion
}
