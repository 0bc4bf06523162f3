/*
 * Runs a modal dialog that either changes a program password or revokes it, and afterwards exposes
 * the old and new passwords that were entered. ShowPasswordDialog stores two verification
 * callbacks, builds the frame, binds three secure text boxes to password adapters and shows the
 * frame. Button presses come back through OnDialogFrameButtonPressed. The old-password adapter
 * checks its input with the verify callback, the new-password adapter with the length callback,
 * and the confirm adapter compares its value with the new-password adapter's value. OK is accepted
 * only when every adapter is valid and the old and new passwords differ; Revoke locks all fields
 * and marks the dialog as revoked, so a later OK is accepted without further checks.
 */
using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
    internal class ChangePasswordDialog : PasswordDialogBase
    {
        /// <summary>
        /// Check for the old password, handed to the old-password adapter as its verify callback.
        /// </summary>
        private VerifyPasswordCallback m_VerifyPasswordFunction;
        /// <summary>
        /// Check for the new password, handed to the new-password adapter as its verify callback.
        /// </summary>
        private VerifyPasswordCallback m_VerifyPasswordLenghtFunction;

        /// <summary>
        /// Set once Revoke succeeds; from then on OK skips every field check and the dialog stores
        /// no new password.
        /// </summary>
        private bool m_IsRevoked;
        /// <summary>
        /// Set by a successful OK or by Revoke, and null until then.
        /// </summary>
        private SecureString m_OldPassword;
        /// <summary>
        /// Set only on the OK path while the dialog is not revoked.
        /// </summary>
        private SecureString m_NewPassword;

        /// <summary>
        /// Each facade wraps one text box and works through the adapter assigned to it in
        /// InitializeAdapters.
        /// </summary>
        private SecureTextBoxFacade m_OldPasswordFacade;
        private SecureTextBoxFacade m_NewPasswordFacade;
        private SecureTextBoxFacade m_ConfirmPasswordFacade;
        private ProgramPasswordAdapter m_OldPasswordAdapter;
        private ProgramPasswordAdapter m_NewPasswordAdapter;
        private ProgramConfirmPasswordAdapter m_ConfirmPasswordAdapter;

        internal bool IsRevoked
        {
            get
            {
                return m_IsRevoked;
            }
        }

        internal SecureString OldPassword
        {
            get
            {
                return m_OldPassword;
            }
        }

        internal SecureString NewPassword
        {
            get
            {
                return m_NewPassword;
            }
        }

        /// <summary>
        /// Null while there is no frame whose view implements IChangePasswordView, so the frame has
        /// to exist before this is used.
        /// </summary>
        private IChangePasswordView ChangePasswordView
        {
            get
            {
                return m_ViewFrame?.View as IChangePasswordView;
            }
        }

        internal ChangePasswordDialog(IWorkingContext workingContext) : base(workingContext)
        {
            m_IsRevoked = false;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // ChangePasswordDialog
            this.Name = "ChangePasswordDialog";
            this.Size = new Size(206, 159);

            // Hardware pixel settings adoption for control
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adapters are released only on explicit disposal, and the base dispose sits in finally so
        /// it still runs if releasing an adapter throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    DisposeAdapters();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public DialogResult ShowPasswordDialog(ObjectId cpuId, string plcName, VerifyPasswordCallback verifyPasswordFunction, VerifyPasswordCallback verifyPasswordMaxLenghtFunction)
        {
            // Both callbacks are checked before any UI is built, so a null argument throws without
            // creating a frame.
            if (verifyPasswordFunction == null)
            {
                throw new ArgumentNullException(nameof(verifyPasswordFunction));
            }
            if (verifyPasswordMaxLenghtFunction == null)
            {
                throw new ArgumentNullException(nameof(verifyPasswordMaxLenghtFunction));
            }

            m_VerifyPasswordFunction = verifyPasswordFunction;
            m_VerifyPasswordLenghtFunction = verifyPasswordMaxLenghtFunction;

            // The frame is created before InitializeAdapters because the adapters reach their text
            // boxes through ChangePasswordView.
            CreateFrame("Siemens.Welrator.Safety.UI.ChangePasswordDialog", new PasswordViewPayload(plcName));
            // Presses are routed here so OK and Revoke can set the result on the event args before
            // it takes effect.
            DialogFrame.ButtonPressed += OnDialogFrameButtonPressed;

            InitializeAdapters(cpuId);

            DialogFrame.Caption = new MultiLanguageString("HeadingCaption", typeof(ChangePasswordDialog));
            DialogFrame.FrameControl.HelpRequested += FrameControlHelpRequested;
            return DialogFrame.Show();
        }

        /// <summary>
        /// The confirm adapter receives the new-password adapter so it can compare against its
        /// value, which means the new-password adapter has to be built first.
        /// </summary>
        private void InitializeAdapters(ObjectId cpuId)
        {
            m_OldPasswordFacade = new SecureTextBoxFacade(this.ChangePasswordView.TextBoxOldPassword);
            m_OldPasswordAdapter = new ProgramPasswordAdapter(cpuId, this.ChangePasswordView.TextBoxOldPassword, m_VerifyPasswordFunction);
            m_OldPasswordFacade.Adapter = m_OldPasswordAdapter;

            m_NewPasswordFacade = new SecureTextBoxFacade(this.ChangePasswordView.TextBoxNewPassword);
            m_NewPasswordAdapter = new ProgramPasswordAdapter(cpuId, this.ChangePasswordView.TextBoxNewPassword, m_VerifyPasswordLenghtFunction);
            m_NewPasswordFacade.Adapter = m_NewPasswordAdapter;

            m_ConfirmPasswordFacade = new SecureTextBoxFacade(this.ChangePasswordView.TextBoxConfirmPassword);
            m_ConfirmPasswordAdapter = new ProgramConfirmPasswordAdapter(cpuId, this.ChangePasswordView.TextBoxConfirmPassword, m_NewPasswordAdapter);
            m_ConfirmPasswordFacade.Adapter = m_ConfirmPasswordAdapter;
        }

        /// <summary>
        /// The confirm pair is disposed first because the confirm adapter holds a reference to the
        /// new-password adapter; each field is null-checked because disposal can happen before
        /// ShowPasswordDialog has built any of them.
        /// </summary>
        private void DisposeAdapters()
        {
            if (m_ConfirmPasswordFacade != null)
            {
                m_ConfirmPasswordFacade.Dispose();
            }
            if (m_ConfirmPasswordAdapter != null)
            {
                m_ConfirmPasswordAdapter.Dispose();
                m_ConfirmPasswordAdapter = null;
            }

            if (m_NewPasswordFacade != null)
            {
                m_NewPasswordFacade.Dispose();
            }
            if (m_NewPasswordAdapter != null)
            {
                m_NewPasswordAdapter.Dispose();
                m_NewPasswordAdapter = null;
            }

            if (m_OldPasswordFacade != null)
            {
                m_OldPasswordFacade.Dispose();
            }
            if (m_OldPasswordAdapter != null)
            {
                m_OldPasswordAdapter.Dispose();
                m_OldPasswordAdapter = null;
            }
        }

        /// <summary>
        /// Only OK and Revoke are handled, and any other button type keeps its result unchanged.
        /// </summary>
        private void OnDialogFrameButtonPressed(object sender, DialogFrameButtonEventArgs e)
        {
            if (e.DialogFrameButton.ButtonType == "OK")
            {
                OnOkayButtonPressed(e);
            }
            else if (e.DialogFrameButton.ButtonType == "Revoke")
            {
                OnRevokeButtonPressed(e);
            }
        }

        private void OnOkayButtonPressed(DialogFrameButtonEventArgs e)
        {
            // Forcing the empty check on the new password and revalidating the confirm box first
            // makes both fields show their error state before any early return below.
            m_NewPasswordAdapter.ForceErrorIfEmpty();
            m_ConfirmPasswordAdapter.Revalidate();

            // After a revoke none of these checks apply and OK is accepted directly.
            if (!m_IsRevoked)
            {
                // IsValid means non-empty and accepted by the adapter's verify callback; the
                // confirm adapter has no callback, so for it only non-empty counts.
                if (!m_OldPasswordAdapter.IsValid)
                {
                    DenyUserInput(e);
                    return;
                }
                if (!m_NewPasswordAdapter.IsValid)
                {
                    DenyUserInput(e);
                    return;
                }
                if (!m_ConfirmPasswordAdapter.IsValid)
                {
                    DenyUserInput(e);
                    return;
                }

                SecureString oldPasswordString = m_OldPasswordAdapter.PropertyValue as SecureString;
                SecureString newPasswordString = m_NewPasswordAdapter.PropertyValue as SecureString;

                // Compare returns false when either value is null or empty, so this rejects only a
                // non-empty new password that equals the old one, for example old "abc" with new
                // "abc".
                if (ProgramPasswordAdapter.Compare(oldPasswordString, newPasswordString))
                {
                    DenyUserInput(e);
                    return;
                }

                // IsValidated is true only when the last confirm validation found a non-empty
                // value matching the new password.
                if (!m_ConfirmPasswordAdapter.IsValidated)
                {
                    DenyUserInput(e);
                    return;
                }

                // Only reached after every check passed; the caller then reads these through
                // OldPassword and NewPassword.
                m_OldPassword = oldPasswordString;
                m_NewPassword = newPasswordString;
            }

            AcceptUserInput(e);
        }

        private void OnRevokeButtonPressed(DialogFrameButtonEventArgs e)
        {
            // Revoke needs only a valid old password, and the forced check makes an empty old
            // field show its error.
            m_OldPasswordAdapter.ForceErrorIfEmpty();

            if (!m_OldPasswordAdapter.IsValid)
            {
                DenyUserInput(e);
                return;
            }

            // All three fields are locked; the new and confirm fields are also emptied and their
            // background reset before revalidation, so no earlier error colour remains.
            m_OldPasswordAdapter.ReadOnly = true;
            m_OldPasswordAdapter.Enable = false;
            m_OldPasswordAdapter.Revalidate();

            m_NewPasswordAdapter.ReadOnly = true;
            m_NewPasswordAdapter.Enable = false;
            m_NewPasswordAdapter.ClearAdapterState();
            m_NewPasswordAdapter.Control.BackColor = Color.Empty;
            m_NewPasswordAdapter.Revalidate();

            m_ConfirmPasswordAdapter.ReadOnly = true;
            m_ConfirmPasswordAdapter.Enable = false;
            m_ConfirmPasswordAdapter.ClearAdapterState();
            m_ConfirmPasswordAdapter.Control.BackColor = Color.Empty;
            m_ConfirmPasswordAdapter.Revalidate();

            // Only the old password is kept on revoke.
            SecureString oldPasswordString = m_OldPasswordAdapter.PropertyValue as SecureString;

            m_OldPassword = oldPasswordString;
            m_IsRevoked = true;
            // Disabling Revoke prevents a second revoke; RetrieveButton returns null when the
            // frame has no button of that type.
            RetrieveButton("Revoke").ButtonEnabled = false;
        }

        /// <summary>
        /// Setting None on the event args withholds an OK result for this press.
        /// </summary>
        private void DenyUserInput(DialogFrameButtonEventArgs e)
        {
            e.DialogResult = DialogResult.None;
        }

        private void AcceptUserInput(DialogFrameButtonEventArgs e)
        {
            e.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Linear search by button type that returns the first match or null.
        /// </summary>
        private IDialogFrameButton RetrieveButton(string buttonType)
        {
            foreach (IDialogFrameButton buttonEntry in DialogFrame.DialogButtons)
            {
                if (buttonEntry.ButtonType == buttonType)
                    return buttonEntry;
            }
            return null;
        }

        private void FrameControlHelpRequested(object sender, HelpEventArgs helpEvent)
        {
            // Marks the request as handled so it is not passed on further, then opens a fixed
            // context help topic.
            helpEvent.Handled = true;
            HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", 1107));
        }
    }
}
