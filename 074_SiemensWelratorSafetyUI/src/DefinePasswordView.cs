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
    /// Class implements the define ePLC password view.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DefinePasswordView : ViewService, IDefinePasswordView
    {
        #region Private Members

        /// <summary>
        /// Graphic container for lock icon
        /// </summary>        
        private GraphicsContainer m_GraphicContainerLock;

        /// <summary>
        /// Graphic container for ePLC icon
        /// </summary>
        private GraphicsContainer m_GraphicContainerPlc;

        /// <summary>
        /// Label for station
        /// </summary>
        private Label m_LabelStation;

        /// <summary>
        /// Confirm password label
        /// </summary>
        private Label m_LabelConfirmPassword;

        /// <summary>
        /// New password label
        /// </summary>
        private Label m_LabelNewPassword;

        /// <summary>
        /// Password label
        /// </summary>
        private Label m_LabelPassword;

        /// <summary>
        /// Text box for confrim password
        /// </summary>
        private SecureTextBox m_TextBoxConfirmPassword;

        /// <summary>
        /// Text box for New password
        /// </summary>
        private SecureTextBox m_TextBoxNewPassword;

        /// <summary>
        /// Tooltip info for new password
        /// </summary>
        private ToolTipInfo m_ToolTipInfoNewPassord;

        /// <summary>
        /// Tooltip info for confirm password
        /// </summary>
        private ToolTipInfo m_ToolTipInfoConfirmPassord;

        /// <summary>
        /// Error provider
        /// </summary>
        private ErrorProvider m_ErrorProvider;

        /// <summary>
        /// tip info provider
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
        /// Constructor.
        /// </summary>
        private DefinePasswordView()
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
            // add station lock  graphic container
            using (Icon lockIcon = new Icon(Siemens.Welrator.Safety.UI.Resources.Global.ICO_UNLOCK, 16, 16))
            using (Icon lockDpiIcon = DpiAwarenessHelper.GetIconFromImageResource(lockIcon))
            {
                m_GraphicContainerLock.Image = lockDpiIcon.ToBitmap();
            }

            // add station icon graphic container
            using (Icon plcIcon = new Icon(Siemens.Welrator.Safety.UI.Resources.Global.ICO_FailsafeDevice, 16, 16))
            using (Icon plcDpiIcon = DpiAwarenessHelper.GetIconFromImageResource(plcIcon))
            {
                m_GraphicContainerPlc.Image = plcDpiIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Method to simplify the initialization
        /// of the ErrorProvider.
        /// </summary>
        private void InitializeErrorProvider()
        {            
            // Init Error Provider
            m_ErrorProvider = new ErrorProvider();
            // Registers this view for error marking on its text boxes; it must stay paired with
            // UnRegisterErrorProvider in Dispose.
            ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
        }

        /// <summary>
        /// Method to simplify the initialization
        /// of the ToolTips.
        /// </summary>
        private void InitializeToolTips()
        {            
            // Set TooltipInfo for new password text control
            m_ToolTipInfoNewPassord.SetToolTip(m_TextBoxNewPassword);
            // Dispose unregisters exactly these two infos, so any tooltip added here must also be
            // unregistered there.
            m_TipInfoProvider.Register(m_ToolTipInfoNewPassord);

            // Set Tooltipinfo for confirm password text control
            m_ToolTipInfoConfirmPassord.SetToolTip(m_TextBoxConfirmPassword);
            m_TipInfoProvider.Register(m_ToolTipInfoConfirmPassord);
        }

        /// <summary>
        /// Method to simplify the initialization
        /// of the ToolTipInfo.
        /// </summary>
        private void InitializeToolTipInfo()
        {            
            // create new password tip info
            m_ToolTipInfoNewPassord = new ToolTipInfo(new MultiLanguageString("TooltipNewPassword", typeof(DefinePasswordView)), (string)null);
            // Width 0 is handed to the tooltip framework as is and matches the other tooltip in
            // this view.
            m_ToolTipInfoNewPassord.ToolTipWidth = 0;
            
            // create confirm password tip info
            m_ToolTipInfoConfirmPassord = new ToolTipInfo(new MultiLanguageString("TooltipConfirmPassword", typeof(DefinePasswordView)), (string)null);
            m_ToolTipInfoConfirmPassord.ToolTipWidth = 0;
        }

        /// <summary>
        /// Init TIA standard controls.
        /// </summary>
        private void InitializeComponent()
        {            
            this.m_TextBoxNewPassword = new Siemens.Automation.UI.Controls.SecureTextBox();
            this.m_GraphicContainerLock = new Siemens.Automation.UI.Controls.GraphicsContainer();
            this.m_GraphicContainerPlc = new Siemens.Automation.UI.Controls.GraphicsContainer();
            this.m_LabelStation = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelPassword = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxConfirmPassword = new Siemens.Automation.UI.Controls.SecureTextBox();
            this.m_LabelNewPassword = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelConfirmPassword = new Siemens.Automation.UI.Controls.Label();
            this.SuspendLayout();
            // 
            // m_graphicContainerLock            
            // 
            this.m_GraphicContainerLock.CanDrawFocusLine = false;
            this.m_GraphicContainerLock.Location = new System.Drawing.Point(1, 25);
            this.m_GraphicContainerLock.Name = "m_graphicContainerLock";
            this.m_GraphicContainerLock.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.Fixed;
            this.m_GraphicContainerLock.Size = new System.Drawing.Size(16, 16);
            this.m_GraphicContainerLock.TabIndex = 2;
            // 
            // m_graphicContainerPlc
            // 
            this.m_GraphicContainerPlc.CanDrawFocusLine = false;
            this.m_GraphicContainerPlc.Location = new System.Drawing.Point(1, 1);
            this.m_GraphicContainerPlc.Name = "m_graphicContainerPlc";
            this.m_GraphicContainerPlc.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.Fixed;
            this.m_GraphicContainerPlc.Size = new System.Drawing.Size(16, 16);
            this.m_GraphicContainerPlc.TabIndex = 3;
            // 
            // m_labelStation
            // 
            this.m_LabelStation.Location = new System.Drawing.Point(24, 0);
            this.m_LabelStation.Name = "m_labelStation";
            this.m_LabelStation.Size = new System.Drawing.Size(304, 18);
            this.m_LabelStation.TabIndex = 4;
            this.m_LabelStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_labelNewPassword
            // 
            this.m_LabelNewPassword.Location = new System.Drawing.Point(0, 55);
            this.m_LabelNewPassword.MultiLanguageText = new MultiLanguageString("HeadingNewPassword", typeof(ChangePasswordView));
            this.m_LabelNewPassword.Name = "m_labelNewPassword";
            this.m_LabelNewPassword.Size = new System.Drawing.Size(138, 18);
            this.m_LabelNewPassword.TabIndex = 5;
            this.m_LabelNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_labelConfirmPassword
            // 
            this.m_LabelConfirmPassword.Location = new System.Drawing.Point(0, 79);
            this.m_LabelConfirmPassword.MultiLanguageText = new MultiLanguageString("HeadingConfirmPassword", typeof(ChangePasswordView));
            this.m_LabelConfirmPassword.Name = "m_labelConfirmPassword";
            this.m_LabelConfirmPassword.Size = new System.Drawing.Size(138, 18);
            this.m_LabelConfirmPassword.TabIndex = 6;
            this.m_LabelConfirmPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_labelPassword
            // 
            this.m_LabelPassword.Location = new System.Drawing.Point(24, 24);
            this.m_LabelPassword.MultiLanguageText = new MultiLanguageString("HeadingLabel", typeof(DefinePasswordView));
            this.m_LabelPassword.Name = "m_labelPassword";
            this.m_LabelPassword.Size = new System.Drawing.Size(282, 18);
            this.m_LabelPassword.TabIndex = 7;
            this.m_LabelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_textBoxNewPassword
            // 
            this.m_TextBoxNewPassword.DisplayContextMenu = true;
            this.m_TextBoxNewPassword.Location = new System.Drawing.Point(144, 55);
            this.m_TextBoxNewPassword.MaxLength = 30;
            this.m_TextBoxNewPassword.Name = "m_textBoxNewPassword";
            this.m_TextBoxNewPassword.Size = new System.Drawing.Size(210, 18);
            this.m_TextBoxNewPassword.TabIndex = 0;
            this.m_TextBoxNewPassword.Text = String.Empty;
            // 
            // m_textBoxConfirmPassword
            // 
            this.m_TextBoxConfirmPassword.DisplayContextMenu = true;
            this.m_TextBoxConfirmPassword.Location = new System.Drawing.Point(144, 79);
            this.m_TextBoxConfirmPassword.MaxLength = 30;
            this.m_TextBoxConfirmPassword.Name = "m_textBoxConfirmPassword";
            this.m_TextBoxConfirmPassword.Size = new System.Drawing.Size(210, 18);
            this.m_TextBoxConfirmPassword.TabIndex = 1;
            this.m_TextBoxConfirmPassword.Text = String.Empty;
            // 
            // DefinePasswordView
            // 
            this.Controls.Add(this.m_LabelConfirmPassword);
            this.Controls.Add(this.m_LabelNewPassword);
            this.Controls.Add(this.m_TextBoxConfirmPassword);
            this.Controls.Add(this.m_TextBoxNewPassword);
            this.Controls.Add(this.m_GraphicContainerLock);
            this.Controls.Add(this.m_GraphicContainerPlc);
            this.Controls.Add(this.m_LabelPassword);
            this.Controls.Add(this.m_LabelStation);            
            this.Name = "DefinePasswordView";
            this.Size = new System.Drawing.Size(308, 121);
            //Dpi settings
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            this.ResumeLayout(false);
        }
        #endregion

        #region Overriden Functions
        /// <summary>
        /// Set the dispose variable
        /// </summary>
        protected override void OnPostAttach()
        {            
            // Clears the flag on reattach so a later OnClose disposes the view again.
            m_Disposed = false;
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        protected override void OnClose()
        {
            // Prevents a repeated Dispose when the view has already been cleaned up.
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
            // A payload of any other type makes this cast throw instead of being skipped.
            PasswordViewPayload safetyPasswordViewPayload = (PasswordViewPayload)payload;
            if (m_LabelStation != null)
            {
                // The localized heading formats the PLC name into its text, so the station label
                // stays blank until a payload has been set.
                m_LabelStation.MultiLanguageText = new MultiLanguageString("HeadingLabelStation", typeof(DefinePasswordView), safetyPasswordViewPayload.PlcName);
            }
        }

        /// <summary>
        /// Service requests are answered only by the base class shortcut service.
        /// </summary>
        protected override object OnGetService(Type serviceType)
        {
            return GetShortcutService(serviceType);
        }

        /// <summary>
        /// new password text box
        /// </summary>
        SecureTextBox IDefinePasswordView.TextBoxNewPassword
        {
            // Exposed through the interface so a caller can validate the new password against the
            // confirmation field.
            get { return m_TextBoxNewPassword; }
        }

        /// <summary>
        /// confirm password text box
        /// </summary>
        SecureTextBox IDefinePasswordView.TextBoxConfirmPassword
        {
            get { return m_TextBoxConfirmPassword; }
        }

        /// <summary>
        /// Overriden Dispose to Unsubscribe all the event handlers.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally so the control is released even if the cleanup steps
            // throw.
            try
            {
                if (disposing)
                {
                    // Guards against double cleanup when both OnClose and the container call
                    // Dispose.
                    if (m_Disposed == false)
                    {
                        // The error provider is released inside this block, so it relies on the
                        // readonly m_TipInfoProvider never being null.
                        if (m_TipInfoProvider != null)
                        {
                            // Both tooltips must be unregistered before the provider itself is
                            // disposed.
                            m_TipInfoProvider.Unregister(m_ToolTipInfoNewPassord);
                            m_TipInfoProvider.Unregister(m_ToolTipInfoConfirmPassord);
                            m_TipInfoProvider.Dispose();
                            if (m_ErrorProvider != null)
                            {
                                // Unregister first so the framework keeps no reference to an
                                // ErrorProvider that has been disposed.
                                ErrorProvider.UnRegisterErrorProvider(this);
                                m_ErrorProvider.Dispose();
                            }                            
                        }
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
            // Handled stops the help request from bubbling up to a parent control.
            helpEvent.Handled = true;
            // The topic id points to the help page for defining a password; ChangePasswordView
            // uses 1107.
            HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", 1106));
        }
        #endregion
    }   // DefinePasswordView
}   // Siemens.Welrator.Safety.UI
