// Ignore Spelling: WIS OP

using WinFormsApp = System.Windows.Forms.Application;
using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Control to enter passwords. Single lined TextBox which insert additional constraints.
    /// Supported input: valid characters of strong password
    /// </summary>
    public class HmiPasswordTextBox : TextBox
    {
        #region Overwritten IEditConstraints methods

        /// <summary>
        /// Override OnTextChanged.
        /// Character set: all character are valid.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            // The base handlers run before the check, so listeners see the rejected text before it
            // is replaced.
            base.OnTextChanged(e);

            if (!IsInputConstraintsValidValue(textChangedBefore, this.Text, true))
            {
                // Assigning Text raises OnTextChanged again; that nested call sees valid text and
                // records it, so the revert does not loop.
                this.Text = textChangedBefore;
            }

            // Holds the last accepted value, which is restored on the next rejected change.
            textChangedBefore = this.Text;
        }
        #endregion
        private string textChangedBefore = string.Empty;
    }
}
