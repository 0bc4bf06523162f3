/*
 * Builds and shows a modal WinForms dialog for entering master-secret passwords, with one, two or
 * three secure text boxes depending on the mode. The constructor creates the fixed parts: OK and
 * Cancel buttons, a content panel, a button panel, and the tooltip and error provider wiring. The
 * ShowDialog interface method then sets the mode on the controller, sizes the window from the
 * layout helper, adds the header and password rows, and places the buttons. Each text box and the
 * OK button are bound to property adapters taken from the controller, which also builds the result
 * once the user confirms with OK.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using System;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Windows.Forms;
using Button = Siemens.Automation.UI.Controls.Button;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using Panel = Siemens.Automation.UI.Controls.Panel;
using Label = Siemens.Automation.UI.Controls.Label;
using PictureBox = Siemens.Automation.UI.Controls.PictureBox;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal class PasswordDialogWindow : DialogWindow, IPasswordDialogWindow
    {
        private readonly PasswordDialogWindowLayout m_PasswordDialogWindowLayout;
        private readonly IPasswordDialogWindowController m_PasswordDialogWindowController;
        /// <summary>
        /// Set by ShowDialog before DesignDialog runs, because CreateHeaderContent and GetIcon read
        /// it to pick the header text and icon.
        /// </summary>
        private MasterSecretDialogMode m_MasterSecretDialogMode;

        private Button m_OkButton;
        private Button m_CancelButton;
        private Panel m_PagePanel;
        public Panel m_ButtonSectionPanel;

        private ITipInfoProvider m_TipInfoProvider;
        private ToolTipInfo m_ToolTipInfoItem;
        private ErrorProvider m_ErrorProvider;
        private readonly IWorkingContext m_workingContext;
        /// <summary>
        /// Passed to the facades of the new and confirm password boxes only; the old-password box
        /// always gets false and no working context.
        /// </summary>
        private readonly bool m_UsePasswordPolicy;

        internal PasswordDialogWindow(IWorkingContext workingContext, IPasswordDialogWindowController passwordDialogWindowController, bool usePasswordPolicy)
        {
            m_PasswordDialogWindowLayout = new PasswordDialogWindowLayout();
            m_PasswordDialogWindowController = passwordDialogWindowController;
            m_workingContext = workingContext;
            m_UsePasswordPolicy = usePasswordPolicy;
            InitializeComponents();
        }

        /// <summary>
        /// Returns null when the dialog closes with anything other than OK, such as Cancel or
        /// Escape; otherwise it returns the result the controller builds from the bound adapters.
        /// </summary>
        PasswordDialogWindowResult IPasswordDialogWindow.ShowDialog(MasterSecretDialogMode dialogMode, LayoutDefinitionDetails layoutDefinitionDetails)
        {
            PasswordDialogWindowResult dialogResult = null;
            this.m_MasterSecretDialogMode = dialogMode;
            this.Text = GetDiglogWindowTitle(dialogMode);
            // Must run before DesignDialog. It fills the controller's active adapter list, and the
            // first OkButtonAdapter read in SetupFooterDialog hands that list to the OK button's
            // adapter.
            m_PasswordDialogWindowController.SetDialogMode(dialogMode);
            // GetDialogSize puts the summed row heights first and the summed column widths second,
            // so the window width below comes from Y and the height from X.
            ContentLayoutDetails dialogSize = m_PasswordDialogWindowLayout.GetDialogSize(layoutDefinitionDetails);

            //Defining the size of the dialogwindow and panel
            Size = new Size(DpiAwarenessHelper.GetScaledValue((int)dialogSize.Y), DpiAwarenessHelper.GetScaledValue((int)dialogSize.X));
            // The button strip takes a fixed 75 scaled pixels off the bottom, e.g. a
            // 300-pixel-high window at 100% scaling leaves 225 pixels for the content panel.
            m_PagePanel.Size = new Size(Size.Width, Size.Height - DpiAwarenessHelper.GetScaledValue(75));

            m_ButtonSectionPanel.Size = new Size(Size.Width, DpiAwarenessHelper.GetScaledValue(75));
            m_ButtonSectionPanel.BackColor = Color.DarkGray;
            // Placed directly under the content panel, so the two panels stack to fill the window
            // height.
            m_ButtonSectionPanel.Location = new Point(0, m_PagePanel.Size.Height);
            // Header, password rows and button positions are added only now because all of them
            // depend on the dialog mode.
            DesignDialog(dialogMode);
            StartPosition = FormStartPosition.CenterScreen;

            // ShowDialog returns OK only through the OK button, whose DialogResult is set in
            // SetupFooterDialog.
            if (ShowDialog() == DialogResult.OK)
            {
                dialogResult = m_PasswordDialogWindowController.GenerateDialogResult();
            }

            return dialogResult;
        }

        private void InitializeComponents()
        {
            // Layout is suspended while controls are created and added, and resumed once at the
            // end so they are not laid out one by one.
            SuspendLayout();

            // DPI scaling settings are applied to the form before any child control is added.
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            m_OkButton = new Button();
            m_CancelButton = new Button();
            m_PagePanel = new Panel();
            m_ButtonSectionPanel = new Panel();
            m_ErrorProvider = new ErrorProvider();
            
            // The buttons live in the button panel, so the Top and Left values set later are
            // relative to that panel, not to the form.
            m_ButtonSectionPanel.Controls.Add(m_OkButton);
            m_ButtonSectionPanel.Controls.Add(m_CancelButton);

            Controls.Add(m_PagePanel);
            Controls.Add(m_ButtonSectionPanel);

            SetButtonContent();
            TooltipRegisteration();
            SetAccessibleNames();
            ResumeLayout();
            SizeGripStyle = SizeGripStyle.Hide;
        }

        private void SetAccessibleNames()
        {
            AccessibleName = "MasterSecretPasswordDialogWindow";
            m_OkButton.AccessibleName = "m_OkButton";
            m_CancelButton.AccessibleName = "m_CancelButton";
            m_PagePanel.AccessibleName = "m_PasswordContentPanel";
            m_ButtonSectionPanel.AccessibleName = "m_ButtonContentPanel";
        }
        /// <summary>
        /// Registers the error provider for this form and attaches one ToolTipInfo to the form; its
        /// requests are answered by OnToolTipRequested and resolved through m_TipInfoProvider.
        /// </summary>
        private void TooltipRegisteration()
        {
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_ToolTipInfoItem = new ToolTipInfo();
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
            m_ToolTipInfoItem.AutoConnect(this);
            m_ToolTipInfoItem.ToolTipInfoRequest += OnToolTipRequested;
            m_TipInfoProvider.Register(m_ToolTipInfoItem);
        }
        private void SetButtonContent()
        {
            m_OkButton.Text = new MultiLanguageString("DialogContent_OkButton", typeof(PasswordDialogWindow)).ToString(CultureInfo.CurrentCulture);
            m_OkButton.Name = "m_OkButton";
            m_CancelButton.Text = new MultiLanguageString("DialogContent_CancelButton", typeof(PasswordDialogWindow)).ToString(CultureInfo.CurrentCulture);
            m_CancelButton.Name = "m_CancelButton";
            // Cancel gets its DialogResult here, while OK gets DialogResult.OK only in
            // SetupFooterDialog. AcceptButton and CancelButton let Enter and Escape trigger these
            // two buttons.
            m_CancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = m_OkButton;
            CancelButton = m_CancelButton;
        }
        /// <summary>
        /// Binds OK to the controller's OkButtonAdapter and places both buttons. Only X of the
        /// layout position is used, and X depends on the column alone: the sum of the first three
        /// column widths plus the spacing. The row therefore has no effect, and Top is a fixed 10
        /// scaled pixels inside the button panel.
        /// </summary>
        private void SetupFooterDialog(int rowPosition)
        {
            ContentLayoutDetails footerSize = null;
            m_OkButton.DialogResult = DialogResult.OK;
            m_OkButton.Enabled = true;
            new ButtonFacade(m_OkButton).Adapter = m_PasswordDialogWindowController.OkButtonAdapter;

            footerSize = m_PasswordDialogWindowLayout.GetPosition(rowPosition, currentColumn:3);

            m_OkButton.Top = DpiAwarenessHelper.GetScaledValue(10);
            m_CancelButton.Top = DpiAwarenessHelper.GetScaledValue(10);

            // OK starts 70 scaled pixels right of that X, and Cancel follows 6 scaled pixels after
            // OK's right edge, e.g. OK at 250 with width 75 puts Cancel at 331 at 100% scaling.
            m_OkButton.Left = DpiAwarenessHelper.GetScaledValue((int)footerSize.X) + DpiAwarenessHelper.GetScaledValue(70);
            m_CancelButton.Left = m_OkButton.Left + m_OkButton.Width + DpiAwarenessHelper.GetScaledValue(6);
        }
        /// <summary>
        /// Password rows use the even indices 2, 4 and 6, leaving odd rows as gaps. The footer row
        /// is the last used row plus 3, e.g. ChangePassword fills rows 2, 4 and 6 and passes 9.
        /// Modes not listed get only the header, and their footer row is 3.
        /// </summary>
        private void DesignDialog(MasterSecretDialogMode dialogMode)
        {
            int rowCount = 0;
            CreateHeaderContent();
            switch (dialogMode)
            {
                // ResetPassword and ProtectAllPlcConfigDataMode both show a single field bound to
                // the old-password adapter, matching the controller's active list for modes other
                // than NewPassword and ChangePassword.
                case MasterSecretDialogMode.ResetPassword:
                    // Delete master secret
                    CreatePasswordField(rowPosition: 2, labelResourceId: "DialogConetent_EnterPasswordText", accessibleName: "m_OldPasswordTextBox", adapter: m_PasswordDialogWindowController.OldPasswordAdapter);
                    rowCount = 2;
                    break;

                case MasterSecretDialogMode.NewPassword:
                    //Defining master secret
                    CreatePasswordField(rowPosition: 2, labelResourceId: "DialogContent_NewPasswordTextBox", accessibleName: "m_NewPasswordTextBox", adapter: m_PasswordDialogWindowController.NewPasswordAdapter);
                    CreatePasswordField(rowPosition: 4, labelResourceId: "DialogContent_ConfirmPasswordTextBox", accessibleName: "m_ConfirmPasswordTextBox", adapter: m_PasswordDialogWindowController.ConfirmPasswordAdapter);
                    rowCount = 4;
                    break;

                case MasterSecretDialogMode.ChangePassword:
                    // Changing master secret
                    CreatePasswordField(rowPosition: 2, labelResourceId: "DialogContent_OldPasswordTextBox", accessibleName: "m_OldPasswordTextBox", adapter: m_PasswordDialogWindowController.OldPasswordAdapter);
                    CreatePasswordField(rowPosition: 4, labelResourceId: "DialogContent_NewPasswordTextBox", accessibleName: "m_NewPasswordTextBox", adapter: m_PasswordDialogWindowController.NewPasswordAdapter);
                    CreatePasswordField(rowPosition: 6, labelResourceId: "DialogContent_ConfirmPasswordTextBox", accessibleName: "m_ConfirmPasswordTextBox", adapter: m_PasswordDialogWindowController.ConfirmPasswordAdapter);
                    rowCount = 6;
                    break;

                case MasterSecretDialogMode.ProtectAllPlcConfigDataMode:
                    //It asks the user to enter the password
                    CreatePasswordField(rowPosition: 2, labelResourceId: "DialogConetent_EnterPasswordText", accessibleName: "m_OldPasswordTextBox", adapter: m_PasswordDialogWindowController.OldPasswordAdapter);
                    rowCount = 2;
                    break;

                default:
                    break;
            }

            SetupFooterDialog(rowCount + 3);

        }

        /// <summary>
        /// With contentArea false it returns the window title; with true it returns the longer text
        /// shown in the header label. ResetPassword and any other unlisted mode fall to the default
        /// pair.
        /// </summary>
        private string GetDiglogWindowTitle(MasterSecretDialogMode dialogMode, bool contentArea = false)
        {
            switch (dialogMode)
            {
                case MasterSecretDialogMode.NewPassword:
                    return (contentArea) ? new MultiLanguageString(stringId: "DialogHeader_DefinePMSDesc", messageCatalog: typeof(PasswordDialogWindow)).ToString() :
                                new MultiLanguageString(stringId: "DialogHeader_DefinePMS", messageCatalog: typeof(PasswordDialogWindow)).ToString();
                case MasterSecretDialogMode.ChangePassword:
                    return (contentArea) ? new MultiLanguageString(stringId: "DialogHeader_ChangePMSDesc", messageCatalog: typeof(PasswordDialogWindow)).ToString() :
                                new MultiLanguageString(stringId: "DialogHeader_ChangePMS", messageCatalog: typeof(PasswordDialogWindow)).ToString();
                case MasterSecretDialogMode.ProtectAllPlcConfigDataMode:
                    return (contentArea) ? new MultiLanguageString(stringId: "DialogHeader_DefineProtectAllPlcConfigDataDesc", messageCatalog: typeof(PasswordDialogWindow)).ToString() :
                                new MultiLanguageString(stringId: "DialogHeader_DefineProtectAllPlcConfigData", messageCatalog: typeof(PasswordDialogWindow)).ToString();
                default:
                    return (contentArea) ? new MultiLanguageString(stringId: "DialogConetent_TopContentText", messageCatalog: typeof(PasswordDialogWindow)).ToString() :
                                new MultiLanguageString(stringId: "DialogHeader_DisablePMS", messageCatalog: typeof(PasswordDialogWindow)).ToString();
            }
        }
        /// <summary>
        /// Puts an 18x18 icon at row 0, column 1, and the header label to its right with a 10-pixel
        /// gap. The label width is columns 1 to 3 less half the label's Left, e.g. an icon at Left
        /// 20 gives the label Left 48 and a width of those columns minus 24.
        /// </summary>
        private void CreateHeaderContent()
        {
            ContentLayoutDetails layoutPosition = null;

            PictureBox pictureBox = new PictureBox();
            pictureBox.Image = new ImageResource(assemblyName: "Siemens.Automation.Basics.dll", resourceName: "Siemens.Automation.Basics.Icons",
                                                 iconIdOrFilename: GetIcon()).Bitmap();
            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox.TabStop = false;
            pictureBox.Size = new Size(18, 18);
            layoutPosition = m_PasswordDialogWindowLayout.GetPosition(0, 1);
            pictureBox.Left = (int)layoutPosition.X;
            pictureBox.Top = (int)layoutPosition.Y;
            pictureBox.Width = 18;

            Label dialogHeader = new Label();
            layoutPosition = m_PasswordDialogWindowLayout.GetPosition(0, 3);
            dialogHeader.Text = GetDiglogWindowTitle(m_MasterSecretDialogMode, true);
            dialogHeader.LabelLines = LabelLine.SingleLine;
            dialogHeader.Left = pictureBox.Left + pictureBox.Size.Width + 10;
            dialogHeader.Top = (int)layoutPosition.Y;
            dialogHeader.Width = (int)m_PasswordDialogWindowLayout.GetWidth(1, 2) - (dialogHeader.Left / 2);

            m_PagePanel.Controls.Add(pictureBox);
            m_PagePanel.Controls.Add(dialogHeader);

        }
        private string GetIcon()
        {
            // Every mode except NewPassword shows the lock icon; NewPassword shows the unlock
            // icon.
            return m_MasterSecretDialogMode != MasterSecretDialogMode.NewPassword ? "ICO_PE_Lock" : "ICO_PE_Unlock";
        }
        /// <summary>
        /// A right-aligned label as wide as columns 0 and 1 together, so its text ends near the
        /// text box that CreatePasswordTextBox puts in column 3 of the same row.
        /// </summary>
        private void CreatePasswordLabel(int rowPosition, string labelResourceId)
        {
            ContentLayoutDetails layoutPosition = null;

            Label passwordLabel = new Label();
            layoutPosition = m_PasswordDialogWindowLayout.GetPosition(rowPosition, currentColumn:1);
            passwordLabel.Text = new MultiLanguageString(stringId: labelResourceId, messageCatalog: typeof(PasswordDialogWindow)).ToString();
            passwordLabel.Top = (int)layoutPosition.Y;
            passwordLabel.TextAlign = ContentAlignment.TopRight;
            passwordLabel.Width = (int)m_PasswordDialogWindowLayout.GetWidth(0, 1);
            passwordLabel.LabelLines = LabelLine.SingleLine;

            m_PagePanel.Controls.Add(passwordLabel);
        }

        private void CreatePasswordTextBox(int rowPosition, string accessibleName, IPropertyAdapter adapter)
        {
            ContentLayoutDetails layoutPosition = null;

            SecureTextBox passwordTextBox = new SecureTextBox();
            // The facade is chosen by accessibleName, so the name passed in decides whether the
            // working context and the policy flag apply to this box.
            PasswordDialogSecureTextBoxFacade passwordFacade = GetPasswordDialogTextBoxFacade(passwordTextBox, accessibleName);

            layoutPosition = m_PasswordDialogWindowLayout.GetPosition(rowPosition, currentColumn: 3);
            passwordTextBox.Name = accessibleName;
            passwordTextBox.AccessibleName = passwordTextBox.Name;
            passwordTextBox.Left = (int)layoutPosition.X;
            // Two pixels above the row's Y, which the label in the same row also uses; the width
            // is column 3 alone, because GetWidth(3, 0) adds no further columns.
            passwordTextBox.Top = (int)layoutPosition.Y - 2;
            passwordTextBox.Width = (int)m_PasswordDialogWindowLayout.GetWidth(3, 0);
            passwordTextBox.Text = String.Empty;
            // Binding the adapter links the typed value to the controller, which reads it later in
            // GenerateDialogResult and IsDialogValid.
            passwordFacade.Adapter = adapter;

            m_PagePanel.Controls.Add(passwordTextBox);
        }
        /// <summary>
        /// It will provide the facade based on the textbox selected
        /// </summary>
        /// <param name="passwordBox"></param>
        /// <param name="accessibleName"></param>
        /// <returns></returns>
        private PasswordDialogSecureTextBoxFacade GetPasswordDialogTextBoxFacade(SecureTextBox passwordBox, string accessibleName)
        {
            // The name must match exactly. Any other name, e.g. m_NewPasswordTextBox or
            // m_ConfirmPasswordTextBox, gets the working context and m_UsePasswordPolicy.
            return accessibleName == "m_OldPasswordTextBox" ? new PasswordDialogSecureTextBoxFacade(passwordBox, null, false) :
                                                              new PasswordDialogSecureTextBoxFacade(passwordBox, m_workingContext, m_UsePasswordPolicy);
        }

        /// <summary>
        /// The label and the text box share one row index, so both get the same Y from the layout.
        /// </summary>
        private void CreatePasswordField(int rowPosition, string labelResourceId, string accessibleName, IPropertyAdapter adapter)
        {
            CreatePasswordLabel(rowPosition, labelResourceId);
            CreatePasswordTextBox(rowPosition, accessibleName, adapter);
        }

        private void OnToolTipRequested(object sender, ToolTipInfoEventArgs toolTipInfoEventArgs)
        {
            // Cleared first, so a control without a name shows no text left over from an earlier
            // request.
            m_ToolTipInfoItem.ToolTipStandardText = (MultiLanguageString)string.Empty;
            Control control = sender as Control;
            if (control != null && !String.IsNullOrEmpty(control.Name))
            {
                AddToolTipInfo(control.Name, String.Empty, toolTipInfoEventArgs);
            }
        }

        private void AddToolTipInfo(string controlName, string helpId, ToolTipInfoEventArgs toolTipInfoEventArgs)
        {
            // The resource id comes from the control name with every "m_" replaced by "_", e.g.
            // m_OkButton becomes DialogContent_OkButton and m_NewPasswordTextBox becomes
            // DialogContent_NewPasswordTextBox.
            MultiLanguageString toolTipStandardText = new MultiLanguageString("DialogContent" + controlName.Replace("m_", "_"), typeof(PasswordDialogWindow));
            m_ToolTipInfoItem.ToolTipStandardText = toolTipStandardText;
            TipInfo tipInfo;
            // helpId is always the empty string from OnToolTipRequested, so an empty key is
            // resolved; whatever TryResolve leaves in tipInfo is passed on as the cascaded info.
            m_TipInfoProvider.TryResolve(string.Format(provider: null, format: helpId), null, out tipInfo);
            m_ToolTipInfoItem.CascadedTipInfo = tipInfo;
            toolTipInfoEventArgs.ToolTipText = m_ToolTipInfoItem.ToolTipStandardText;
            toolTipInfoEventArgs.FixedFormattedTipInfo = m_ToolTipInfoItem.CascadedTipInfo;
        }

        /// <summary>
        /// With disposing false it returns at once, without calling base.Dispose. Children of the
        /// content panel, such as the header, the labels and the text boxes, are disposed before
        /// the panel itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
                foreach (Control c in m_PagePanel.Controls)
                {
                    c?.Dispose();
                }
                m_PagePanel.Dispose();
                m_PagePanel = null;
            }
            if (m_ButtonSectionPanel != null)
            {
                m_ButtonSectionPanel.Dispose();
                m_ButtonSectionPanel = null;
            }
            if (m_TipInfoProvider != null)
            {
                m_TipInfoProvider.Dispose();
            }
            m_TipInfoProvider = null;
            if (m_ErrorProvider != null)
            {
                m_ErrorProvider.Dispose();
            }
            m_ErrorProvider = null;
            // The handler is detached before the reference is dropped, so the ToolTipInfo's event
            // no longer points back at this form.
            m_ToolTipInfoItem.ToolTipInfoRequest -= OnToolTipRequested;
            m_ToolTipInfoItem = null;
            base.Dispose(disposing);
        }
    }
  
}
