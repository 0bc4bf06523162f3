using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using AutomationBasics = Siemens.Automation.Basics;
using Label = System.Windows.Forms.Label;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Wizard page to configure anonymous access control for full access rights. 
    /// </summary>
    public class AuthenticationPage : System.Windows.Forms.UserControl
    {
        private const int communicationModeXPostion = 25;
        private IAnonymousUserAuthenticationViewModel m_AuthenticationViewModel = null;
        private const string m_EnableAnonymousUserWizardPageViewAccName = "EnableAnonymousUserWizardPageView";
        private readonly Siemens.Automation.ObjectFrame.ICoreObject m_Cpu;
        private IHwcnNotificationService m_HwcnNotificationService;
        private IHwcnSubscriptionDetails m_SubscriptionDetails;
        private string m_AccessWithoutAuthenticationName = "AccessWithOutAuthentication";
        private string m_EnablingAnonymousUserLabelName = "EnablingAnonymousUser";
        private const int labelMargin = 20;
        private Siemens.Automation.UI.Controls.CheckBox enableAnonymousUserCheckBox;
        private CheckBoxFacade m_EnableAnonymousUserCheckBoxFacade;
        private Label m_AccessWithoutAuthenticationLabel;
        private Label m_EnablingAnonymousUserLabel;
        private System.ComponentModel.IContainer components;

        #region Construction and Finalization
        /// <summary>
        /// Constructor will be called by the framework to construct the configuration plugin ui.
        /// </summary>
        /// <param name="evtaLinuthenticationViewModel"></param>
        /// <param name="plc"></param>
        internal AuthenticationPage(IAnonymousUserAuthenticationViewModel evtaLinuthenticationViewModel, Siemens.Automation.ObjectFrame.ICoreObject plc)
        {
            m_AuthenticationViewModel = evtaLinuthenticationViewModel;
            m_Cpu = plc;
            InitializeComponent();
            AuthenticationPluginControls();     
        }     
        #endregion Construction and Finalization

        #region Methods

        private void AuthenticationPluginControls()
        {
        }

        /// <summary>
        /// Releases the resources used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_EnableAnonymousUserCheckBoxFacade != null)
                {
                    m_EnableAnonymousUserCheckBoxFacade.Dispose();
                    m_EnableAnonymousUserCheckBoxFacade = null;
                }

                if (enableAnonymousUserCheckBox != null)
                {
                    enableAnonymousUserCheckBox.Dispose();
                    enableAnonymousUserCheckBox = null;
                }
                if (m_HwcnNotificationService != null)
                {
                    m_HwcnNotificationService.UnSubscribe(m_SubscriptionDetails);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializing the Controls
        /// </summary>
        private void InitializeComponent()
        {            
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 13F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            this.Size = new Size(DpiAwarenessHelper.GetScaledValue(502), DpiAwarenessHelper.GetScaledValue(407));
            GetAnonymousUserControlLabels();
            LoadControls();
            SubscribeToAccessLevelChange();
            PerformLayout();
            ResumeLayout();
        }

        /// <summary>
        /// Subscirbe to AccessLevelChange Notification
        /// </summary>
        private void SubscribeToAccessLevelChange()
        {
            m_HwcnNotificationService = GeneralUtilities.GetWorkingContext(m_Cpu).DlcResolver.Get<IHwcnNotificationService>();
            m_SubscriptionDetails = m_HwcnNotificationService.Subscribe("DisableLegacyAccessControlViaAccessLevel", DisableAuthenticationOnLegacyAccessDisable);
        }

        /// <summary>
        /// Disable Authentication on Legacy Access Disable checkbox
        /// </summary>
        /// <param name="obj"></param>
        private void DisableAuthenticationOnLegacyAccessDisable(object obj)
        {
            enableAnonymousUserCheckBox.Enabled = Convert.ToBoolean(obj, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Load Access controls
        /// </summary>
        private void LoadControls()
        {
            this.AccessibleName = m_EnableAnonymousUserWizardPageViewAccName;
            enableAnonymousUserCheckBox = new Siemens.Automation.UI.Controls.CheckBox();
            enableAnonymousUserCheckBox.AccessibleName = "EnableAnonymousUserCheckBox";
            enableAnonymousUserCheckBox.Size = new Size(500, 40);
            enableAnonymousUserCheckBox.AutoSize = true;
            enableAnonymousUserCheckBox.Location = new Point(communicationModeXPostion, 115);
            enableAnonymousUserCheckBox.Text = SecurityWizardResources.EnableAccessToAnonymousUser;
            m_EnableAnonymousUserCheckBoxFacade = new CheckBoxFacade(enableAnonymousUserCheckBox);
            m_EnableAnonymousUserCheckBoxFacade.Adapter = m_AuthenticationViewModel?.EnableAnonymousAccessControlAdapter;
            DpiAwarenessHelper.AddControl(this, enableAnonymousUserCheckBox);
        }

        private void GetAnonymousUserControlLabels()
        {
            m_AccessWithoutAuthenticationLabel = new Label();
            m_AccessWithoutAuthenticationLabel.Text = SecurityWizardResources.AccessWithoutAuthenticationMessage;
            m_AccessWithoutAuthenticationLabel.AccessibleName = m_AccessWithoutAuthenticationName;
            m_AccessWithoutAuthenticationLabel.TextAlign = ContentAlignment.BottomLeft;
            m_AccessWithoutAuthenticationLabel.Size = new Size(500, 45);
            m_AccessWithoutAuthenticationLabel.Location = new Point(communicationModeXPostion, labelMargin);
            DpiAwarenessHelper.AddControl(this, m_AccessWithoutAuthenticationLabel);

            m_EnablingAnonymousUserLabel = new Label();
            m_EnablingAnonymousUserLabel.Text = SecurityWizardResources.EnableAnonymousUserMessage;
            m_EnablingAnonymousUserLabel.AccessibleName = m_EnablingAnonymousUserLabelName;
            m_EnablingAnonymousUserLabel.TextAlign = ContentAlignment.BottomLeft;
            m_EnablingAnonymousUserLabel.Size = new Size(500, 40);
            m_EnablingAnonymousUserLabel.AutoSize = true;
            m_EnablingAnonymousUserLabel.Location = new Point(communicationModeXPostion, 75);
            DpiAwarenessHelper.AddControl(this, m_EnablingAnonymousUserLabel);
        }
        #endregion Methods
    }
}
