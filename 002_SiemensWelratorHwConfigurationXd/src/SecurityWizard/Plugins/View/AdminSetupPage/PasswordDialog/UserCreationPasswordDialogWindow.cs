using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout;
using Siemens.Automation.Umac.BL.UserManagement.Administration;

using IUser=Siemens.Automation.Umac.BL.UserManagement.Administration.IUser;
using Control = System.Windows.Forms.Control;
using DialogResult = System.Windows.Forms.DialogResult;
using FormStartPosition = System.Windows.Forms.FormStartPosition;
using SizeGripStyle = System.Windows.Forms.SizeGripStyle;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog
{
    /// <summary>
    /// Modal dialog that collects a user name and a password twice, then creates the user through
    /// the command handler once the dialog closes with OK.
    /// </summary>
    internal class UserCreationPasswordDialogWindow : Siemens.Automation.UI.Controls.DialogWindow, IUserCreationPasswordDialogWindow
    {
        #region Private Variables
        //create a current culture item
        private readonly CultureInfo m_CurrentCulture = CultureInfo.CurrentCulture;

        private readonly CultureInfo m_InvariantCulture = CultureInfo.InvariantCulture;

        //create the layout manager for the dialog window
        private readonly UserPasswordDialogWindowLayout m_PasswordDialogWindowLayout;

        //reference to hold the umc controller
        private readonly IUmcUserCreationController m_umcUserConfigurationController;

        //Items for buttons
        private Button m_OkButton;

        private Button m_CancelButton;

        //Items for panels
        private Panel m_PagePanel;

        public Panel m_ButtonSectionPanel;
        
        //Items for tool tip info provider
        private ITipInfoProvider m_TipInfoProvider;

        private ToolTipInfo m_ToolTipInfoItem;

        //Items for getting the error provider
        private ErrorProvider m_ErrorProvider;

        /// <summary>
        /// Passed to each password facade, where it decides whether the password policy applies.
        /// </summary>
        private readonly bool m_UsePasswordPolicy;

        private readonly ICoreObject m_coreObject;
        /// <summary>
        /// Stays null until the dialog is confirmed with OK, and is read back through
        /// IUserCreationPasswordDialogWindow.NewUser.
        /// </summary>
        private IUser m_NewUser;
        #endregion

        #region Constructor
        /// <summary>
        /// UserCreationPasswordDialogWindow: This is the constructor
        /// </summary>
        /// <param name="coreObject">core object the user is created for</param>
        /// <param name="adminSetupDialogWindowController">current controller</param>
        /// <param name="usePasswordPolicy">Flag to decide the password policy</param>
        internal UserCreationPasswordDialogWindow(ICoreObject coreObject, IUmcUserCreationController adminSetupDialogWindowController, bool usePasswordPolicy)
        {
            m_PasswordDialogWindowLayout = new UserPasswordDialogWindowLayout();
            m_coreObject = coreObject;
            m_umcUserConfigurationController = adminSetupDialogWindowController;
            m_UsePasswordPolicy = usePasswordPolicy;
            InitializeComponents();
        }
        #endregion

        #region IUmcDialogWindow members implementation
        IUser IUserCreationPasswordDialogWindow.NewUser => m_NewUser;
        #region IUmcDialogWindow members

        /// <summary>
        /// ShowDialog: Shows the dialog and creates the new user when the dialog is confirmed
        /// </summary>
        /// <returns>the result of the dialog</returns>
        DialogResult IUserCreationPasswordDialogWindow.ShowDialog()
        {
            // The controller is switched to dialog mode before any control is bound to its
            // adapters in DesignDialog.
            m_umcUserConfigurationController.SetDialogMode();
            // get the layout definition for the page
            UserDialogPosition dialogSize = m_PasswordDialogWindowLayout.GetDialogSize(GetLayoutDefinitions());

            // X holds the sum of the rows and Y the sum of the columns, so Y becomes the width and
            // X the height. With the current definitions that is 425 by 223 before DPI scaling.
            Size = new Size(DpiAwarenessHelper.GetScaledValue((int)dialogSize.Y), DpiAwarenessHelper.GetScaledValue((int) dialogSize.X));
            // The page panel takes the full height minus the 75 pixels kept for the button strip.
            // At 100 percent scaling that is 223 - 75 = 148.
            m_PagePanel.Size = new Size(Size.Width, (Size.Height) - DpiAwarenessHelper.GetScaledValue(75));
            m_ButtonSectionPanel.Size = new Size(Size.Width, DpiAwarenessHelper.GetScaledValue(75));

            m_ButtonSectionPanel.BackColor = Color.DarkGray;
            // The button strip starts exactly where the page panel ends, so the two panels never
            // overlap.
            m_ButtonSectionPanel.Location = new Point(0, m_PagePanel.Size.Height);
            //draw the dialog to create a new user
            DesignDialog();

            StartPosition = FormStartPosition.CenterScreen;

            // This calls the base Form.ShowDialog, not the explicit interface method it is in.
            if (ShowDialog() == DialogResult.OK)
            {
                // The adapters hold the values that were bound to the text boxes while the dialog
                // was open.
                var userName = m_umcUserConfigurationController.UserName.PropertyValue.ToString();
                var password = m_umcUserConfigurationController.NewPasswordAdapter.PropertyValue as SecureString;
                IAddUserCommandHandler addUserCommandHandler = new UserCommonCommandHandler(m_coreObject);
                var userCreationStatus = addUserCommandHandler.CallSetUserCommand(m_coreObject, userName, password);
                // If creation does not return Ok, the result becomes None, so the caller cannot
                // treat the dialog as confirmed.
                if(userCreationStatus != HwConfiguration.CommonInterface.CommonCommandResult.Ok)
                {
                    DialogResult = DialogResult.None;
                }
                
                // The handler's NewUser is taken over whatever the creation status was.
                m_NewUser = addUserCommandHandler.NewUser;
            }

            // Returns Cancel, OK, or None when user creation fails after OK.
            return DialogResult;
        }
        #endregion

        #endregion

        #region Private members


        #region UI Initialization & Setup

        /// <summary>
        /// Intializes the basic components used in the dialog box
        /// </summary>
        private void InitializeComponents()
        {
            // Layout stays suspended while controls are added, so it is calculated once at
            // ResumeLayout.
            SuspendLayout();

            // Auto-scaling is set up before any child control is created.
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            // create the button items
            m_OkButton = new Button();
            // The button size used in SetupFooterDialog comes from these default instances. Cancel
            // is placed to the right of OK using OK's width.
            m_CancelButton = new Button();

            //create panel items
            m_PagePanel = new Panel();
            m_ButtonSectionPanel = new Panel();

            //create error provider
            m_ErrorProvider = new ErrorProvider();

            //set button items in button section panel
            m_ButtonSectionPanel.Controls.Add(m_OkButton);
            m_ButtonSectionPanel.Controls.Add(m_CancelButton);


            // add the page and button section to the dialog
            Controls.Add(m_PagePanel);
            // Order of adding matters for docking and z-order only; both panels are placed
            // explicitly in ShowDialog.
            Controls.Add(m_ButtonSectionPanel);

            //set the texts of the buttons
            SetButtonContent();

            //tool tip for buttons
            ButtonToolTipProvider();

            //set the accessible names
            SetAccessibleNames();

            // Resume the form layout
            ResumeLayout();

            // Do not show the size grip
            SizeGripStyle = SizeGripStyle.Hide;
        }

        /// <summary>
        /// SetAccessibleNames: Sets the accessible names of the controls
        /// </summary>
        private void SetAccessibleNames()
        {
            // Fixed accessible names, so they do not depend on the UI language.
            AccessibleName = @"AdminSetupPasswordDialogWindow";

            m_OkButton.AccessibleName = @"m_OkButton";
            m_CancelButton.AccessibleName = @"m_CancelButton";
            m_PagePanel.AccessibleName = @"m_PasswordContentPanel";
            m_ButtonSectionPanel.AccessibleName = @"m_ButtonContentPanel";
        }

        /// <summary>
        /// ButtonToolTipProvider: Creates the button tool tip for buttons
        /// </summary>
        private void ButtonToolTipProvider()
        {
            //create a toolTipInfo instance
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            // This must exist before the Dispose method runs, because Dispose unsubscribes from it
            // without checking for null.
            m_ToolTipInfoItem = new ToolTipInfo();

            //register for the error provider
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);

            //auto connect to events of children
            m_ToolTipInfoItem.AutoConnect(this);
            m_ToolTipInfoItem.ToolTipInfoRequest += OnToolTipRequested;
        }

        /// <summary>
        /// OnToolTipRequested: Provides the event to initialize tool tip
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="toolTipInfoEventArgs">Tool tip event arguments</param>
        private void OnToolTipRequested(object sender, ToolTipInfoEventArgs toolTipInfoEventArgs)
        {
            // Clears the text first, so a control that fails the checks below shows no stale
            // tooltip from the previous control.
            m_ToolTipInfoItem.ToolTipStandardText = string.Empty;

            var sendingControl = sender as Control;
            // Only controls that have both a Tag, used as the resource key, and a Name get a
            // tooltip.
            if (sendingControl == null || sendingControl.Tag == null || string.IsNullOrEmpty(sendingControl.Name))
            {
                return;
            }

            AddToolTipInfo(sendingControl, toolTipInfoEventArgs);
        }

        /// <summary>
        /// AddToolTipInfo: Adds the tool tip information from resource to the event args to display the tool tip
        /// </summary>
        /// <param name="control">Control</param>
        /// <param name="toolTipInfoEventArgs">Tool tip Event Args</param>
        private void AddToolTipInfo(Control control, ToolTipInfoEventArgs toolTipInfoEventArgs)
        {
            // The Tag holds the resource key of the tooltip text in SecurityWizardResources.
            var multiLanguageString = new MultiLanguageString(control.Tag.ToString(), typeof(SecurityWizardResources));

            m_ToolTipInfoItem.ToolTipStandardText = multiLanguageString;

            TipInfo tipInfo;
            // Resolves with no key and no context. The result is handed through as the cascaded
            // tip info as it is.
            m_TipInfoProvider.TryResolve(null, null, out tipInfo);
            m_ToolTipInfoItem.CascadedTipInfo = tipInfo;

            //add the tool tip text and the text
            toolTipInfoEventArgs.ToolTipText = m_ToolTipInfoItem.ToolTipStandardText;
            toolTipInfoEventArgs.FixedFormattedTipInfo = m_ToolTipInfoItem.CascadedTipInfo;
        }

        /// <summary>
        /// SetButtonContent: Sets the text to the buttons
        /// </summary>
        private void SetButtonContent()
        {
            m_OkButton.Text = (new MultiLanguageString(@"OkButtonToolTip", typeof(SecurityWizardResources))).ToString(m_CurrentCulture);
            m_OkButton.Name = @"m_OkButton";
            // The Tag doubles as the tooltip resource key used in AddToolTipInfo.
            m_OkButton.Tag = @"OkButtonToolTip"; //DPI_ONLINEHELP_TAG


            m_CancelButton.Text = (new MultiLanguageString(@"CancelButtonToolTip", typeof(SecurityWizardResources))).ToString(m_CurrentCulture);
            m_CancelButton.Name = @"m_CancelButton";
            m_CancelButton.Tag = @"CancelButtonToolTip"; //DPI_ONLINEHELP_TAG

            // Only Cancel gets its DialogResult here. OK gets its DialogResult in
            // SetupFooterDialog, once the adapters are bound.
            m_CancelButton.DialogResult = DialogResult.Cancel;

            // Enter triggers OK and Esc triggers Cancel.
            AcceptButton = m_OkButton;
            CancelButton = m_CancelButton;
        }
        #endregion

        #region Main Dialog Design Methods

        /// <summary>
        /// SetupFooterDialog: Sets the footer section dialog with button panel
        /// </summary>
        private void SetupFooterDialog()
        {
            m_OkButton.DialogResult = DialogResult.OK;
            m_OkButton.Enabled = true;
            // The facade binds the button to the controller's OK adapter, which can override the
            // Enabled state set just above.
            new ButtonFacade(m_OkButton) { Adapter = m_umcUserConfigurationController.OkButtonAdapter };

            // Uses the same cell as the first password box (row 3, column 3), so OK lines up with
            // the text boxes. X is 185 plus the spacing before scaling.
            UserDialogPosition buttonPosition = m_PasswordDialogWindowLayout.GetPosition(3, 3, 0, 0);

            m_OkButton.Top = DpiAwarenessHelper.GetScaledValue(10);
            m_CancelButton.Top = DpiAwarenessHelper.GetScaledValue(10);

            // Each part is scaled on its own, then the two are added, to match the other
            // DPI-scaled offsets.
            m_OkButton.Left = DpiAwarenessHelper.GetScaledValue((int)buttonPosition.X) + DpiAwarenessHelper.GetScaledValue(70);

            m_CancelButton.Left = m_OkButton.Left + m_OkButton.Width + DpiAwarenessHelper.GetScaledValue(6);
        }

        /// <summary>
        /// GetLayoutDefinitions: Provides the layout definitions for the main dialog
        /// </summary>
        /// <returns>the layout definition of the dialog</returns>
        private UserDialogLayoutDefinition GetLayoutDefinitions()
        {
            // Indices used by GetPosition and GetWidth refer to the order of these calls. Changing
            // the order or count moves every control.
            var layoutDefintion = new UserDialogLayoutDefinition();

            // Define column layout
            layoutDefintion.DefineColumnDefintion(20);
            layoutDefintion.DefineColumnDefintion(160);
            layoutDefintion.DefineColumnDefintion(5);
            layoutDefintion.DefineColumnDefintion(220);
            layoutDefintion.DefineColumnDefintion(20);

            // Define row layout
            layoutDefintion.DefineRowDefintion(50);
            layoutDefintion.DefineRowDefintion(5);

            //Create 2 sections each with a label and text box
            for (var i = 0; i < 2; i++)
            {
                //Label section
                layoutDefintion.DefineRowDefintion(25);
                // the padding between elements is 1 pixel
                layoutDefintion.DefineRowDefintion(1);
            }


            //create the message text box
            layoutDefintion.DefineRowDefintion(25);
            // the padding between elements is 1 pixel
            layoutDefintion.DefineRowDefintion(1);

            // create the password strength 
            layoutDefintion.DefineRowDefintion(15);

            // create the info index box
            layoutDefintion.DefineRowDefintion(70);

            // Fill last pixels by new line ...
            layoutDefintion.DefineRowDefintion(5);

            return layoutDefintion;
        }

        /// <summary>
        /// DesignDialog: This method draws the actual dialog
        /// </summary>
        private void DesignDialog()
        {
            // Uses the current culture, like the buttons, unlike the field labels.
            this.Text = (new MultiLanguageString(@"DialogHeader_AddNewUser", typeof(SecurityWizardResources))).ToString(m_CurrentCulture);

            //Create the username field
            CreateUsernameField();

            //Create password labels
            CreatePasswordLabelField();

            //Create Password Text box, display the password strength and the information index
            CreatePasswordTextBoxField();

            //Create the footer buttons
            SetupFooterDialog();
        }

        /// <summary>
        /// CreateUsernameField: Creates username label and the text box to enter the username
        /// </summary>
        private void CreateUsernameField()
        {
            // label for username
            var usernameLabel = new Label();
            // Row 1, column 1 gives Y = 50 + 5 / 2 = 52.5.
            UserDialogPosition userNameLabelPosition = m_PasswordDialogWindowLayout.GetPosition(1, 1, 0, 0);

            usernameLabel.Text = (new MultiLanguageString(@"UserNameLabel", typeof(SecurityWizardResources))).ToString(m_InvariantCulture);
            // Only Top is set from the layout. Left keeps the default, and the label is
            // right-aligned across columns 0 and 1.
            usernameLabel.Top = (int)userNameLabelPosition.Y;
            usernameLabel.TextAlign = ContentAlignment.TopRight;
            // Column 0 plus the next column, 20 + 160 = 180.
            usernameLabel.Width = (int)m_PasswordDialogWindowLayout.GetWidth(0, 1);
            usernameLabel.LabelLines = LabelLine.LabelLineNone;

            m_PagePanel.Controls.Add(usernameLabel);

            //Textbox for username
            var usernameBox = new TextBox();
            var usernameFacade = new TextBoxFacade(usernameBox);
            UserDialogPosition userNameTextBoxPosition = m_PasswordDialogWindowLayout.GetPosition(1, 3, 0, 0);

            // The control name is read from resources with the invariant culture, so it does not
            // change with the UI language.
            usernameBox.Name = (new MultiLanguageString(@"UserNameTextBox", typeof(SecurityWizardResources))).ToString(m_InvariantCulture);
            usernameBox.Tag = @"UserNameTextBoxToolTip"; //DPI_ONLINEHELP_TAG
            usernameBox.Left = (int)userNameTextBoxPosition.X;
            // Two pixels up, so the text box aligns with the label's text baseline.
            usernameBox.Top = (int)userNameTextBoxPosition.Y - 2;
            // Only column 3, 220 wide.
            usernameBox.Width = (int)m_PasswordDialogWindowLayout.GetWidth(3, 0);
            usernameBox.Text = string.Empty;
            // Binding the adapter makes the controller's UserName hold the entered text, which
            // ShowDialog reads after OK.
            usernameFacade.Adapter = m_umcUserConfigurationController.UserName;
            m_PagePanel.Controls.Add(usernameBox);
        }

        /// <summary>
        /// CreatePasswordLabelField: Creates the two password label
        /// </summary>
        private void CreatePasswordLabelField()
        {
            var userEnterPasswordlabel = new Label();
            // Row 3 gives Y = 80 + 1 / 2 = 80.5.
            UserDialogPosition userEnterPasswordLabelPosition = m_PasswordDialogWindowLayout.GetPosition(3, 1, 0, 0);

            userEnterPasswordlabel.Text = (new MultiLanguageString(@"UserPasswordLabel", typeof(SecurityWizardResources))).ToString(m_InvariantCulture);
            userEnterPasswordlabel.Top = (int)userEnterPasswordLabelPosition.Y;
            userEnterPasswordlabel.TextAlign = ContentAlignment.TopRight;
            userEnterPasswordlabel.Width = (int)m_PasswordDialogWindowLayout.GetWidth(0, 1);
            userEnterPasswordlabel.LabelLines = LabelLine.LabelLineNone;

            m_PagePanel.Controls.Add(userEnterPasswordlabel);

            //Password Label for confirm password
            var userConfirmPasswordLabel = new Label();
            // Row 5 gives Y = 106 + 1 / 2 = 106.5. The position variable is reused for the second
            // label.
            userEnterPasswordLabelPosition = m_PasswordDialogWindowLayout.GetPosition(5, 1, 0, 0);

            userConfirmPasswordLabel.Text = (new MultiLanguageString(@"UserConfirmPasswordLabel", typeof(SecurityWizardResources))).ToString(m_InvariantCulture);
            userConfirmPasswordLabel.Top = (int)userEnterPasswordLabelPosition.Y;
            userConfirmPasswordLabel.TextAlign = ContentAlignment.TopRight;
            userConfirmPasswordLabel.Width = (int)m_PasswordDialogWindowLayout.GetWidth(0, 1);
            userConfirmPasswordLabel.LabelLines = LabelLine.LabelLineNone;

            m_PagePanel.Controls.Add(userConfirmPasswordLabel);

        }

        /// <summary>
        /// CreatePasswordTextBoxField: Creates two password text box
        /// </summary>
        private void CreatePasswordTextBoxField()
        {
            // SecureTextBox keeps the entered password as a SecureString, which ShowDialog reads
            // back from NewPasswordAdapter.
            var userEnterPasswordBox = new SecureTextBox();
            PasswordDialogSecureTextBoxFacade userEnterPasswordFacade = GetPasswordDialogTextBoxFacade(userEnterPasswordBox);
            UserDialogPosition userEnterPasswordTextBoxPosition = m_PasswordDialogWindowLayout.GetPosition(3, 3, 0, 0);

            userEnterPasswordBox.Name = (new MultiLanguageString(@"UserPasswordTextBox", typeof(SecurityWizardResources))).ToString(m_InvariantCulture);
            userEnterPasswordBox.Tag = @"UserPasswordTextBoxToolTip"; //DPI_ONLINEHELP_TAG
            userEnterPasswordBox.AccessibleName = userEnterPasswordBox.Name;
            userEnterPasswordBox.Left = (int)userEnterPasswordTextBoxPosition.X;
            userEnterPasswordBox.Top = (int)userEnterPasswordTextBoxPosition.Y - 2;
            userEnterPasswordBox.Width = (int)m_PasswordDialogWindowLayout.GetWidth(3, 0);
            userEnterPasswordBox.Text = string.Empty;
            // ShowDialog reads only NewPasswordAdapter. The confirmation box is bound separately
            // for the facade's comparison.
            userEnterPasswordFacade.Adapter = m_umcUserConfigurationController.NewPasswordAdapter;
            m_PagePanel.Controls.Add(userEnterPasswordBox);
            
            var userConfirmPasswordBox = new SecureTextBox();
           
            var userConfirmPasswordFacade =  GetPasswordDialogTextBoxFacade(userConfirmPasswordBox);
            userEnterPasswordTextBoxPosition = m_PasswordDialogWindowLayout.GetPosition(5, 3, 0, 0);

            userConfirmPasswordBox.Name = (new MultiLanguageString(@"UserConfirmPasswordTextBox", typeof(SecurityWizardResources))).ToString(m_InvariantCulture);
            userConfirmPasswordBox.Tag = @"UserConfirmPasswordTextBoxToolTip"; //DPI_ONLINEHELP_TAG
            userConfirmPasswordBox.AccessibleName = userConfirmPasswordBox.Name;
            userConfirmPasswordBox.Left = (int)userEnterPasswordTextBoxPosition.X;
            userConfirmPasswordBox.Top = (int)userEnterPasswordTextBoxPosition.Y - 2;
            userConfirmPasswordBox.Width = (int)m_PasswordDialogWindowLayout.GetWidth(3, 0);
            userConfirmPasswordBox.Text = string.Empty;
            userConfirmPasswordFacade.Adapter = m_umcUserConfigurationController.ConfirmPasswordAdapter;
            m_PagePanel.Controls.Add(userConfirmPasswordBox);
        }

        private PasswordDialogSecureTextBoxFacade GetPasswordDialogTextBoxFacade(SecureTextBox passwordBox)
        {
            // Both boxes get the same working context and the same policy flag.
            return new PasswordDialogSecureTextBoxFacade(passwordBox,HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(m_coreObject), m_UsePasswordPolicy);
        }
        #endregion

        #region Dispose Method
        /// <summary>
        /// Dispose the user creation dialog
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Nothing is released on the finalizer path.
            if (!disposing)
            {
                return;
            }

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
                //iterate through every child and dispose it, the sections and page will be disposed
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

            //dispose the tip info provider
            if (m_TipInfoProvider != null)
            {
                m_TipInfoProvider.Dispose();
            }
            m_TipInfoProvider = null;

            //dispose the error provider
            if (m_ErrorProvider != null)
            {
                m_ErrorProvider.Dispose();
            }
            m_ErrorProvider = null;

            // The handler is removed before the reference is dropped, so a late request cannot
            // reach this disposed dialog.
            m_ToolTipInfoItem.ToolTipInfoRequest -= OnToolTipRequested;
            m_ToolTipInfoItem = null;

            //dispose the base dialog window
            base.Dispose(disposing);
         }
        #endregion

        #endregion
    }


}
