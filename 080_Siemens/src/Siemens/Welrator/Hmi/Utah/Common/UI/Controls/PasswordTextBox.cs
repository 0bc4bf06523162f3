using System;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// This control implements a normal <see cref="Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox"/>,
    /// using a password char to hide the input of the user.
    /// </summary>
    public class PasswordTextBox : TextBox
    {
        #region Variables
        private string password;
        private bool isTextSet = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public PasswordTextBox()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the current password value
        /// </summary>
        public string PasswordValue
        {
            get
            {
                return this.password;
            }
            set
            {
                // Stored first because SetDefaultText reads PasswordValue to decide between empty
                // and masked text.
                this.password = value;
                SetDefaultText();
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Owerwrite the OnGotFocus method
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/></param>
        protected override void OnGotFocus(EventArgs e)
        {
            // Restoring the placeholder before SelectAll means the first keystroke replaces the
            // whole masked text instead of appending to it.
            this.SetDefaultText();
            this.SelectAll();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Overwrite the OnLostFocus method
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/></param>
        protected override void OnLostFocus(EventArgs e)
        {
            this.SetDefaultText();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Overwrite the OnTextChanged method
        /// </summary>
        /// <param name="e"><see cref="System.EventArgs"/></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Only genuine user typing updates the stored password; text written by SetDefaultText
            // is skipped via isTextSet.
            if (!this.isTextSet)
                password = this.Text;

            base.OnTextChanged(e);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Set the visual representation of the textbox 
        /// </summary>
        private void InitializeComponent()
        {
            // don't propagate the properties from the textbox group			
            PasswordChar = '*';
            AcceptsReturn = true;
            FinishProvider = null;
            SolutionProvider = null;
            ImeMode = ImeMode.Disable;
            BorderStyle = BorderStyle.None;

            this.SetDefaultText();
        }

        /// <summary>
        /// Sets the text value of the control with a fixed length of 7 characters
        /// of the internal password char.
        /// </summary>
        private void SetDefaultText()
        {
            // Raised before Text is assigned so OnTextChanged does not copy the masked placeholder
            // into the stored password.
            isTextSet = true;

            // A null, empty or whitespace-only password shows an empty field; any other value
            // shows seven mask characters, so the shown length never reveals the real length.
            if (string.IsNullOrWhiteSpace(this.PasswordValue))
                this.Text = string.Empty;
            else
                this.Text = "*******";

            // The placeholder text is not a user edit, so the modified flag is cleared after it is
            // written.
            this.Modified = false;

            isTextSet = false;
        }
        #endregion
    }
}
