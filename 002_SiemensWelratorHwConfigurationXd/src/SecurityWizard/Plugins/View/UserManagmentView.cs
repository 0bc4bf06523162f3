/*
 * Builds a wizard page that lets the user turn on local and/or central user management and shows a
 * matching picture. The constructor builds a header panel, two checkboxes tied to the view model's
 * two enable adapters, and an image container with text labels laid over it. Both adapters'
 * PropertyChanged events go to one handler. That handler reads both flags again and picks the
 * picture and the visible overlay labels from the four on/off combinations. The same refresh runs
 * once at the end of construction, so the first display already matches the view model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using Label = Siemens.Automation.UI.Controls.Label;
using PictureBox = Siemens.Automation.UI.Controls.PictureBox;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Every child control is created and placed at fixed pixel positions in code. The control runs
    /// no designer layout.
    /// </summary>
    internal class UserManagmentView : UserControl
    {
        /// <summary>
        /// This is the only source of the two enable flags. It must be non-null, because the
        /// visibility refresh during construction reads it without a null check.
        /// </summary>
        private IUserManagementViewModel m_UserMangementConfigurationViewModel;
        string m_UserMangementConfigurationDisplayHeaderName = "UserMangementConfigurationDisplayHeader";
        string m_UserManagementTextLabelName = "UserManagementTextLabel";
        readonly CheckBox m_UseLocalUserManagement;
        readonly CheckBox m_UseCentralUserManagement;
        Label m_UmcServer;
        private readonly Label m_ServerIdLabel;
        readonly TextBox m_ServerAddress;
        readonly TextBox m_ServerId;
        /// <summary>
        /// The header panel and the image container share X 25. The panel sits at Y 20 and the
        /// image at Y 310, below both checkboxes.
        /// </summary>
        private const int m_UserMangementImageXPosition = 25;
        private const int m_UserMangementImageYPosition = 310;
        private const int m_PanelControlYPosition = 20;

        #region SecurityWizardUserManagementPlugin line position

        /// <summary>
        /// The local checkbox is at (30, 120) and the central one is at (30, 145), 25 pixels apart.
        /// The 360x30 size is only a starting value, because AutoSize is turned on afterwards.
        /// </summary>
        private const int c_CheckBoxHeight = 30;
        private const int c_CheckBoxWidth = 360;
        private const int c_StartPostion = 30;
        private const int c_CentralUserConfigurationYPosition = 145;
        private const int c_LocalUserConfigurationYPosition = 120;

        /// <summary>
        /// These are pixel offsets inside the image container for the labels drawn over the
        /// picture. They are relative to the container, not to this control.
        /// </summary>
        private const int m_LabelMargin = 10;
        private const int m_UserMangementImageWidth = 520;
        private const int m_UserMangementImageHeight = 200;
        private const int m_labelSecureYpos = 48;
        private const int m_labelSecureXpos = 240;
        private const int m_labelLegacyXpos = 130;
        private const int m_labelLegacyYpos = 15;
        private const int m_plcLableSize = 290;
        private const int m_plcLableYSize = 15;
        private const int m_LocalUserMangmentXUser = 315;
        private const int m_LocalUserMangmentYUser = 40;
        private const int m_PasswordXUser = 305;
        private const int m_PasswordYUser = 55;
        private const int m_UmcLableSize = 440;
        private const int m_localCentralXPosition = 320;
        private const int m_localCentralYPosition = 30;

        #endregion

        private const string m_UserManagementWizardPageViewAccName = "UserManagementWizardPageView";


        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_ConfigurationOfUserManagementLabel;
        private System.Windows.Forms.Label m_UserManagementTextLabel;
        /// <summary>
        /// These facades hold the link between each checkbox and its view-model adapter. The
        /// checkboxes themselves are kept only through these facades and the control collection.
        /// </summary>
        private CheckBoxFacade m_localUserManagementCheckFacade;
        private CheckBoxFacade m_centralUserManagementCheckFacade;
        private Control m_AccessControlConfiguration;
        private readonly IHwcnNotificationService m_HwcnNotificationService;   // Notification service
        private readonly IHwcnSubscriptionDetails m_HwcnSubscriptionDetails;   //to hold the subscription details

        private Siemens.Automation.UI.Controls.Label m_labelLegacy;
        private Siemens.Automation.UI.Controls.Label m_PlclabeUmc;
        private Siemens.Automation.UI.Controls.Label m_UserExist;
        private Siemens.Automation.UI.Controls.Label m_PasswordTextLabel;
        /// <summary>
        /// This container holds the current user-management picture and is the parent of every
        /// overlay label below.
        /// </summary>
        private Siemens.Automation.UI.Controls.GraphicsContainer m_UserMangmentConfigurationImageContainer;
        private Siemens.Automation.UI.Controls.Label m_LocalCentralTextLabel;
        private Siemens.Automation.UI.Controls.Label m_UserManagementLabel;
        private Siemens.Automation.UI.Controls.Label m_ParallelTextLabel;

        private const string m_AccessControlConfigurationGroupAccName = "AccessControlConfigurationGroup";
        private System.Windows.Forms.Label m_AccessControlLabel;
        private const string m_AccessProtectionPanelAccName = "AccessProtectionPanel";
        private const string m_AccessProtectionImagePasswordAccName = "AccessProtectionPluginImagePassword";

        #endregion Components

        /// <summary>
        /// Construction order matters. InitializeComponent creates every label that the visibility
        /// refresh touches, and that refresh already runs inside it. Only then are the events
        /// subscribed. The view model and both of its enable adapters must be non-null, or
        /// construction throws a NullReferenceException.
        /// </summary>
        internal UserManagmentView(IUserManagementViewModel userMangementConfigurationViewModel)
        {
            // Layout is suspended while all children are added and positioned, and it is resumed
            // once at the end.
            this.SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            m_UserMangementConfigurationViewModel = userMangementConfigurationViewModel;
            InitializeComponent();
            UserMangmentConfigurationPluginControls();
            // Both adapters feed the same handler. Toggling either checkbox recomputes the whole
            // picture from both flags, not just the one that changed.
            m_UserMangementConfigurationViewModel.EnableCentralUserManagementAdapter.PropertyChanged += OnAccessProtectionAdapterPropertyChanged;
            m_UserMangementConfigurationViewModel.EnableLocalUserManagementAdapter.PropertyChanged += OnAccessProtectionAdapterPropertyChanged;
            this.ResumeLayout();
        }

        /// <summary>
        /// Assigning null here clears the picture when neither mode is enabled.
        /// </summary>
        private void ShowAccessConfigurationImages()
        {
            m_UserMangmentConfigurationImageContainer.Image = GetAccessConfigurationValue();
        }

        /// <summary>
        /// Gets Local/global/both User management icon.
        /// </summary>
        /// <returns></returns>
        private Bitmap GetAccessConfigurationValue()
        {
            // Both flags are read up front. Each one is false when its adapter is missing or
            // disabled.
            bool centralUserManagementEnabled = IsCentralUserManagementEnabled();
            bool localUserManagementEnabled = IsLocalUserManagementEnabled();

            // Both modes on: the UMC server label and the three combined-mode labels
            // (local/central, user management, parallel) are shown. The password label is hidden.
            if (centralUserManagementEnabled & localUserManagementEnabled)
            {
                m_UmcServer.Visible = true ;
                m_PlclabeUmc.Visible = true ;
                m_labelLegacy.Visible = true ;
                m_LocalCentralTextLabel.Visible = true;
                m_UserManagementLabel.Visible = true;
                m_ParallelTextLabel.Visible = true;
                m_PasswordTextLabel.Visible = false;
                m_UserExist.Visible = false;

                return SecurityWizardResources.PLC_security_settings_local_and_global_user_management;

            }
            // Central only: the UMC server and password labels are shown, along with the PLC and
            // access-control labels. The combined-mode labels are hidden.
            if (centralUserManagementEnabled && !localUserManagementEnabled)
            {
                m_UmcServer.Visible = true;
                m_PasswordTextLabel.Visible = true;
                m_UserExist.Visible = false;
                m_PlclabeUmc.Visible = true;
                m_labelLegacy.Visible = true;
                m_LocalCentralTextLabel.Visible = false;
                m_UserManagementLabel.Visible = false;
                m_ParallelTextLabel.Visible = false;
                
                return SecurityWizardResources.PLC_security_settings_global_user_management;
            }
            // Local only: this is the same as central-only except that the UMC server label is
            // hidden.
            if (!centralUserManagementEnabled && localUserManagementEnabled)
            {
                m_UmcServer.Visible = false;
                m_PasswordTextLabel.Visible = true;
                m_UserExist.Visible = false;
                m_PlclabeUmc.Visible = true;
                m_labelLegacy.Visible = true;
                m_LocalCentralTextLabel.Visible = false;
                m_UserManagementLabel.Visible = false;
                m_ParallelTextLabel.Visible = false;
                return SecurityWizardResources.PLC_security_settings_local_user_management;

            }
            // Neither mode is on: every overlay label is hidden. m_UserExist is hidden in all four
            // branches.
            m_UmcServer.Visible = false;
            m_PasswordTextLabel.Visible = false;
            m_UserExist.Visible = false;
            m_PlclabeUmc.Visible = false;
            m_labelLegacy.Visible = false;
            m_LocalCentralTextLabel.Visible = false;
            m_UserManagementLabel.Visible = false;
            m_ParallelTextLabel.Visible = false;
            // A null result leaves the image container without a picture.
            return null;
        }

        /// <summary>
        ///  Checks if local user management is enabled.
        /// </summary>
        /// <returns>Returns local user managment property value.</returns>
        private bool IsLocalUserManagementEnabled()
        {
            IPropertyAdapter enableLocalUserManagementAdapter = m_UserMangementConfigurationViewModel.EnableLocalUserManagementAdapter;
            // A null adapter or Enable == false yields false before the value is read. Otherwise
            // PropertyValue is unboxed to bool, which throws if the value is null or not a bool.
            return enableLocalUserManagementAdapter != null && enableLocalUserManagementAdapter.Enable && (bool)enableLocalUserManagementAdapter.PropertyValue;
        }

        /// <summary>
        /// Checks if central user management is enabled.
        /// </summary>
        /// <returns>Returns CentralUserManagement property value.</returns>
        private bool IsCentralUserManagementEnabled()
        {
            IPropertyAdapter enableCentralUserManagementAdapter = m_UserMangementConfigurationViewModel.EnableCentralUserManagementAdapter;
            // This applies the same rule as the local check: a missing or disabled adapter counts
            // as off, whatever its stored value is.
            return enableCentralUserManagementAdapter != null &&  enableCentralUserManagementAdapter.Enable && (bool) enableCentralUserManagementAdapter.PropertyValue;
        }

        private void OnAccessProtectionAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The event arguments are ignored. Every change triggers a full refresh of the picture
            // and labels.
            ShowAccessConfigurationImages();
        }
        private void UserMangmentConfigurationPluginControls()
        {
        }

        #region Cleanup
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {   
            // Only an explicit Dispose call releases the components container. A finalizer-driven
            // call skips straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }   
            }
            // The base call runs in both cases so the control's own handle and children are
            // released.
            base.Dispose(disposing);
        }
        #endregion Cleanup
        /// <summary>
        /// This must run after the view-model field is set. LoadControls binds to it, and
        /// AddAllConfigurationImagesToBaseControls ends with a refresh that reads it.
        /// </summary>
        private void InitializeComponent()
        {
            m_AccessControlConfiguration = CreatePanel(SecurityWizardResources.ConfigurationOfUserManagementLabel, SecurityWizardResources.UserManagementTextLabel, m_UserMangementConfigurationDisplayHeaderName);
            m_AccessControlConfiguration.Location = new Point(m_UserMangementImageXPosition, m_PanelControlYPosition);
            DpiAwarenessHelper.AddControl(this, m_AccessControlConfiguration);
            LoadControls();
            AddAllConfigurationImagesToBaseControls();

        }
        private Control CreatePanel(string PanelHeader,String DisplayText, string accName)
        {
            // The header is wrapped as a MultiLanguageString, and the body text becomes a
            // one-element MultiLanguageString array. The panel is built with the given accessible
            // name.
            return SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(new MultiLanguageString(PanelHeader), new[] { (MultiLanguageString)DisplayText }, accName); 
        }

        private void LoadControls()
        {

            // This is the accessible name for the whole page, separate from each child control's
            // own name.
            AccessibleName = m_UserManagementWizardPageViewAccName;
            CheckBox localUserManagementCheckBox = new CheckBox();
            localUserManagementCheckBox.AccessibleName = "UseLocalUserManagementCheckBox"; // does not need to be localized
            localUserManagementCheckBox.Size = new Size(c_CheckBoxWidth, c_CheckBoxHeight);
            localUserManagementCheckBox.AutoSize = true;
            localUserManagementCheckBox.Location = new Point(c_StartPostion, c_LocalUserConfigurationYPosition);
            // The resource key is resolved against SecurityWizardResources and turned into a
            // string once, with the current culture. The text stays fixed for the life of the
            // control.
            localUserManagementCheckBox.Text = (new MultiLanguageString("LocalUserManagementCheckBoxText", typeof(SecurityWizardResources))).ToString(System.Globalization.CultureInfo.CurrentCulture);
            m_localUserManagementCheckFacade = new CheckBoxFacade(localUserManagementCheckBox);
            // The null-conditional leaves the facade without an adapter when there is no view
            // model, although construction requires one anyway.
            m_localUserManagementCheckFacade.Adapter = m_UserMangementConfigurationViewModel?.EnableLocalUserManagementAdapter;
            // Children are added through DpiAwarenessHelper.AddControl rather than Controls.Add
            // directly. The same pattern is used for every top-level child here.
            DpiAwarenessHelper.AddControl(this, localUserManagementCheckBox);

            CheckBox CentraluserManagementCheckBox = new CheckBox();
            CentraluserManagementCheckBox.AccessibleName = "UseCentralUserManagementCheckBox"; // does not need to be localized
            CentraluserManagementCheckBox.Size = new Size(c_CheckBoxWidth, c_CheckBoxHeight);
            CentraluserManagementCheckBox.AutoSize = true;
            CentraluserManagementCheckBox.Location = new Point(c_StartPostion, c_CentralUserConfigurationYPosition);
            CentraluserManagementCheckBox.Text = (new MultiLanguageString("CentralUserManagementCheckBoxText", typeof(SecurityWizardResources))).ToString(System.Globalization.CultureInfo.CurrentCulture);
            m_centralUserManagementCheckFacade = new CheckBoxFacade(CentraluserManagementCheckBox);
            m_centralUserManagementCheckFacade.Adapter = m_UserMangementConfigurationViewModel?.EnableCentralUserManagementAdapter;
            DpiAwarenessHelper.AddControl(this, CentraluserManagementCheckBox);
        }
        
        private void AddAllConfigurationImagesToBaseControls()
        {
            // All overlay labels are added to this container rather than to the page. Their
            // Location values are measured from the container's top-left corner.
            m_UserMangmentConfigurationImageContainer = new GraphicsContainer();
            // This first picture is only shown until the refresh at the end of this method
            // replaces it with the picture for the current flags, or with null.
            m_UserMangmentConfigurationImageContainer.Image = SecurityWizardResources.PLC_Configuration_Protected;
            m_UserMangmentConfigurationImageContainer.Size = new Size(m_UserMangementImageWidth, m_UserMangementImageHeight);
            m_UserMangmentConfigurationImageContainer.AccessibleName = m_AccessProtectionImagePasswordAccName;
            // The container is added to the page first and moved to (25, 310) right after. Its
            // size stays 520x200.
            DpiAwarenessHelper.AddControl(this, m_UserMangmentConfigurationImageContainer);
            m_UserMangmentConfigurationImageContainer.Location = new Point(m_UserMangementImageXPosition, m_UserMangementImageYPosition);
            m_labelLegacy = new Label();
            m_labelLegacy.AutoSize = true;
            m_labelLegacy.Location = new Point(m_labelLegacyXpos, m_labelLegacyYpos);
            m_labelLegacy.Text = SecurityWizardResources.AccessControlLebelText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_labelLegacy);
            // Each newly added label is moved to child index 1. This sets its z-order relative to
            // the other overlays in the container.
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_labelLegacy, 1);

            m_PlclabeUmc = new Label();
            m_PlclabeUmc.AutoSize =  false;
            m_PlclabeUmc.Location = new Point(m_plcLableSize, m_plcLableYSize);
            m_PlclabeUmc.Text = SecurityWizardResources.PlcLabelText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_PlclabeUmc);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_PlclabeUmc, 1);

            m_UserExist = new Label();
            m_UserExist.AutoSize = true;
            // Only the X coordinate goes through DpiAwarenessHelper.GetScaledValue. The Y
            // coordinate, 40, is used as the raw constant.
            m_UserExist.Location =  new Point(DpiAwarenessHelper.GetScaledValue(m_LocalUserMangmentXUser), m_LocalUserMangmentYUser);
           
            m_UserExist.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            m_UserExist.Text = SecurityWizardResources.UserExistLabelText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_UserExist);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_UserExist, 1);

            m_PasswordTextLabel = new Label();
            m_PasswordTextLabel.AutoSize = true;
            m_PasswordTextLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // The password label reuses the unscaled X constant 315 together with Y 55, so it sits
            // below the user-exist label's row.
            m_PasswordTextLabel.Location = new Point(m_LocalUserMangmentXUser,m_PasswordYUser);
          
            m_PasswordTextLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            m_PasswordTextLabel.Text =  SecurityWizardResources.PasswordLabelText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_PasswordTextLabel);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_PasswordTextLabel, 1);


            m_UmcServer = new Siemens.Automation.UI.Controls.Label();
            m_UmcServer.AutoSize = true ;
            // The UMC server label sits at X 440, on the same row (Y 15) as the access-control and
            // PLC labels.
            m_UmcServer.Location = new Point(m_UmcLableSize,15);
            m_UmcServer.Text = SecurityWizardResources.UmcServerText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_UmcServer);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_UmcServer, 1);

            m_LocalCentralTextLabel = new Siemens.Automation.UI.Controls.Label();
            m_LocalCentralTextLabel.AutoSize = false;
            // These three labels have a fixed size, 90x16 or 113x16, with AutoSize off. They are
            // stacked in the same area that the password label uses in the single-mode cases.
            m_LocalCentralTextLabel.Location = new Point(340, m_UserMangementImageXPosition); ;
            m_LocalCentralTextLabel.Size = new System.Drawing.Size(90, 16);
            m_LocalCentralTextLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_LocalCentralTextLabel.Text = SecurityWizardResources.LocalCentralUserText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_LocalCentralTextLabel);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_LocalCentralTextLabel, 1);

            m_UserManagementLabel = new Siemens.Automation.UI.Controls.Label();
            m_UserManagementLabel.AutoSize = false;
            m_UserManagementLabel.Location = new Point(330, m_LocalUserMangmentYUser);
            m_UserManagementLabel.Size = new System.Drawing.Size(113, 16);
            m_UserManagementLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_UserManagementLabel.Text = SecurityWizardResources.UserManagmentText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_UserManagementLabel);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_UserManagementLabel, 1);

            m_ParallelTextLabel = new Siemens.Automation.UI.Controls.Label();
            m_ParallelTextLabel.AutoSize = false;
            m_ParallelTextLabel.Location = new Point(340, m_PasswordYUser);
            m_ParallelTextLabel.Size =  new System.Drawing.Size(90, 16);
            m_ParallelTextLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_ParallelTextLabel.Text = SecurityWizardResources.ParallelText;
            m_UserMangmentConfigurationImageContainer.Controls.Add(m_ParallelTextLabel);
            m_UserMangmentConfigurationImageContainer.Controls.SetChildIndex(m_ParallelTextLabel, 1);
            // This is the first visibility refresh. It runs here, once every overlay label exists,
            // because the refresh sets Visible on each of them and would fail on any label not yet
            // created.
            ShowAccessConfigurationImages();         
        }
    }
}
