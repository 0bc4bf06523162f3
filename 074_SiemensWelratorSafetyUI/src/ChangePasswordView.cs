using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.UI.Resources;
using ErrorProvider = global::Siemens.Automation.UI.Controls.ErrorProvider;
using Label = global::Siemens.Automation.UI.Controls.Label;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Class implements the change ePLC password view.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ChangePasswordView : ViewService, IChangePasswordView
    {
        #region Private Members

        /// <summary>
        /// graphic container for lock icon
        /// </summary>
        private GraphicsContainer m_GraphicContainerLock;

        /// <summary>
        /// GraphicsContainer for ePLC icon
        /// </summary>
        private GraphicsContainer m_GraphicContainerPlc;

        /// <summary>
        /// label for station
        /// </summary>
        private Label m_LabelStation;

        /// <summary>
        /// password label
        /// </summary>
        private Label m_PasswordLabel;

        /// <summary>
        /// new password label 
        /// </summary>
        private Label m_LabelNewPassword;

        /// <summary>
        /// old password label
        /// </summary>
        private Label m_LabelOldPassword;

        /// <summary>
        /// confirm password label
        /// </summary>
        private Label m_LabelConfirmPassword;

        /// <summary>
        /// text box for new password
        /// </summary>
        private SecureTextBox m_TextBoxNewPassword;

        /// <summary>
        /// text box for old password
        /// </summary>
        private SecureTextBox m_TextBoxOldPassword;

        /// <summary>
        /// text box for confirm password
        /// </summary>
        private SecureTextBox m_TextBoxConfirmPassword;

        /// <summary>
        /// Tooltip info for new password
        /// </summary>
        private ToolTipInfo m_ToolTipInfoNewPassord;

        /// <summary>
        /// Tooltip info for current password
        /// </summary>
        private ToolTipInfo m_ToolTipInfoCurrentPassord;

        /// <summary>
        /// Tooltip info for confirm passsword 
        /// </summary>
        private ToolTipInfo m_ToolTipInfoConfirmPassord;

        /// <summary>
        /// Error provider
        /// </summary>
        private ErrorProvider m_ErrorProvider;

        /// <summary>
        /// Tip info provider
        /// </summary>
        private readonly TipInfoProvider m_TipInfoProvider = new TipInfoProvider();

        // This member variable is for cleanup purposes.
        /// <summary>
        /// Check for the dispose call
        /// </summary>
        private bool m_Disposed;

        #endregion Private Members

        #region Constructor
        
        /// <summary>
        /// Constructor
        /// </summary>
        private ChangePasswordView()
        {
            // Init TIA standard controls
            InitializeComponent();

            //Call InitializeGraphicContainer is the
            //Method to simplify the initialization
            //of the GraphicContainer.            
            InitializeGraphicContainer();

            //Call InitializeToolTipInfo is the
            //Method to simplify the initialization
            //of the ToolTipInfo.            
            InitializeToolTipInfo();

            //Call InitializeToolTips is the 
            //Method to simplify the initialization
            //of the ToolTips .            
            InitializeToolTips();

            //Call InitializeErrorProvider is the 
            //Method to simplify the initialization
            //of the ErrorProvider.           
            InitializeErrorProvider();
        }

        /// <summary>
        /// This Method to simplify the initialization
        /// of the GraphicContainers.
        /// </summary>
        private void InitializeGraphicContainer()
        {            
            // add station lock graphic container
            using (Icon lockIcon = new Icon(Siemens.Welrator.Safety.UI.Resources.Global.ICO_LOCK, 16, 16))
            using (Icon lockDpiIcon = DpiAwarenessHelper.GetIconFromImageResource(lockIcon))
            {
                m_GraphicContainerLock.Image = lockDpiIcon.ToBitmap();
            }

            // add the station icon graphic container
            using (Icon plcIcon = new Icon(Siemens.Welrator.Safety.UI.Resources.Global.ICO_FailsafeDevice, 16, 16))
            using (Icon plcDpiIcon = DpiAwarenessHelper.GetIconFromImageResource(plcIcon))
            {
                m_GraphicContainerPlc.Image = plcDpiIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Method to simplify the initialization
        /// of the ErrorProvider
        /// </summary>
        private void InitializeErrorProvider()
        {
            // init Error provider
            m_ErrorProvider = new ErrorProvider();
            // Registers this view with the framework so validation errors on its child controls
            // can be marked; Dispose undoes this with UnRegisterErrorProvider, so the two calls
            // must stay paired.
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
        }

        /// <summary>
        /// Method to simplify the initialization
        /// of the ToolTips
        /// </summary>
        private void InitializeToolTips()
        {
            // Set TooltipInfo for new password text control
            m_ToolTipInfoNewPassord.SetToolTip(m_TextBoxNewPassword);
            // Each ToolTipInfo is attached to its text box and then registered; Dispose
            // unregisters the same three instances, so any tooltip added here must also be
            // unregistered there.
            m_TipInfoProvider.Register(m_ToolTipInfoNewPassord);

            //Set TooltipInfo for confirm password text control
            m_ToolTipInfoConfirmPassord.SetToolTip(m_TextBoxConfirmPassword);
            m_TipInfoProvider.Register(m_ToolTipInfoConfirmPassord);

            //Set TooltipInfo for current password text control
            m_ToolTipInfoCurrentPassord.SetToolTip(m_TextBoxOldPassword);
            m_TipInfoProvider.Register(m_ToolTipInfoCurrentPassord);
        }

        /// <summary>
        /// Method to simplify the initialization
        /// of the ToolTipInfo
        /// </summary>
        private void InitializeToolTipInfo()
        {
            // create new password tooltip info
            m_ToolTipInfoNewPassord = new ToolTipInfo(new MultiLanguageString("TooltipNewPassword", typeof(ChangePasswordView)), (string)null);
            // Width 0 is passed through to the tooltip framework unchanged; the same value is used
            // for all three tooltips so they look alike.
            m_ToolTipInfoNewPassord.ToolTipWidth = 0;
            
            // create confirm password tooltip info
            m_ToolTipInfoConfirmPassord = new ToolTipInfo(new MultiLanguageString("TooltipConfirmPassword", typeof(ChangePasswordView)), (string)null);
            m_ToolTipInfoConfirmPassord.ToolTipWidth = 0;

            // create current password tooltip info
            m_ToolTipInfoCurrentPassord = new ToolTipInfo(new MultiLanguageString("TooltipCurrentPassword", typeof(ChangePasswordView)), (string)null);
            m_ToolTipInfoCurrentPassord.ToolTipWidth = 0;
        }

        /// <summary>
        /// Init TIA standard controls
        /// </summary>
        private void InitializeComponent()
        {            
            this.m_GraphicContainerLock = new Siemens.Automation.UI.Controls.GraphicsContainer();
            this.m_GraphicContainerPlc = new Siemens.Automation.UI.Controls.GraphicsContainer();
            this.m_LabelStation = new Siemens.Automation.UI.Controls.Label();
            this.m_PasswordLabel = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelNewPassword = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelOldPassword = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxNewPassword = new Siemens.Automation.UI.Controls.SecureTextBox();
            this.m_TextBoxOldPassword = new Siemens.Automation.UI.Controls.SecureTextBox();
            this.m_LabelConfirmPassword = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxConfirmPassword = new Siemens.Automation.UI.Controls.SecureTextBox();
            this.SuspendLayout();
            // 
            // m_graphicContainerLock
            // 
            this.m_GraphicContainerLock.CanDrawFocusLine = false;
            this.m_GraphicContainerLock.Location = new System.Drawing.Point(1, 25);
            this.m_GraphicContainerLock.Name = "m_graphicContainerLock";
            this.m_GraphicContainerLock.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.Fixed;
            this.m_GraphicContainerLock.Size = new System.Drawing.Size(16, 16);
            this.m_GraphicContainerLock.TabIndex = 6;
            // 
            // m_graphicContainerPlc
            // 
            this.m_GraphicContainerPlc.CanDrawFocusLine = false;
            this.m_GraphicContainerPlc.Location = new System.Drawing.Point(1, 1);
            this.m_GraphicContainerPlc.Name = "m_graphicContainerPlc";
            this.m_GraphicContainerPlc.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.Fixed;
            this.m_GraphicContainerPlc.Size = new System.Drawing.Size(16, 16);
            this.m_GraphicContainerPlc.TabIndex = 7;            
            // 
            // m_labelStation
            // 
            this.m_LabelStation.Location = new System.Drawing.Point(24, 0);
            this.m_LabelStation.Name = "m_labelStation";
            this.m_LabelStation.Size = new System.Drawing.Size(200, 18);
            this.m_LabelStation.TabIndex = 8;
            this.m_LabelStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_passwordLabel
            // 
            this.m_PasswordLabel.Location = new System.Drawing.Point(24, 24);
            this.m_PasswordLabel.MultiLanguageText = new MultiLanguageString("HeadingLabel", typeof(ChangePasswordView));
            this.m_PasswordLabel.Name = "m_passwordLabel";
            this.m_PasswordLabel.Size = new System.Drawing.Size(200, 18);
            this.m_PasswordLabel.TabIndex = 5;
            this.m_PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_labelNewPassword
            // 
            this.m_LabelNewPassword.Location = new System.Drawing.Point(0, 79);
            this.m_LabelNewPassword.MultiLanguageText = new MultiLanguageString("HeadingNewPassword", typeof(ChangePasswordView));
            this.m_LabelNewPassword.Name = "m_labelNewPassword";
            this.m_LabelNewPassword.Size = new System.Drawing.Size(138, 18);
            this.m_LabelNewPassword.TabIndex = 13;
            this.m_LabelNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_labelOldPassword
            // 
            this.m_LabelOldPassword.Location = new System.Drawing.Point(0, 55);
            this.m_LabelOldPassword.MultiLanguageText = new MultiLanguageString("HeadingOldPassword", typeof(ChangePasswordView));
            this.m_LabelOldPassword.Name = "m_labelOldPassword";
            this.m_LabelOldPassword.Size = new System.Drawing.Size(138, 18);
            this.m_LabelOldPassword.TabIndex = 1;
            this.m_LabelOldPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_labelConfirmPassword
            // 
            this.m_LabelConfirmPassword.Location = new System.Drawing.Point(0, 103);
            this.m_LabelConfirmPassword.MultiLanguageText = new MultiLanguageString("HeadingConfirmPassword", typeof(ChangePasswordView));
            this.m_LabelConfirmPassword.Name = "m_labelConfirmPassword";
            this.m_LabelConfirmPassword.Size = new System.Drawing.Size(138, 18);
            this.m_LabelConfirmPassword.TabIndex = 11;
            this.m_LabelConfirmPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_textBoxNewPassword
            // 
            this.m_TextBoxNewPassword.DisplayContextMenu = true;
            this.m_TextBoxNewPassword.Location = new System.Drawing.Point(144, 79);
            this.m_TextBoxNewPassword.MaxLength = 30;
            this.m_TextBoxNewPassword.Name = "m_textBoxNewPassword";
            this.m_TextBoxNewPassword.Size = new System.Drawing.Size(210, 18);
            this.m_TextBoxNewPassword.TabIndex = 3;
            this.m_TextBoxNewPassword.Text = String.Empty;
            // 
            // m_textBoxOldPassword
            // 
            this.m_TextBoxOldPassword.DisplayContextMenu = true;
            this.m_TextBoxOldPassword.Location = new System.Drawing.Point(144, 55);
            this.m_TextBoxOldPassword.Name = "m_textBoxOldPassword";
            this.m_TextBoxOldPassword.Size = new System.Drawing.Size(210, 18);
            this.m_TextBoxOldPassword.TabIndex = 1;
            this.m_TextBoxOldPassword.Text = String.Empty;
            // 
            // m_textBoxConfirmPassword
            // 
            this.m_TextBoxConfirmPassword.DisplayContextMenu = true;
            this.m_TextBoxConfirmPassword.Location = new System.Drawing.Point(144, 103);
            this.m_TextBoxConfirmPassword.MaxLength = 30;
            this.m_TextBoxConfirmPassword.Name = "m_textBoxConfirmPassword";
            this.m_TextBoxConfirmPassword.Size = new System.Drawing.Size(210, 18);
            this.m_TextBoxConfirmPassword.TabIndex = 4;
            this.m_TextBoxConfirmPassword.Text = String.Empty;
            // 
            // ChangePasswordView
            // 
            this.Controls.Add(this.m_LabelConfirmPassword);
            this.Controls.Add(this.m_TextBoxConfirmPassword);
            this.Controls.Add(this.m_LabelNewPassword);
            this.Controls.Add(this.m_LabelOldPassword);
            this.Controls.Add(this.m_TextBoxNewPassword);
            this.Controls.Add(this.m_TextBoxOldPassword);            
            this.Controls.Add(this.m_GraphicContainerLock);
            this.Controls.Add(this.m_GraphicContainerPlc);
            this.Controls.Add(this.m_LabelStation);            
            this.Controls.Add(this.m_PasswordLabel);
            this.Name = "ChangePasswordView";
            this.Size = new System.Drawing.Size(477, 149);
            //Dpi settings
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            this.ResumeLayout(false);
        }
        #endregion

        #region Overriden Functions

        /// <summary>
        /// Overriden Dispose to Unsubscribe all the event handlers.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose sits in finally so the control itself is always released, even if
            // unregistering the tooltips or the error provider throws.
            try
            {
                if (disposing)
                {
                    // m_Disposed guards against a second cleanup, because OnClose and the
                    // framework can both call Dispose on the same instance.
                    if (m_Disposed == false)
                    {
                        // The error provider is only released inside this block, so it depends on
                        // m_TipInfoProvider being non-null; as a readonly field set at
                        // construction it always is.
                        if (m_TipInfoProvider != null)
                        {
                            // Unregister every tooltip before the provider is disposed; the
                            // provider still holds references to these infos until then.
                            m_TipInfoProvider.Unregister(m_ToolTipInfoNewPassord);
                            m_TipInfoProvider.Unregister(m_ToolTipInfoConfirmPassord);
                            m_TipInfoProvider.Unregister(m_ToolTipInfoCurrentPassord);
                            m_TipInfoProvider.Dispose();
                            if (m_ErrorProvider != null)
                            {
                                // Unregister before disposing so the framework never holds an
                                // ErrorProvider that has already been disposed.
                                ErrorProvider.UnRegisterErrorProvider(this);

                                m_ErrorProvider.Dispose();
                            }                            
                        }
                        // The flag is set only on the disposing path; a finalizer call with
                        // disposing false leaves it unchanged.
                        m_Disposed = true;
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Open help
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="helpEvent"></param>
        protected override void OnHelpRequestedOfChild(object sender, HelpEventArgs helpEvent)
        {
            // Marking the event handled stops the request from bubbling up to a parent that would
            // open its own, more general help page.
            helpEvent.Handled = true;
            // The topic id picks the help page for changing a password; DefinePasswordView uses
            // 1106 for defining a password.
            HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", 1107));
        }

        /// <summary>
        /// set the dispose variable
        /// </summary>
        protected override void OnPostAttach()
        {            
            // Clears the flag when the view is attached again, so the next OnClose runs the full
            // cleanup once more.
            m_Disposed = false;
        }

        /// <summary>
        /// dispose the object
        /// </summary>
        protected override void OnClose()
        {
            // Skips a second Dispose when the view has already been cleaned up.
            if (m_Disposed == false)
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Set the Payload.
        /// </summary>
        /// <param name="payload"></param>
        protected override void OnSetPayload(
            Object payload)
        {
            // A direct cast, so a payload of any other type throws InvalidCastException instead of
            // being ignored.
            PasswordViewPayload safetyPasswordViewPayload = (PasswordViewPayload)payload;
            if (m_LabelStation != null)
            {
                // The PLC name is passed as a format argument into the localized station heading,
                // which is why the label text is only set once the payload arrives.
                m_LabelStation.MultiLanguageText = new MultiLanguageString("HeadingLabelStation", typeof(ChangePasswordView), safetyPasswordViewPayload.PlcName);
            }
        }

        /// <summary>
        /// Service lookups are forwarded to the shortcut service supplied by the base class.
        /// </summary>
        protected override Object OnGetService(Type serviceType)
        {
            return GetShortcutService(serviceType);
        }
        #endregion

        #region ITUC Members

        /// <summary>
        /// old password text box
        /// </summary>
        SecureTextBox IChangePasswordView.TextBoxOldPassword
        {
            // Exposed only through the interface so a caller can read and validate the entered
            // passwords without reaching the other controls.
            get { return m_TextBoxOldPassword; }
        }

        /// <summary>
        /// new password text box
        /// </summary>
        SecureTextBox IChangePasswordView.TextBoxNewPassword
        {
            get { return m_TextBoxNewPassword; }
        }

        /// <summary>
        /// confirm password text box
        /// </summary>
        SecureTextBox IChangePasswordView.TextBoxConfirmPassword
        {
            get { return m_TextBoxConfirmPassword; }
        }
        #endregion ITUC Members
    }   // ChangePasswordView
}   // Siemens.Welrator.Safety.UI
