/*
 * A password entry editor for the protection grid: two masked text boxes hold the password and its
 * confirmation, and a bottom panel holds the OK and Cancel icon buttons. Enter or the OK button
 * compares the two texts. On a match it hands the confirmation text to the property adapter and
 * closes the type editor. Escape or Cancel closes the editor without handing anything over. When
 * the control loses focus without a confirmed entry and the adapter has no confirmation text, the
 * adapter's value is cleared.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using Label = Siemens.Automation.UI.Controls.Label;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using Panel = Siemens.Automation.UI.Controls.Panel;
using Button = Siemens.Automation.UI.Controls.Button;
 
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// implements a control that is used for the user editor
    /// </summary>
    internal class EditUserControl : UserControl
    {
        #region members
        /// <summary>
        /// Set from the constructor's editor argument with an as-cast; both button handlers call it
        /// to close the editor, so the editor passed in must be an EditUserTypeEditor for them to
        /// work.
        /// </summary>
        readonly EditUserTypeEditor m_TypeEditor;
        /// <summary>
        /// This control writes IsOkayButtonClicked and ConfirmationText to this adapter and may
        /// clear its PropertyValue in OnLeave.
        /// </summary>
        readonly GenPropertyAdapter m_GenPropertyAdapter;
 
        /// <summary>
        /// whether the password is matching or not
        /// </summary>
        public bool IsPasswordMatch { get; set; }
 
        /// <summary>
        /// Whether the cancel button is clicked
        /// </summary>
        public bool IsCancelButtonClicked { get; set; }
 
        /// <summary>
        /// gets the user-choosen confirmation password
        /// </summary>
        internal string Confirmation { get; set; }
 
        #endregion
 
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
 
            // The value is cleared only when the entry was not confirmed and the adapter has no
            // confirmation text, for example after typing and then clicking elsewhere; a non-null
            // ConfirmationText from an earlier OK keeps the value.
            if (!m_GenPropertyAdapter.IsOkayButtonClicked && (m_GenPropertyAdapter.ConfirmationText == null))
            {
                m_GenPropertyAdapter.PropertyValue = string.Empty;
            }
        }
        #region construction
 
        /// <summary>
        /// Initializes a new instance of the <see cref="EditUserControl"/> class.
        /// </summary>
        /// <param name = "editor">The editor.</param>
        /// <param name="propertyAdapter">The adaptor is used for transferring the data that has been entered in UI to the Password Attributes </param>
        public EditUserControl(UITypeEditorBase editor, IPropertyAdapter propertyAdapter)
        {
            // Both flags start false, so a caller reading them after the editor closes sees true
            // only for the action that actually happened.
            IsPasswordMatch = false;
            IsCancelButtonClicked = false;
            m_TypeEditor = editor as EditUserTypeEditor;
            InitializeComponent();
            m_GenPropertyAdapter = propertyAdapter as GenPropertyAdapter;
            if (m_GenPropertyAdapter != null)
            {
                // Resetting the adapter's flag means a confirmation from an earlier edit session
                // does not count for this one, and OnLeave depends on that.
                m_GenPropertyAdapter.IsOkayButtonClicked = false;
            }
        }
 
        /// <summary>
        /// Handles the KeyUp event of the HandleKeyUp control.
        /// </summary>
        /// <param name = "sender">The source of the event.</param>
        /// <param name = "e">The <see cref = "System.Windows.Forms.KeyEventArgs" /> instance containing the event data.</param>
        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
            // Both text boxes raise this on key up, so the entry can be confirmed or cancelled
            // from the keyboard without reaching the buttons.
            if ((Keys.Return == e.KeyCode))
                OkayClick(sender, e);
 
            if ((Keys.Escape == e.KeyCode))
                CancelClick(sender, e);
        }
 
        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name = "sender">The source of the event.</param>
        /// <param name = "e">The <see cref = "System.EventArgs" /> instance containing the event data.</param>
        private void CancelClick(object sender, EventArgs e)
        {
            IsCancelButtonClicked = true;
            // Cancel clears the adapter's flag explicitly so that OnLeave can still reset the
            // value when no confirmation text exists.
            m_GenPropertyAdapter.IsOkayButtonClicked = false;
            m_TypeEditor.CloseEditUserTypeEditor(sender, e);
        }
 
        /// <summary>
        /// Handles the Click event of the OkayButton control.
        /// </summary>
        /// <param name = "sender">The source of the event.</param>
        /// <param name = "e">The <see cref = "System.EventArgs" /> instance containing the event data.</param>
        private void OkayClick(object sender, EventArgs e)
        {
 
            // The texts are compared with ordinal string equality; for example "abc" and "abc "
            // differ, so the mismatch tip appears on the confirmation box and the editor stays
            // open.
            if (null != m_TextBoxPassword && null != m_TextBoxConfirmation && m_TextBoxPassword.Text != m_TextBoxConfirmation.Text)
            {
                RolloutInfo roll = new RolloutInfo(DialogResource.MsgPasswordMatch, ErrorState.Error);
                roll.ShowRollOutTip(m_TextBoxConfirmation);
                return;
            }
 
            // The flag is set only after the match check, so a mismatched attempt still lets
            // OnLeave clear the value.
            m_GenPropertyAdapter.IsOkayButtonClicked = true;
            IsPasswordMatch = true;
            // Confirmation changes only through the confirmation box's TextChanged event, so it
            // stays null if that box was never edited; with two untouched, equal empty boxes the
            // adapter receives an empty string instead of null.
            if (Confirmation == null)
            {
                Confirmation = string.Empty;
            }
            // Only the confirmation text is handed over, and after the match check it equals the
            // password text.
            m_GenPropertyAdapter.ConfirmationText = Confirmation;
            m_TypeEditor.CloseEditUserTypeEditor(sender, e);
        }
 
        private void ConfirmationTextChanged(object sender, EventArgs e)
        {
            // Keeps Confirmation in step with every keystroke, so OkayClick can read it without
            // touching the text box.
            Confirmation = m_TextBoxConfirmation.Text;
        }
 
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            m_TextBoxPassword = null;
            m_TextBoxConfirmation = null;
            m_TextBoxConfirmation = null;
            m_PanelForPassword = null;
            base.Dispose(disposing);
        }
 
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            m_PasswordText = new Label();
            m_ConfirmationText = new Label();
            m_TextBoxPassword = new TextBox();
            m_TextBoxConfirmation = new TextBox();
            m_PanelForPassword = new Panel();
            m_PanelForButtons = new Panel();
            m_Cancel = new Button();
            m_Okay = new Button();
            m_PanelForPassword.SuspendLayout();
            m_PanelForButtons.SuspendLayout();
            SuspendLayout();
 
            // 
            // m_PasswordText
            // 
            m_PasswordText.Location = new System.Drawing.Point(2, 12);
            m_PasswordText.Size = new System.Drawing.Size(115, 23);
            m_PasswordText.AutoSize = false;
            m_PasswordText.AutoEllipsis = true;
            m_PasswordText.Text = DialogResource.EnterPassword;
            m_PasswordText.AccessibleName = "ProtectionGrid.PasswordPanel.PasswordLabel";
            m_PasswordText.TextAlign = ContentAlignment.TopRight;
            // 
            // m_ConfirmationText
            // 
            m_ConfirmationText.Location = new System.Drawing.Point(2, 42);
            m_ConfirmationText.Size = new System.Drawing.Size(115, 23);
            m_ConfirmationText.AutoSize = false;
            m_ConfirmationText.AutoEllipsis = true;
            m_ConfirmationText.Text = DialogResource.ConfirmPassword;
            m_ConfirmationText.AccessibleName = "ProtectionGrid.PasswordPanel.ConfirmationLabel";
            m_ConfirmationText.TextAlign = ContentAlignment.TopRight;
            // 
            // m_TextBoxPassword
            // 
            m_TextBoxPassword.Font = base.Theme.Font.Default;
            m_TextBoxPassword.Location = new System.Drawing.Point(120, 10);
            m_TextBoxPassword.Size = new System.Drawing.Size(165, 20);
            m_TextBoxPassword.TabIndex = 1;
            m_TextBoxPassword.PasswordChar = '*';
            m_TextBoxPassword.AccessibleName = "ProtectionGrid.PasswordPanel.PasswordTextbox";
            m_TextBoxPassword.KeyUp += HandleKeyUp;
            // 
            // m_TextBoxConfirmation
            // 
            m_TextBoxConfirmation.Font = base.Theme.Font.Default;
            m_TextBoxConfirmation.Location = new System.Drawing.Point(120, 40);
            m_TextBoxConfirmation.Size = new System.Drawing.Size(165, 20);
            m_TextBoxConfirmation.TabIndex = 2;
            m_TextBoxConfirmation.PasswordChar = '*';
            m_TextBoxConfirmation.AccessibleName = "ProtectionGrid.PasswordPanel.ConfirmationTextbox";
            m_TextBoxConfirmation.TextChanged += ConfirmationTextChanged;
            m_TextBoxConfirmation.KeyUp += HandleKeyUp;
            // 
            // m_PanelForPassword
            // 
            m_PanelForPassword.AutoScrollMinSize = new Size(0, 0);
            m_PanelForPassword.Controls.Add(m_PasswordText);
            m_PanelForPassword.Controls.Add(m_TextBoxPassword);
            m_PanelForPassword.Controls.Add(m_ConfirmationText);
            m_PanelForPassword.Controls.Add(m_TextBoxConfirmation); 
            m_PanelForPassword.Location = new System.Drawing.Point(0, 0);
            m_PanelForPassword.Size = new System.Drawing.Size(300, 70);
            m_PanelForPassword.AccessibleName = "ProtectionGrid.PasswordPanel";
            // 
            // m_Okay
            // 
            m_Okay.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            m_Okay.ImeMode = ImeMode.NoControl;
            m_Okay.Location = new System.Drawing.Point(242, 8);
            m_Okay.Size = new System.Drawing.Size(18, 18);
            m_Okay.TabIndex = 3;
            m_Okay.UseVisualStyleBackColor = true;
            m_Okay.IconDisabled = DialogResource.ICO_PE_ButtonOK.ToBitmap();
            m_Okay.ShowIcon = ShowIcon.HideIfDisabled; 
            m_Okay.AccessibleName = "ProtectionGrid.ButtonPanel.OkButton";
            m_Okay.Click += OkayClick;
            // 
            // m_Cancel
            // 
            m_Cancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            m_Cancel.ImeMode = ImeMode.NoControl;
            m_Cancel.Location = new System.Drawing.Point(267, 8);
            m_Cancel.Size = new System.Drawing.Size(18, 18);
            m_Cancel.TabIndex = 4;
            m_Cancel.UseVisualStyleBackColor = true;
            m_Cancel.IconDisabled = DialogResource.ICO_PE_ButtonCancel.ToBitmap();
            m_Cancel.ShowIcon = ShowIcon.HideIfDisabled; 
            m_Cancel.AccessibleName = "ProtectionGrid.ButtonPanel.CancelButton";
            m_Cancel.Click += CancelClick;
            // 
            // m_PanelForButtons
            // 
            m_PanelForButtons.AutoScrollMinSize = new Size(0, 0);
            m_PanelForButtons.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;
            m_PanelForButtons.Controls.Add(m_Cancel);
            m_PanelForButtons.Controls.Add(m_Okay);
            m_PanelForButtons.Dock = DockStyle.Bottom;
            m_PanelForButtons.Location = new System.Drawing.Point(0, 0);
            m_PanelForButtons.Size = new System.Drawing.Size(300, 30);
            m_PanelForButtons.AccessibleName = "ProtectionGrid.ButtonPanel";
            // 
            // EditUserControl
            //
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6f, 13f));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font); 
            BackColor = ThemeManager.Instance.GetTheme().Color.ExListHeader;
            AccessibleName = "ProtectionGrid.EditUserControl";
            Controls.Add(m_PanelForPassword);
            Controls.Add(m_PanelForButtons);
            ForeColor = SystemColors.ControlText;
            Size = new System.Drawing.Size(300, 100);
            m_PanelForPassword.ResumeLayout(false);
            m_PanelForPassword.PerformLayout();
            m_PanelForButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion 
 
        #region members
        IContainer components;
        Label m_PasswordText;
        Label m_ConfirmationText;
        /// <summary>
        /// Both masked boxes raise HandleKeyUp, and only the confirmation box also updates
        /// Confirmation.
        /// </summary>
        TextBox m_TextBoxPassword;
        TextBox m_TextBoxConfirmation;
        Panel m_PanelForPassword;
        Button m_Cancel;
        Button m_Okay;
        Panel m_PanelForButtons;
        #endregion
    }
}
