/*
 * Masks password entry in a single text box. On each TextChanged event, newly typed characters
 * move into realPass and the box text is replaced with one asterisk per stored character, so
 * GetPass returns what was typed. Growth in length counts as appended input and shrinkage as
 * removal from the end. The second constructor shows a prompt that is cleared when the box is
 * entered before anything has been typed.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    /// <summary>
    /// Summary description for ValidatePasswordDialog.
    /// </summary>
    public class CertificateValidatePasswordDialog : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.TextBox InputPasswordBox;

        /// <summary>
        /// Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Text that a multiline TextBox inserts for the Enter key. When exactly this is appended,
        /// it is dropped instead of being stored.
        /// </summary>
        private const string ENTERKEY_ESCAPESE_QUENCE = "\r\n";

        #region Construction
        /// <summary>
        /// Characters actually typed. Its length is kept equal to the number of asterisks shown,
        /// and EncrytPass compares the two lengths to find new input.
        /// </summary>
        private string realPass = string.Empty;

        public CertificateValidatePasswordDialog()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InputPasswordBox.TextChanged += new EventHandler(EncrytPass);
            InputPasswordBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.Font = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.FontMetrics.DefaultFont;
        }

        ////<summary>
        ////Constructor with text to be displayed
        ////</summary>
        ////<param name="defaultMsg">prompt text to be displayed</param>
        public CertificateValidatePasswordDialog(string defaultMsg)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InputPasswordBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.Font = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.FontMetrics.DefaultFont;

            // The prompt text is set before EncrytPass is attached, so it is shown as is and is
            // not kept in realPass. It is cleared when the box is entered.
            this.InputPasswordBox.Text = defaultMsg;
            InputPasswordBox.TextChanged += new EventHandler(EncrytPass);
            InputPasswordBox.Enter += delegate(object s, EventArgs ev)
            {
                // Only the untouched prompt is cleared. Once a character is typed, realPass is
                // non-empty and the box shows asterisks, so later focus changes leave it alone.
                if (this.realPass.Length == 0 && InputPasswordBox.Text == defaultMsg)
                {
                    InputPasswordBox.Text = string.Empty;
                }
            };
        }

        public string GetPass()
        {
            return realPass;
        }

        #endregion

        #region helpers

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.InputPasswordBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            ////
            //// InputPasswordBox
            ////
            this.InputPasswordBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.InputPasswordBox.Font = new System.Drawing.Font("Segoe UI", 8.765218F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InputPasswordBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.InputPasswordBox.Location = new System.Drawing.Point(13, 9);
            this.InputPasswordBox.Multiline = true;
            this.InputPasswordBox.Name = "InputPasswordBox";
            this.InputPasswordBox.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.InputPasswordBox.Size = new System.Drawing.Size(378, 27);
            this.InputPasswordBox.TabIndex = 1;
            ////
            //// ValidatePasswordDialog
            ////
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(406, 40);
            this.Controls.Add(this.InputPasswordBox);
            this.Name = "ValidatePasswordDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void EncrytPass(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            // An emptied box, for example after selecting all and deleting, resets the stored
            // password.
            if (string.IsNullOrEmpty(tb.Text))
            {
                this.realPass = string.Empty;
                return;
            }

            int start = tb.Text.Length;
            int len = this.realPass.Length;
            if (len < start)
            {
                // Example: realPass "ab" with the box showing "**c" gives start 3, len 2 and value
                // "c", so realPass becomes "abc". A paste appends its whole tail the same way.
                string value = tb.Text.Substring(len, start - len);
                if (!ENTERKEY_ESCAPESE_QUENCE.Equals(value))
                {
                    this.realPass += value;
                }
                else
                {
                    // Setting start back to len makes the mask below drop the line break and keep
                    // the old length.
                    start = len;
                }
            }
            else if (len > start)
            {
                // Example: realPass "abc" with the box showing "**" after a backspace gives start
                // 2, so realPass becomes "ab".
                this.realPass = this.realPass.Substring(0, start);
            }

            // If rewriting the text raises TextChanged again, both lengths are equal and realPass
            // is unchanged. The caret is then put at the end so typing keeps appending.
            tb.Text = new string('*', start);
            tb.SelectionStart = start;
        }

        #endregion
    }
}
