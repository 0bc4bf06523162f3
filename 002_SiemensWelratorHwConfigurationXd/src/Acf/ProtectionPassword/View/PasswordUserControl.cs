/*
 * Provides a two-field password entry control with OK and Cancel buttons that reports its result
 * through OnCompleted. The first field is checked by the view model when it loses focus, on Return
 * and on OK, and a failure shows a rollout tip and turns the field pink. OK also requires both
 * fields to match. A successful OK raises OnCompleted with the password, while Cancel or Escape
 * raises it with null. InitializeComponent lays out and wires the child controls, and Dispose
 * unwires them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Utilities;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View
{
    public class PasswordUserControl : Automation.UI.Controls.UserControl
    {
        public event EventHandler<PasswordEventArgs> OnCompleted;

        private readonly IPasswordConfigurationViewModel m_PasswordConfigurationViewModel;
        private System.ComponentModel.IContainer components;
        private Automation.UI.Controls.Label m_PasswordText;
        private Automation.UI.Controls.Label m_ConfirmationText;
        private SecureTextBox m_TextBoxPassword;
        private SecureTextBox m_TextBoxConfirmation;
        private Automation.UI.Controls.Panel m_PanelForPassword;
        private Automation.UI.Controls.Button m_Cancel;
        private Automation.UI.Controls.Button m_Okay;
        private Automation.UI.Controls.Panel m_PanelForButtons;

        internal PasswordUserControl(IPasswordConfigurationViewModel passwordConfigurationViewModel)
        {
            m_PasswordConfigurationViewModel = passwordConfigurationViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Return moves focus to the confirmation field only when the first field is non-empty and
        /// passes validation. An empty field keeps focus and shows no tip. Escape cancels whatever
        /// the field contains.
        /// </summary>
        private void NewPasswordHandleKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && m_TextBoxPassword.SecureText.Length > 0 && IsPasswordValid())
            {
                ActiveControl = m_TextBoxConfirmation;
            }

            if (e.KeyCode == Keys.Escape)
            {
                CancelClick(sender, e);
            }
        }

        private void ConfirmPasswordHandleKeyUp(object sender, KeyEventArgs e)
        {
            // Return here runs the whole OK path, so the match and policy checks happen before
            // completion.
            if (e.KeyCode == Keys.Return)
            {
                OkayClick(sender, e);
            }

            if (e.KeyCode == Keys.Escape)
            {
                CancelClick(sender, e);
            }
        }

        /// <summary>
        /// Runs validation only for its side effects, the tip and the highlight; the result is
        /// discarded.
        /// </summary>
        private void TextBoxPassword_LostFocus(object sender, EventArgs e)
        {
            if (m_TextBoxPassword != null)
            {
                IsPasswordValid();
            }
        }

        private void CancelClick(object sender, EventArgs e)
        {
            if (OnCompleted != null)
            {
                // A PasswordEventArgs built from null carries a null Password, which listeners
                // read as a cancel.
                OnCompleted(e, new PasswordEventArgs(null));
            }
        }

        private void OkayClick(object sender, EventArgs e)
        {
            // The match is checked before the policy, so when both fail only the mismatch tip is
            // shown.
            if (!IsPasswordSame())
            {
                ShowRollOutInfo(DialogResource.MsgPasswordMatch, m_TextBoxConfirmation);
                return;
            }
            if (!IsPasswordValid())
                return;

            if (OnCompleted != null)
            {
                OnCompleted(e, new PasswordEventArgs(m_TextBoxPassword.SecureText));
            }
        }

        /// <summary>
        /// Passes when either field's SecureText is null; otherwise it compares the two with
        /// SecUtilities.IsEquals. A mismatch turns the confirmation field pink.
        /// </summary>
        private bool IsPasswordSame()
        {
            if (m_TextBoxPassword.SecureText != null && m_TextBoxConfirmation.SecureText != null)
            {
                if (!SecUtilities.IsEquals(m_TextBoxPassword.SecureText, m_TextBoxConfirmation.SecureText))
                {
                    m_TextBoxConfirmation.BackColor = Color.Pink;
                    return false;
                }
            }

            // Clears any pink left by an earlier mismatch once the fields agree.
            m_TextBoxConfirmation.BackColor = Color.Empty;
            return true;
        }

        private void ShowRollOutInfo(string rollOutText, Control control)
        {
            RolloutInfo rolloutInfo = new RolloutInfo(rollOutText, ErrorState.Error);
            rolloutInfo.ShowRollOutTip(control);
        }

        /// <summary>
        /// An empty first field counts as valid and is never sent to the view model, and a null
        /// text box also returns true.
        /// </summary>
        private bool IsPasswordValid()
        {
            if (m_TextBoxPassword != null)
            {
                // The highlight is reset first, so a password that now passes loses the pink left
                // by an earlier failure.
                m_TextBoxPassword.BackColor = Color.Empty;
                string stErr;
                if (m_TextBoxPassword.SecureText.Length > 0 && !m_PasswordConfigurationViewModel.ValidatePassword(m_TextBoxPassword.SecureText, out stErr))
                {
                    // The tip text is whatever message the view model returned through stErr.
                    ShowRollOutInfo(stErr, m_TextBoxPassword);
                    m_TextBoxPassword.BackColor = Color.Pink;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Detaches every handler wired in InitializeComponent, then disposes and nulls the two
        /// secure text boxes. This runs whether or not disposing is true, and no other child
        /// control is disposed by this method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            m_TextBoxPassword.KeyUp -= NewPasswordHandleKeyUp;
            m_TextBoxConfirmation.KeyUp -= ConfirmPasswordHandleKeyUp;
            m_TextBoxPassword.LostFocus -= TextBoxPassword_LostFocus;
            m_Okay.Click -= OkayClick;
            m_Cancel.Click -= CancelClick;
            m_TextBoxPassword.Dispose();
            m_TextBoxPassword = null;
            m_TextBoxConfirmation.Dispose();
            m_TextBoxConfirmation = null;
            m_PanelForPassword = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the password panel (300 by 70, labels at x 2, boxes at x 120) above a 30-pixel
        /// button panel docked at the bottom, inside a 300 by 100 control. The tab order is
        /// password, confirmation, OK, then Cancel. Layout stays suspended until every child is
        /// added so the positions apply together.
        /// </summary>
        private void InitializeComponent()
        {
            m_PasswordText = new Automation.UI.Controls.Label();
            m_ConfirmationText = new Automation.UI.Controls.Label();
            m_TextBoxPassword = new SecureTextBox();
            m_TextBoxConfirmation = new SecureTextBox();
            m_PanelForPassword = new Automation.UI.Controls.Panel();
            m_PanelForButtons = new Automation.UI.Controls.Panel();
            m_Cancel = new Siemens.Automation.UI.Controls.Button();
            m_Okay = new Siemens.Automation.UI.Controls.Button();
            m_PanelForPassword.SuspendLayout();
            m_PanelForButtons.SuspendLayout();
            SuspendLayout();

            #region m_PasswordText

            m_PasswordText.Location = new Point(2, 12);
            m_PasswordText.Size = new Size(115, 23);
            m_PasswordText.AutoSize = false;
            m_PasswordText.AutoEllipsis = true;
            m_PasswordText.Text = DialogResource.EnterPassword;
            m_PasswordText.AccessibleName = "ProtectionGrid.PasswordPanel.PasswordLabel";
            m_PasswordText.TextAlign = ContentAlignment.TopRight;
            #endregion m_PasswordText

            #region m_ConfirmationText

            m_ConfirmationText.Location = new Point(2, 42);
            m_ConfirmationText.Size = new Size(115, 23);
            m_ConfirmationText.AutoSize = false;
            m_ConfirmationText.AutoEllipsis = true;
            m_ConfirmationText.Text = DialogResource.ConfirmPassword;
            m_ConfirmationText.AccessibleName = "ProtectionGrid.PasswordPanel.ConfirmationLabel";
            m_ConfirmationText.TextAlign = ContentAlignment.TopRight;
            #endregion m_ConfirmationText

            #region m_TextBoxPassword

            m_TextBoxPassword.Font = Theme.Font.Default;
            m_TextBoxPassword.Location = new Point(120, 10);
            m_TextBoxPassword.Size = new Size(165, 20);
            m_TextBoxPassword.TabIndex = 1;
            m_TextBoxPassword.AccessibleName = "ProtectionGrid.PasswordPanel.PasswordTextbox";
            m_TextBoxPassword.KeyUp += NewPasswordHandleKeyUp;
            m_TextBoxPassword.LostFocus += TextBoxPassword_LostFocus;
            #endregion m_TextBoxPassword

            #region m_TextBoxConfirmation

            m_TextBoxConfirmation.Font = Theme.Font.Default;
            m_TextBoxConfirmation.Location = new Point(120, 40);
            m_TextBoxConfirmation.Size = new Size(165, 20);
            m_TextBoxConfirmation.TabIndex = 2;
            m_TextBoxConfirmation.AccessibleName = "ProtectionGrid.PasswordPanel.ConfirmationTextbox";
            m_TextBoxConfirmation.KeyUp += ConfirmPasswordHandleKeyUp;
            #endregion m_TextBoxConfirmation

            #region m_PanelForPassword

            m_PanelForPassword.AutoScrollMinSize = new Size(0, 0);
            m_PanelForPassword.Controls.Add(m_PasswordText);
            m_PanelForPassword.Controls.Add(m_TextBoxPassword);
            m_PanelForPassword.Controls.Add(m_ConfirmationText);
            m_PanelForPassword.Controls.Add(m_TextBoxConfirmation);
            m_PanelForPassword.Location = new Point(0, 0);
            m_PanelForPassword.Size = new Size(300, 70);
            m_PanelForPassword.AccessibleName = "ProtectionGrid.PasswordPanel";
            #endregion m_PanelForPassword

            #region m_Okay

            m_Okay.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            m_Okay.ImeMode = ImeMode.NoControl;
            m_Okay.Location = new Point(242, 8);
            m_Okay.Size = new Size(18, 18);
            m_Okay.TabIndex = 3;
            m_Okay.UseVisualStyleBackColor = true;
            m_Okay.IconDisabled = (DialogResource.ICO_PE_ButtonOK.ToBitmap());
            m_Okay.ShowIcon = ShowIcon.Disabled;
            m_Okay.AccessibleName = "ProtectionGrid.ButtonPanel.OkButton";
            m_Okay.Click += OkayClick;
            #endregion m_Okay

            #region m_Cancel

            m_Cancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            m_Cancel.ImeMode = ImeMode.NoControl;
            m_Cancel.Location = new Point(267, 8);
            m_Cancel.Size = new Size(18, 18);
            m_Cancel.TabIndex = 4;
            m_Cancel.UseVisualStyleBackColor = true;
            m_Cancel.IconDisabled = (DialogResource.ICO_PE_ButtonCancel.ToBitmap());
            m_Cancel.ShowIcon = ShowIcon.Disabled;
            m_Cancel.AccessibleName = "ProtectionGrid.ButtonPanel.CancelButton";
            m_Cancel.Click += CancelClick;
            #endregion m_Cancel

            #region m_PanelForButtons

            m_PanelForButtons.AutoScrollMinSize = new Size(0, 0);
            m_PanelForButtons.BackColor = Automation.UI.Theming.ThemeManager.Instance.GetTheme().Color.DialogDark;
            m_PanelForButtons.Controls.Add(m_Cancel);
            m_PanelForButtons.Controls.Add(m_Okay);
            m_PanelForButtons.Dock = DockStyle.Bottom;
            m_PanelForButtons.Location = new Point(0, 0);
            m_PanelForButtons.Size = new Size(300, 30);
            m_PanelForButtons.AccessibleName = "ProtectionGrid.ButtonPanel";
            #endregion m_PanelForButtons

            #region PasswordUserControlBase

            Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6f, 13f));
            Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            BackColor = Automation.UI.Theming.ThemeManager.Instance.GetTheme().Color.ExListHeader;
            AccessibleName = "ProtectionGrid.EditUserControl";
            Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            Controls.Add(m_PanelForPassword);
            Controls.Add(m_PanelForButtons);
            ForeColor = SystemColors.ControlText;
            Size = new Size(300, 100);
            m_PanelForPassword.ResumeLayout(false);
            m_PanelForPassword.PerformLayout();
            m_PanelForButtons.ResumeLayout(false);
            ResumeLayout(false);

            #endregion PasswordUserControlBase
        }
    }
}
