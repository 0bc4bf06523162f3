using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// View for setting up a program protection password for failsafe blocks.
    /// </summary>
    internal class DefinePasswordDialog : PasswordDialogBase
    {
        #region Fields

        private System.Security.SecureString m_Password;
        private SecureTextBoxFacade m_NewPasswordFacade;
        private SecureTextBoxFacade m_ConfirmPasswordFacade;
        private ProgramPasswordAdapter m_NewPasswordAdapter;
        private ProgramConfirmPasswordAdapter m_ConfirmPasswordAdapter;
        private readonly VerifyPasswordCallback m_VerifyPasswordLenghtFunction;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the password entered by the user.
        /// </summary>
        internal System.Security.SecureString Password
        {
            get { return m_Password; }
        }

        /// <summary>
        /// Null before CreateFrame, or when the view does not implement IDefinePasswordView.
        /// </summary>
        private IDefinePasswordView DefinePasswordView
        {
            get
            {
                return m_ViewFrame?.View as IDefinePasswordView;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinePasswordDialog" /> class.
        /// </summary>
        /// <param name="workingContext">Context of the working environment that specifies the execution environment.</param>
        /// <param name="verifyPasswordMaxLenghtFunction">Callback function to access the maximum password length</param>
        internal DefinePasswordDialog(IWorkingContext workingContext, VerifyPasswordCallback verifyPasswordMaxLenghtFunction) : base(workingContext)
        {
            if (verifyPasswordMaxLenghtFunction == null) throw new ArgumentNullException("verifyPasswordMaxLenghtFunction");
            this.m_VerifyPasswordLenghtFunction = verifyPasswordMaxLenghtFunction;

            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Method to initialize the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Name = "DefinePasswordDialog";
            this.Size = new System.Drawing.Size(194, 149);

            //set automatically all UserControl scales and font size against DpiCoefficient
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the password dialog for program protection.
        /// </summary>
        /// <param name="plcId">The id of the PLC</param>
        /// <param name="plcName">The name of the PLC</param>
        /// <returns>The result of the dialog.</returns>
        public DialogResult ShowPasswordDialog(ObjectId plcId, string plcName)
        {
            // Builds the view frame and DialogFrame first; every later step reads DialogFrame or
            // the view, which are null until this call succeeds.
            CreateFrame("Siemens.Simatic.Safety.UI.DefinePasswordDialog", new PasswordViewPayload(plcName));
            DialogFrame.ButtonPressed += OnDialogFrameButtonPressed;
            // Runs a second time here after the constructor, so name, size and DPI scaling are
            // reapplied once the frame exists.
            InitializeComponent();
            // Needs the view created by CreateFrame, because the adapters bind to its text boxes;
            // calling it earlier would throw on a null view.
            InitializeAdapters(plcId);
            DialogFrame.Caption = new MultiLanguageString("HeadingCaption", typeof(DefinePasswordDialog));
            DialogFrame.FrameControl.HelpRequested += FrameControlHelpRequested;
            return DialogFrame.Show();
        }

        /// <summary>
        /// Initializes the adapters for new and confirm password.
        /// </summary>
        /// <param name="plcId">The target id.</param>
        private void InitializeAdapters(ObjectId plcId)
        {
            // create password adapter
            m_NewPasswordFacade = new SecureTextBoxFacade(DefinePasswordView.TextBoxNewPassword);
            // The new-password adapter gets the callback passed to the constructor, so its
            // validation uses that callback's length check.
            m_NewPasswordAdapter = new ProgramPasswordAdapter(plcId, DefinePasswordView.TextBoxNewPassword, m_VerifyPasswordLenghtFunction);
            m_NewPasswordFacade.Adapter = m_NewPasswordAdapter;

            // create confirm password adapter
            m_ConfirmPasswordFacade = new SecureTextBoxFacade(DefinePasswordView.TextBoxConfirmPassword);
            // The confirm adapter holds the new-password adapter so it can compare against it;
            // that is why the new adapter has to be created first.
            m_ConfirmPasswordAdapter = new ProgramConfirmPasswordAdapter(plcId, DefinePasswordView.TextBoxConfirmPassword, m_NewPasswordAdapter);
            m_ConfirmPasswordFacade.Adapter = m_ConfirmPasswordAdapter;
        }

        /// <summary>
        /// Disposes the adapters for new and confirm password.
        /// </summary>
        private void DisposeAdapters()
        {
            // Each reference is nulled after Dispose, so calling this twice does no harm, and
            // neither does calling it before the dialog was shown.
            if (m_NewPasswordFacade != null)
            {
                m_NewPasswordFacade.Dispose();
                m_NewPasswordFacade = null;
            }
            if (m_NewPasswordAdapter != null)
            {
                m_NewPasswordAdapter.Dispose();
                m_NewPasswordAdapter = null;
            }
            if (m_ConfirmPasswordFacade != null)
            {
                m_ConfirmPasswordFacade.Dispose();
                m_ConfirmPasswordFacade = null;
            }
            if (m_ConfirmPasswordAdapter != null)
            {
                m_ConfirmPasswordAdapter.Dispose();
                m_ConfirmPasswordAdapter = null;
            }
        }

        /// <summary>
        /// Callback if the user pressed a button in the DialogFrame.
        /// Checks if the password is valid and sets the DialogResult.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments. Returns the dialog result.</param>
        private void OnDialogFrameButtonPressed(object sender, DialogFrameButtonEventArgs e)
        {
            // Only OK is checked; Cancel and other buttons keep whatever result the frame set and
            // close without validation.
            if (e.DialogFrameButton.ButtonType != "OK")
            {
                return;
            }

            // Before we deny the user input show the error symbol to inform the user that the password cant be empty.
            m_NewPasswordAdapter.ForceErrorIfEmpty();

            // force the PropertyValue to be evaluated (otherwise no error message is shown)
            m_ConfirmPasswordAdapter.Revalidate();

            // Each failed check leaves the result at None, so the dialog stays open and the user
            // can correct the input.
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

            // User might have modified the new password,
            // resulting in an unchecked confirm password
            if (!m_ConfirmPasswordAdapter.IsValidated)
            {
                DenyUserInput(e);
                return;
            }

            // Set only after every check passes, so Password stays null when the dialog is
            // cancelled or the input is denied.
            m_Password = (System.Security.SecureString)m_NewPasswordAdapter.PropertyValue;
            AcceptUserInput(e);
        }

        /// <summary>
        /// Sets the dialog result to none so the dialog stays open.
        /// </summary>
        /// <param name="e">Event arguments. Returns the dialog result.</param>
        private void DenyUserInput(DialogFrameButtonEventArgs e)
        {
            e.DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Sets the dialog result to ok.
        /// </summary>
        /// <param name="e">Event arguments. Returns the dialog result.</param>
        private void AcceptUserInput(DialogFrameButtonEventArgs e)
        {
            e.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Event called when the help button (F1) is clicked.
        /// Shows a help topic in the browser application.
        /// </summary>
        private void FrameControlHelpRequested(object sender, HelpEventArgs helpEvent)
        {
            // Marked handled so the framework's default help does not open as well as the topic
            // below.
            helpEvent.Handled = true;

            HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", 1106));
        }

        #region IDisposable

        /// <summary>
        /// Releases the unmanaged resources used by the UserControl and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Adapters are managed objects, so they are released only on an explicit Dispose,
                // not from the finalizer path.
                if (disposing)
                {
                    DisposeAdapters();
                }
            }
            finally
            {
                // Runs in finally so the base control is still released when an adapter throws
                // during Dispose.
                base.Dispose(disposing);
            }
        }

        #endregion

        #endregion
    }

}
