using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox;
using Siemens.Welrator.Hmi.Utah.Common.UI.UIUtilities;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using ControlLabel = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

using Protrans = Siemens.Welrator.Hmi.Utah.Transfer.ProTransResources;


namespace Siemens.Welrator.Hmi.Utah.Transfer
{
	public class ProAuthorizeControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IDialogActionNotification
	{
		#region private fields

		private System.ComponentModel.Container components = null;
		private Siemens.Welrator.Hmi.Utah.Common.Base.IContext _context = null;
        private System.Windows.Forms.Label lblMessage;
        private YCSBox txtInput;
        private ControlLabel lblError;
        System.Resources.ResourceManager externalResource = null;
		#endregion

        /// <summary>
        /// Defaults to true, so OK is blocked on an empty box unless a caller turns this off.
        /// </summary>
        public bool IsPasswordRequired { get; set; } = true; 

        #region constructor/destructor
        public ProAuthorizeControl(IContext context)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			_context = context;
            externalResource = new System.Resources.ResourceManager(typeof(ProTransResources));

			// Register help
			RegisterHelp();
		}
 
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Help is unregistered only on an explicit Dispose; a finalizer call skips it.
			if( disposing )
			{
				// UnRegister control which is registered online help
				UnRegisterHelp();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProAuthorizeControl));
            this.lblMessage = new System.Windows.Forms.Label();
            this.txtInput = new Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox.YCSBox();
            this.lblError = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // txtInput
            // 
            resources.ApplyResources(this.txtInput, "txtInput");
            this.txtInput.Name = "txtInput";
            this.txtInput.PasswordChar = '\0';
            this.txtInput.TextChanged += new System.EventHandler(this.txtInput_TextChanged);
            // 
            // lblError
            // 
            resources.ApplyResources(this.lblError, "lblError");
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Image = null;
            this.lblError.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblError.ImageIndex = 0;
            this.lblError.Name = "lblError";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblError.Width = 200;
            // 
            // ProAuthorizeControl
            // 
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.lblMessage);
            this.Name = "ProAuthorizeControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
        #endregion

        public String Message
        {
            get
            {
                return lblMessage.Text;
            }
            set
            {
                lblMessage.Text = value;
            }
        }

        public String Input
        {
            get
            {
                return txtInput.Text;
            }
            set
            {
                txtInput.Text = value;
            }
        }

        /// <summary>
        /// Passes through to the input box, whose designer value '\0' shows the typed text in plain
        /// view until a caller sets a mask character.
        /// </summary>
        public char PasswordChar
        {
            get
            {
                return txtInput.PasswordChar;
            }
            set
            {
                txtInput.PasswordChar = value;
            }
        }

        void txtInput_TextChanged(object sender, EventArgs e)
        {
            // Runs on every edit, so clearing the box shows the error at once when
            // IsPasswordRequired is true.
            if (String.IsNullOrEmpty(txtInput.Text) && IsPasswordRequired)
            {
                // If the resource has no entry for this key, GetString returns null and the label
                // is left blank.
                ShowError(externalResource?.GetString("PasswordCannotBeEmpty"));
            }
            else
            {
                ShowError("");
            }
        }

        void ShowError(string error)
        {
            lblError.Text = error;
        }

        public void DialogAction(DialogButtons dlgButton)
        {
            // Only OK is checked; any other button closes the dialog without validating or
            // clearing the error.
            if (dlgButton == DialogButtons.OK) 
            { 
                // An empty box passes OK when IsPasswordRequired is false, and the error text is
                // then cleared.
                if (String.IsNullOrEmpty(txtInput.Text) && IsPasswordRequired)
                {
                    ShowError(externalResource?.GetString("PasswordCannotBeEmpty"));
                    (Parent as SimpleDialog).DialogResult = DialogResult.None;
                }
                else
                {
                    ShowError("");
                }
            }
        }

		#region online Help

		/// <summary>
		/// This method registers controls of the Control with the Online help system
		/// </summary>
		private void RegisterHelp()
		{
			if (_context != null)
			{
				// When the context offers no IHmiHelp service, the cast yields null and help is
				// skipped.
				IHmiHelp helpManager = _context.GetService(typeof(IHmiHelp)) as IHmiHelp;

				// IMPORTANT: Since this user control was created dynamically 
				// a parent should have been set to it only then
				// this code infomation could have been registered
				// i.e. on entering the GotFocus() event handler, if ever.

				// Register each control which should support online help with dynamic help technology
				if (helpManager != null)
				{
                    helpManager.RegisterHelp(this.txtInput, "TRANSFER_PROAUTHORIZECONTROL_TXTINPUT",
                        new MultiLanguageString("txtInput.ToolTipText", typeof(TransferResources)));
                }
            }
		}

		/// <summary>
		/// This method unregisters controls of the control with the online 
		/// help system.
		/// </summary>
		private void UnRegisterHelp()
		{
			if (_context != null)
			{
				// Looks up the service again rather than keeping it, so unregistering depends on
				// the context still providing it during Dispose.
				IHmiHelp helpManager = _context.GetService(typeof(IHmiHelp)) as IHmiHelp;

				if (helpManager != null)
				{
					helpManager.UnregisterHelp(this.txtInput);
				}
			}
		}

		#endregion
	}
}
