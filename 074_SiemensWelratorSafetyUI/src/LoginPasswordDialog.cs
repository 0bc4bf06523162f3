using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;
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
    /// View for entering the program protection password for failsafe blocks.
    /// </summary>
    internal class LoginPasswordDialog : PasswordDialogBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginPasswordDialog" /> class.
        /// </summary>
        /// <param name="workingContext">Context of the working environment that specifies the execution environment.</param>
        /// <param name="plcId">Id of the plc being handled</param>
        /// <param name="failsafeAccessControl">Reference to access control interface</param>
        internal LoginPasswordDialog(IWorkingContext workingContext, ObjectId plcId, IFailsafeAccessControl failsafeAccessControl)
            : this(workingContext)
        {
            // Only this constructor sets the PLC id and access control; with the short one, a
            // successful offline login records no access right.
            this.m_PlcId = plcId;
            this.m_FailsafeAccessControl = failsafeAccessControl;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginPasswordDialog" /> class.
        /// </summary>
        /// <param name="workingContext">Context of the working environment that specifies the execution environment.</param>
        internal LoginPasswordDialog(IWorkingContext workingContext) : base(workingContext)
        {
            InitializeComponent();
        }

        #region Initialization

        /// <summary>
        /// Method to initialize the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Name = "LoginPasswordDialog";
            this.Size = new System.Drawing.Size(153, 150);

            //set automatically all UserControl scales and font size against DpiCoefficient
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the password dialog for offline program protection.
        /// </summary>
        /// <param name="plcId">The id of the PLC</param>
        /// <param name="callback">Callback function verifying the the password</param>
        /// <param name="plcName">The name of the PLC</param>
        /// <param name="captionId">The identifier of the caption id</param>
        /// <returns>The result of the dialog.</returns>
        public DialogResult ShowOfflinePasswordDialog(ObjectId plcId, VerifyPasswordCallback callback, string plcName, string captionId)
        {
            // The callback is stored in a field because InitializePropertyAdapter reads it later,
            // after the frame has been created.
            if (callback == null) throw new ArgumentNullException("callback");
            this.m_Callback = callback;

            // Offline and online calls differ only in the online flag and the caption key passed
            // here.
            return ShowPasswordDialog(plcId, plcName, captionId, false, "HeadingCaption");
        }

        /// <summary>
        /// Shows the password dialog for offline program protection with context.
        /// </summary>
        /// <param name="protectionDialogContext">The context of the protection dialog.</param>
        /// <param name="callback">Callback function verifying the password by consideration of the context</param>
        /// <param name="plcName">The name of the PLC</param>
        /// <param name="captionId">The identifier of the caption id</param>
        /// <returns>The result of the dialog.</returns>
        public DialogResult ShowOfflinePasswordDialogWithContext(IFailsafePasswordDialogContext protectionDialogContext, VerifyPasswordWithContextCallback callback, string plcName, string captionId)
        {
            if (protectionDialogContext == null) throw new ArgumentNullException("protectionDialogContext");
            if (callback == null) throw new ArgumentNullException("callback");
            // Setting the context switches InitializePropertyAdapter to the context adapter; it is
            // never cleared, so the same instance keeps that mode on later calls.
            this.m_FailsafePasswordDialogContext = protectionDialogContext;
            this.m_VerifyPasswordWithContextCallback = callback;

            return ShowPasswordDialog(protectionDialogContext.PlcId, plcName, captionId, false, "HeadingCaption");
        }

        /// <summary>
        /// Shows the password dialog for online program protection.
        /// </summary>
        /// <param name="plcId">The id of the PLC</param>
        /// <param name="callback">Callback function verifying the the password</param>
        /// <param name="plcName">The name of the PLC</param>
        /// <param name="captionId">The identifier of the caption id</param>
        /// <returns>The result of the dialog.</returns>
        public DialogResult ShowOnlinePasswordDialog(ObjectId plcId, VerifyPasswordCallback callback, string plcName, string captionId)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            this.m_Callback = callback;

            return ShowPasswordDialog(plcId, plcName, captionId, true, "HeadingCaptionOnline");
        }

        /// <summary>
        /// Initializes dialog and show it.
        /// </summary>
        /// <param name="plcId">The id of the PLC</param>
        /// <param name="plcName">The name of the PLC</param>
        /// <param name="captionId">The identifier of the caption id</param>
        /// <param name="isOnlineDialog">Indicator if is a online dialog</param>
        /// <param name="dialogHeaderCaption">Header text under online/offline</param>
        /// <returns>The result of the dialog.</returns>
        private DialogResult ShowPasswordDialog(ObjectId plcId, string plcName, string captionId, bool isOnlineDialog, string dialogHeaderCaption)
        {
            // Stored because the button handler needs it to decide whether to record the login.
            m_IsOnlineDialog = isOnlineDialog;
            CreateFrame("Siemens.Simatic.Safety.UI.LoginPasswordDialog", new PasswordViewPayload(plcName, captionId, m_IsOnlineDialog));
            DialogFrame.ButtonPressed += DialogFrameButtonPressed;
            // Must run after CreateFrame, since it reads the text box from the view that
            // CreateFrame creates.
            InitializePropertyAdapter(plcId);
            DialogFrame.Caption = new MultiLanguageString(dialogHeaderCaption, typeof(LoginPasswordDialog));
            DialogFrame.FrameControl.HelpRequested += FrameControlHelpRequested;
            return DialogFrame.Show();
        }

        /// <summary>
        /// Initialize property adapter.
        /// </summary>
        /// <param name="plcId">The id of the PLC</param>
        private void InitializePropertyAdapter(ObjectId plcId)
        {
            m_PasswordBoxFacade = new SecureTextBoxFacade(LoginPasswordView.TextBoxNewPassword);
            // When a context exists, the context callback verifies the password and m_Callback is
            // not used.
            if (HasDialogWithPasswordContext)
            {
                m_PasswordBoxFacade.Adapter = new ProgramPasswordWithContextAdapter(m_FailsafePasswordDialogContext, LoginPasswordView.TextBoxNewPassword, m_VerifyPasswordWithContextCallback);
                return;
            }

            m_PasswordBoxFacade.Adapter = new ProgramPasswordAdapter(
                plcId,
                LoginPasswordView.TextBoxNewPassword,
                m_Callback);
        }

        /// <summary>
        /// Event be called for enable help function
        /// </summary>
        /// <param name="sender">Object be help clicked</param>
        /// <param name="helpEvent">Data for help event</param>
        private void FrameControlHelpRequested(object sender, HelpEventArgs helpEvent)
        {
            // Marked handled so only this topic is shown, not the framework's default help.
            helpEvent.Handled = true;
            HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", 1108));
        }

        #endregion

        /// <summary>
        /// Callback if the user pressed a button in the DialogFrame.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments. Returns the dialog result.</param>
        private void DialogFrameButtonPressed(object sender, DialogFrameButtonEventArgs e)
        {
            // If input is invalid, do not close dialog.
            if (e.DialogFrameButton.ButtonType == "OK" && !((IPasswordPropertyAdapter)m_PasswordBoxFacade.Adapter).IsValid)
            {
                e.DialogResult = DialogResult.None;
                // Possibility that our Validation fails although the adapter thinks everything is ok instead
                // To force tell the adapter that we are revalidation even if he thinks every thing is ok
                ((IPasswordPropertyAdapter)m_PasswordBoxFacade.Adapter).Validate();
            }

            // This runs for every button, so it checks the result instead of the button type.
            // Access is recorded only for an accepted offline login when access control was
            // supplied.
            if (e.DialogResult == DialogResult.OK && !m_IsOnlineDialog && (m_FailsafeAccessControl != null))
            {
                // Grants Execute for this PLC, which comes from the constructor, not the plcId
                // passed to the Show methods.
                m_FailsafeAccessControl.SetLoginState(this.m_PlcId, AccessRight.Execute);
            }
        }

        #region Internals

        private ILoginPasswordView LoginPasswordView
        {
            get
            {
                // Null before a frame exists, or when the view does not implement
                // ILoginPasswordView.
                return m_ViewFrame?.View as ILoginPasswordView;
            }
        }

        #endregion

        #region Properties

        private readonly ObjectId m_PlcId;
        private readonly IFailsafeAccessControl m_FailsafeAccessControl;
        private VerifyPasswordCallback m_Callback;
        private SecureTextBoxFacade m_PasswordBoxFacade;
        private bool m_IsOnlineDialog;
        private IFailsafePasswordDialogContext m_FailsafePasswordDialogContext;
        private VerifyPasswordWithContextCallback m_VerifyPasswordWithContextCallback;

        private bool HasDialogWithPasswordContext
        {
            get { return m_FailsafePasswordDialogContext != null; }
        }
        #endregion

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
                if (disposing)
                {
                    // Null-conditional because the facade exists only after a Show method has run.
                    // The adapter is not disposed here.
                    m_PasswordBoxFacade?.Dispose();
                }
            }

            finally
            {
                // In finally so the base is still disposed when disposing the facade throws.
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
