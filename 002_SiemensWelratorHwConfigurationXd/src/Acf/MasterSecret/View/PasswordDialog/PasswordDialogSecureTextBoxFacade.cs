/*
 * Pushes the text of a SecureTextBox into its bound value as the user types, clicks or tabs.
 * Key-up (except Return) and click go through ValidateValue. When length validation is on,
 * ValidateValue builds a length rule from the configured complexity settings and forwards the text
 * only if its length is within range; when it is off, every such event forwards. Forwarding hands
 * a copy of the current SecureText to the inherited ValidateSaveValue. DetachControlEvents removes
 * the three handlers the constructor attached.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.UI.Controls;

    /// <summary>
    /// Represents PasswordDialogDialogSecureTextBoxFacade, which will handle events and update the secureTextbox
    /// </summary>
    /// <seealso cref="Siemens.Automation.UI.Controls.SecureTextBoxFacade" />
    internal class PasswordDialogSecureTextBoxFacade : SecureTextBoxFacade
    {
        private readonly SecureTextBox m_SecureTextBox;
        private readonly PasswordDialogRulesProvider m_RulesProvider;
        private readonly bool m_IsLengthValidationRequired;
        /// <summary>
        /// Required when length validation is on, because the length rule resolves the
        /// configuration manager through this context.
        /// </summary>
        private readonly IWorkingContext m_workingContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordDialogSecureTextBoxFacade"/> class.
        /// </summary>
        /// <param name="secureTextBox">The secure text box.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="IsLengthValidationRequired">if set to <c>true</c> [is length validation required].</param>
        internal PasswordDialogSecureTextBoxFacade(SecureTextBox secureTextBox, IWorkingContext workingContext = null, bool IsLengthValidationRequired = true)
            : base(secureTextBox)
        {
            m_SecureTextBox = secureTextBox;
            m_RulesProvider = new PasswordDialogRulesProvider();
            m_IsLengthValidationRequired = IsLengthValidationRequired;

            // These three handlers are removed in DetachControlEvents, which must list exactly the
            // same ones.
            secureTextBox.KeyUp += new KeyEventHandler(this.SecureTextBox_KeyUp);
            secureTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.SecureTextBox_PreviewKeyDown);
            secureTextBox.Click += this.SecureTextBox_Click;
            m_workingContext = workingContext;
        }

        private void SecureTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                this.ValidateValue();
            }
        }

        private void SecureTextBox_Click(object sender, EventArgs e)
        {
            this.ValidateValue();
        }

        private void SecureTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Tab pressed while SecureText is empty but Text holds characters forwards the empty
            // copy directly, bypassing the length gate.
            if (e.KeyCode == Keys.Tab && m_SecureTextBox.SecureText.Length == 0 && m_SecureTextBox.Text.Length > 0)
            {
                // Copy gives the receiver its own SecureString instance, separate from the one the
                // text box keeps editing.
                this.ValidateSaveValue(this.m_SecureTextBox.SecureText.Copy());
            }
        }

        private void ValidateValue(bool isFocusValidationRequired = true)
        {
            // A new rule is created on each call, so the length limits are read afresh every time.
            // For example, with a minimum of 8 and a maximum of 64, a 5-character entry gives
            // false and nothing is forwarded. The else branch is reached only when the flag is
            // false, so it yields true.
            var shouldValidate = this.m_IsLengthValidationRequired
                                             ? this.m_RulesProvider.GetValidationLengthRule(this.m_SecureTextBox.SecureText, m_workingContext).Validate()
                                             : !this.m_IsLengthValidationRequired;

            if (shouldValidate && (isFocusValidationRequired))
            {
                this.ValidateSaveValue(this.m_SecureTextBox.SecureText.Copy());
            }
        }

        /// <summary>
        /// Dettach Events attached with control.
        /// </summary>
        /// <param name="control">The control.</param>
        protected override void DetachControlEvents(SecureTextBox control)
        {
            // Removal with new delegate instances works because delegates compare equal by target
            // and method.
            control.KeyUp -= new KeyEventHandler(this.SecureTextBox_KeyUp);
            control.PreviewKeyDown -= new PreviewKeyDownEventHandler(this.SecureTextBox_PreviewKeyDown);
            control.Click -= this.SecureTextBox_Click;
            base.DetachControlEvents(control);
        }
    }
}
