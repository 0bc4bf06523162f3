/*
 * Builds a Windows Forms page that ties check boxes, a password text box and three buttons to
 * adapters of an IMasterSecretViewModel, and shows an indicator panel whose image follows the
 * AllowEncryptMasterSecretAdapter value. The constructor sets up DPI scaling, then
 * InitializeComponent calls LoadMasterSecretControls to create and place the controls in one
 * top-to-bottom pass, binding the interactive ones through facades. It then subscribes to the
 * adapter's PropertyChanged so ShowPmsImages reruns on each change. Tooltips are resolved on
 * request: SetControlToolTipInfo hooks controls to one shared ToolTipInfo, and its request handler
 * maps the control's AccessibleName back to an adapter whose tooltip service supplies the text.
 * Dispose releases the facades and detaches both event handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices.OnlineTreeService;

using Button = Siemens.Automation.UI.Controls.Button;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using Control = System.Windows.Forms.Control;
using Label = Siemens.Automation.UI.Controls.Label;
using Panel = System.Windows.Forms.Panel;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
 
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Built only through the internal constructor; the view model and its
    /// AllowEncryptMasterSecretAdapter must be non-null, since the constructor, the layout pass and
    /// Dispose dereference them without checks.
    /// </summary>
    public class MasterSecretPluginView : UserControl
    {
        /// <summary>
        /// Held for the view's lifetime; tooltip requests, the ShowPmsImages refresh and Dispose
        /// all read adapters from it.
        /// </summary>
        IMasterSecretViewModel m_MasterSecretViewModel = null;
        /// <summary>
        /// One ToolTipInfo shared by every control connected in SetControlToolTipInfo; its single
        /// request handler tells the controls apart by AccessibleName.
        /// </summary>
        private ToolTipInfo m_TooltipInfo = new ToolTipInfo();
        /// <summary>
        /// Prefix that marks cascaded tooltip info as a help ID instead of tip text; it is matched
        /// with StartsWith under InvariantCulture.
        /// </summary>
        private const string OnlineHelp = "oh-hlp:";
        /// <summary>
        /// Created in InitializeComponent; Dispose does its managed cleanup only when this is
        /// non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        const int m_LeftIndent = 20;
        /// <summary>
        /// Left edge shared by the protect check box, password text box and reset button, and the
        /// base from which the setup and change button positions follow.
        /// </summary>
        const int m_PmsXPostion = 150;
        const int m_ControlMargin = 5;
        const int m_LabelMargin = 20;
        const int m_PasswordLabelWidth = 70;
        const int m_PmsButtonWidth = 90;
        const int m_PmsSetupButtonWidth = 175;
        const int m_PmsChangeButtonWidth = 75;
        const int m_PmsControlHeight = 20;
        const int m_ProtectPlcCheckBoxWidth = 300;
        const int m_PasswordTextBoxWidth = 285;
        const int m_pmsSecurityIndicatorPanelXPosition = 50;
        const int m_ImageMargin = 15;
        const int m_ButtonMargin = 8;
        const int m_ArrowWidth = 100;
        const int m_SecurityIndicatorPanelWidth = 500;
        const int m_SecurityIndicatorPanelHeight = 200;
        const int m_RunLabelWidth = 60;
        const int m_ComputerLabelWidth = 80;
        const int m_MasterSecretImageWidth = 475;
        const int m_MasterSecretImageHeight = 125;
        const int m_MasterSecretImageXPosition = 15;
        /// <summary>
        /// Not const because LoadMasterSecretControls lowers it to 25 when the second check box is
        /// shown, before the image container reads it.
        /// </summary>
        int m_MasterSecretImageYPosition = 35;

        /// <summary>
        /// Its image is swapped by ShowPmsImages between the protected and unprotected pictures.
        /// </summary>
        GraphicsContainer m_PLCConfigurationProtectedContainer;
        Label m_RunTimeUserLabel;
        CheckBoxFacade m_ProtectPlcCheckBoxFacade;
        CheckBoxFacade m_ProtectAllPlcCheckBoxFacade;
        TextBoxFacade m_PasswordFacade;
        ButtonFacade m_SetupFacade;
        ButtonFacade m_ChangeFacade;
        ButtonFacade m_ResetFacade;
        Label m_PasswordLabel;

        /// <summary>
        /// AccessibleName values; the six for the two check boxes, the password box and the three
        /// buttons also act as keys in ToolTipInfo_ToolTipInfoRequest, so renaming one breaks that
        /// control's tooltip lookup.
        /// </summary>
        const string m_MasterSecretPluginTextGroup1AccName = "MasterSecretProtectionEnabledGroup";
        const string m_MasterSecretPluginTextGroup2AccName = "MasterSecretProtectionDisabledGroup";
        const string m_MasterSecretPluginProtectPlcAccName = "MasterSecretPluginProtectPlc";
        const string m_MasterSecretProtectAllPlcConfigDataAccName = "MasterSecretProtectAllPlcConfigData";
        const string m_MasterSecretPluginPasswordLabelAccName = "MasterSecretPluginPasswordLabel";
        const string m_MasterSecretPluginPasswordAccName = "MasterSecretPluginPassword";
        const string m_MasterSecretPluginSetupAccName = "MasterSecretPluginSetup";
        const string m_MasterSecretPluginChangeAccName = "MasterSecretPluginChange";
        const string m_MasterSecretPluginResetAccName = "MasterSecretPluginReset";
        const string m_MasterSecretPluginImagePasswordLabelAccName = "MasterSecretPluginImagePasswordLabel";
        const string m_MasterSecretPluginImagePasswordAccName = "MasterSecretPluginImagePassword";
        const string m_MasterSecretPluginImageTIAProjectLabelAccName = "MasterSecretPluginImageTIAProjectLabel";
        const string m_MasterSecretPluginImageTIAProjectAccName = "MasterSecretPluginImageTIAProject";
        const string m_MasterSecretPluginImagePLCLabelAccName = "MasterSecretPluginImagePLCLabel";
        const string m_MasterSecretPluginImagePLCAccName = "MasterSecretPluginImagePLC";
        const string m_MasterSecretPluginImageConfigurationDataLabelAccName = "MasterSecretPluginImageConfigurationDataLabel";
        const string m_MasterSecretPluginImageConfigurationDataAccName = "MasterSecretPluginImageConfigurationData";
        const string m_PmsSecurityIndicatorPanelAccName = "PmsSecurityIndicatorPanel";
        const string m_MasterSecretPageViewAccName = "MasterSecretSecurityWizardPageView";

        internal MasterSecretPluginView(IMasterSecretViewModel masterSecretViewModel)
        {
            // Layout stays suspended across scaling setup, control creation and the subscription,
            // and ResumeLayout below releases it once everything is placed.
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            // Assigned before InitializeComponent because LoadMasterSecretControls reads every
            // adapter from this field.
            m_MasterSecretViewModel = masterSecretViewModel;

            InitializeComponent();

            // Subscribed only after the controls exist, because the handler touches the image
            // container and both labels; Dispose removes this subscription again.
            masterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyChanged += new EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs>(OnPmsPropertyChanged);
            ResumeLayout();
        }

        void OnPmsPropertyChanged(object sender, Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            // Unboxing cast: a null PropertyValue throws NullReferenceException and a non-bool
            // value throws InvalidCastException.
            ShowPmsImages((bool)m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyValue);
        } //OnPmsPropertyChanged

        /// <summary>
        /// Changes the PLC configuration image depending if the PMS is enabled or disabled
        /// </summary>
        /// <param name="isProtected">Value of the PMS check box</param>
        private void ShowPmsImages(bool isProtected)
        {
            // With true the protected image shows, the run-time label is visible and the password
            // label is enabled; false reverses all three. The password label therefore follows the
            // check box value, overriding the MasterSecretSetupAdapter.Enable value it got at
            // creation.
            m_PLCConfigurationProtectedContainer.Image = isProtected ? SecurityWizardResources.PLC_Configuration_Protected : SecurityWizardResources.PLC_Configuration_Unprotected;
            m_RunTimeUserLabel.Visible = isProtected;
            m_PasswordLabel.Enabled = isProtected;
        } //ShowPmsImages

        /// <summary>
        /// Connects a control to the shared tooltip only when it has no tooltip support yet and its
        /// adapter offers an IToolTipServiceProvider; otherwise nothing happens. The cast requires
        /// the control to implement IControlToolTipSupport, or InvalidCastException is thrown.
        /// </summary>
        private void SetControlToolTipInfo(Control controlToBeCreated, IPropertyAdapter associatedAdapter)
        {
            if (((IControlToolTipSupport)controlToBeCreated).ControlToolTipSupport == null && IsTooltipInfoServiceImplemented(associatedAdapter))
            {
                m_TooltipInfo.AutoConnect(controlToBeCreated);
                m_TooltipInfo.ToolTipInfoRequest += new EventHandler<ToolTipInfoEventArgs>(ToolTipInfo_ToolTipInfoRequest);
            }
        }

        /// <summary>
        /// Runs when the shared ToolTipInfo asks for a tooltip. The sender's AccessibleName selects
        /// the adapter; a sender that is not a Control, or has a name outside the six keys, leaves
        /// the event args untouched.
        /// </summary>
        void ToolTipInfo_ToolTipInfoRequest(object sender, ToolTipInfoEventArgs e)
        {
            // Here the correct tooltip has to be assigned to the ControlToolTipSupport
            Control control = sender as Control;
            if (control != null)
            {
                if (control.AccessibleName == m_MasterSecretPluginProtectPlcAccName)
                {
                    UpdateToolTipInfoFromPropertyAdapter(m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter, e);
                }
                else if (control.AccessibleName == m_MasterSecretPluginPasswordAccName)
                {
                    // The password box takes its tooltip from IsMasterSecretConfiguredAdapter, the
                    // same adapter its facade is bound to.
                    UpdateToolTipInfoFromPropertyAdapter(m_MasterSecretViewModel.IsMasterSecretConfiguredAdapter, e);
                }
                else if (control.AccessibleName == m_MasterSecretPluginSetupAccName)
                {
                    UpdateToolTipInfoFromPropertyAdapter(m_MasterSecretViewModel.MasterSecretSetupAdapter, e);
                }
                else if (control.AccessibleName == m_MasterSecretPluginChangeAccName)
                {
                    UpdateToolTipInfoFromPropertyAdapter(m_MasterSecretViewModel.MasterSecretChangeAdapter, e);
                }
                else if (control.AccessibleName == m_MasterSecretPluginResetAccName)
                {
                    UpdateToolTipInfoFromPropertyAdapter(m_MasterSecretViewModel.MasterSecretResetAdapter, e);
                }
                else if (control.AccessibleName == m_MasterSecretProtectAllPlcConfigDataAccName)
                {
                    UpdateToolTipInfoFromPropertyAdapter(m_MasterSecretViewModel.MasterSecretProtectAllPlcConfigData, e);
                }
            }
        }

        /// <summary>
        /// Returns false for a null adapter or for one without an IToolTipServiceProvider; the
        /// resolved provider itself is discarded.
        /// </summary>
        private static bool IsTooltipInfoServiceImplemented(IPropertyAdapter propertyAdapter)
        {
            bool isTooltipInfoServiceImplemented = false;
            IToolTipServiceProvider basicRule = null;
            if (propertyAdapter != null && propertyAdapter.TryGetService<IToolTipServiceProvider>(out basicRule))
            {
                isTooltipInfoServiceImplemented = true;
            }
            return isTooltipInfoServiceImplemented;
        }

        /// <summary>
        /// Fills the event args from the adapter's tooltip service and changes nothing when the
        /// service is missing. Original and displayed text both get the plain tooltip text, then
        /// the cascaded info, rendered with the invariant culture, picks one of three further
        /// forms.
        /// </summary>
        private static void UpdateToolTipInfoFromPropertyAdapter(IPropertyAdapter propertyAdapter, ToolTipInfoEventArgs e)
        {
            IToolTipServiceProvider basicRule;
            if (propertyAdapter.TryGetService<IToolTipServiceProvider>(out basicRule))
            {
                e.OriginalToolTipText = basicRule.MultiLanguageToolTipText;
                e.ToolTipText = basicRule.MultiLanguageToolTipText;
                string info = basicRule.MultiLanguageCascadedInfo.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Empty cascaded info leaves only the plain text set above.
                if (!string.IsNullOrEmpty(info))
                {
                    if (Automation.Basics.FormattedText.ClearTextExtractor.IsLikeXml(info))
                    {
                        // XML-like info is deserialized into a CascadingToolTip and combined with
                        // the provider's image streams into formatted tip info.
                        var cascadedInfo = Automation.Basics.FormattedText.Model.XmlSerializableExtensions.CreateFromXml<Automation.Basics.FormattedText.Model.CascadingToolTip>(info);
                        e.FixedFormattedTipInfo = Automation.Basics.FormattedText.Model.TipInfoFactory.CreateTipInfo(cascadedInfo, basicRule.ImageStreams);
                    }
                    else if (info.StartsWith(OnlineHelp, StringComparison.InvariantCulture))
                    {
                        e.HelpID = info; // all defined help strings begin with oh-hlp: otherwise it is a simple tool tip string
                    }
                    else
                    {
                        // Any other non-empty info, neither XML-like nor starting with the help
                        // prefix, becomes plain formatted tip info.
                        e.FixedFormattedTipInfo = Automation.Basics.FormattedText.Model.TipInfoFactory.CreateTipInfo(info);
                    }
                }
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            LoadMasterSecretControls();
        } //InitializeComponent
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components is always created in InitializeComponent, so after construction this
            // branch runs whenever disposing is true; a call with disposing false skips all
            // managed cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();

                // The labels are only dropped here; as children of this control or of the
                // indicator panel they are disposed with the control tree by base.Dispose.
                m_RunTimeUserLabel = null;
                m_PasswordLabel = null;

                // Each facade is disposed and nulled; the null checks also cover the ProtectAll
                // facade, which exists only when its adapter was present.
                if (m_ProtectPlcCheckBoxFacade != null)
                {
                    m_ProtectPlcCheckBoxFacade.Dispose();
                    m_ProtectPlcCheckBoxFacade = null;
                }
                if (m_ProtectAllPlcCheckBoxFacade != null)
                {
                    m_ProtectAllPlcCheckBoxFacade.Dispose();
                    m_ProtectAllPlcCheckBoxFacade = null;
                }
                if (m_PasswordFacade != null)
                {
                    m_PasswordFacade.Dispose();
                    m_PasswordFacade = null;
                }
                if (m_SetupFacade != null)
                {
                    m_SetupFacade.Dispose();
                    m_SetupFacade = null;
                }
                if (m_ResetFacade != null)
                {
                    m_ResetFacade.Dispose();
                    m_ResetFacade = null;
                }
                if (m_ChangeFacade != null)
                {
                    m_ChangeFacade.Dispose();
                    m_ChangeFacade = null;
                }
                // Detaching stops the view model adapter from calling ShowPmsImages on a disposed
                // view and from keeping this view alive through the delegate.
                m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyChanged -= OnPmsPropertyChanged;
                if (m_TooltipInfo != null)
                {
                    m_TooltipInfo.ToolTipInfoRequest -= ToolTipInfo_ToolTipInfoRequest;
                    m_TooltipInfo = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the page top to bottom: two text groups, the protect check box, an optional
        /// second check box, the password row, the button row, then the indicator panel. Each
        /// step's Y is derived from the bottom of the one before, so inserting a control means
        /// shifting every offset after it.
        /// </summary>
        private void LoadMasterSecretControls()
        {
            AccessibleName = m_MasterSecretPageViewAccName;

            Panel textGroup1 = SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(new MultiLanguageString(SecurityWizardResources.ProtectionDataEnabledHeader),
    new MultiLanguageString[] { SecurityWizardResources.ProtectionDataEnabledText1, SecurityWizardResources.ProtectionDataEnabledText2 }, m_MasterSecretPluginTextGroup1AccName);
            Panel textGroup2 = SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(new MultiLanguageString(SecurityWizardResources.ProtectionDataDisabledHeader),
                                         new MultiLanguageString[] { SecurityWizardResources.ProtectionDataDisabledText1, SecurityWizardResources.ProtectionDataDisabledText2 }, m_MasterSecretPluginTextGroup2AccName);

            textGroup1.Location = new Point(m_LeftIndent, m_LeftIndent);
            this.AddControl(textGroup1);

            // With both indents at 20 and a first group 60 high, the second group starts at 20 +
            // 60 + 20 = 100; yPos then moves to its bottom, where the check box row begins.
            int yPos = textGroup1.Location.Y + textGroup1.Height + m_LeftIndent;
            textGroup2.Location = new Point(m_LeftIndent, yPos);
            this.AddControl(textGroup2);
            yPos = yPos + textGroup2.Height;

            CheckBox checkBox = new CheckBox();
            checkBox.Text = SecurityWizardResources.ProtectPlcConfidentialText;
            checkBox.AccessibleName = m_MasterSecretPluginProtectPlcAccName;
            m_ProtectPlcCheckBoxFacade = new CheckBoxFacade(checkBox);
            // Ties the check box to AllowEncryptMasterSecretAdapter, the same adapter whose value
            // ShowPmsImages reflects.
            m_ProtectPlcCheckBoxFacade.Adapter = m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter;
            checkBox.Size = new System.Drawing.Size(370, 20);
            checkBox.Location = new Point(m_PmsXPostion, yPos);
            checkBox.AutoEllipsis = true;

            this.AddControl(checkBox);

            SetControlToolTipInfo(checkBox, m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter);

            // Created even when unused: if MasterSecretProtectAllPlcConfigData is null it is never
            // added, yet its Height still enters the password row's Y below.
            CheckBox protectPlcCheckBox = new CheckBox();

            // The second check box appears only when the view model supplies
            // MasterSecretProtectAllPlcConfigData.
            if (m_MasterSecretViewModel.MasterSecretProtectAllPlcConfigData != null)
            {
                int yOffset = 20;
                int xPositionOffset = 10;

                protectPlcCheckBox.Text = SecurityWizardResources.ProtectAllPLCConfigurationData;
                protectPlcCheckBox.AccessibleName = m_MasterSecretProtectAllPlcConfigDataAccName;
                // Kept in its own field so that Dispose releases both check box facades.
                m_ProtectAllPlcCheckBoxFacade = new CheckBoxFacade(protectPlcCheckBox);
                m_ProtectAllPlcCheckBoxFacade.Adapter = m_MasterSecretViewModel.MasterSecretProtectAllPlcConfigData;
                protectPlcCheckBox.Size = new System.Drawing.Size(370, 20 + checkBox.Height);
                // Placed 10 px right of and 20 px below the first check box; with the first box 20
                // high, this one is 20 + 20 = 40 high.
                protectPlcCheckBox.Location = new Point(m_PmsXPostion + xPositionOffset, checkBox.Location.Y + yOffset);
                protectPlcCheckBox.AutoEllipsis = true;

                // Moves the indicator image up from 35 to 25; this must happen before the image
                // container is created further down.
                m_MasterSecretImageYPosition = 25;

                this.AddControl(protectPlcCheckBox);

                SetControlToolTipInfo(protectPlcCheckBox, m_MasterSecretViewModel.MasterSecretProtectAllPlcConfigData);
            }

            m_PasswordLabel = new Label();
            m_PasswordLabel.Text = SecurityWizardResources.ProtectPlcPassword;
            m_PasswordLabel.AccessibleName = m_MasterSecretPluginPasswordLabelAccName;
            // Initial value only; the ShowPmsImages call at the end of this method replaces it
            // with the check box value.
            m_PasswordLabel.Enabled = m_MasterSecretViewModel.MasterSecretSetupAdapter.Enable;
            m_PasswordLabel.Width = m_PasswordLabelWidth;
            // Y is the check box row plus both check box heights and a 5 px margin, matching the
            // text box below, plus 3 px; X reuses m_PmsChangeButtonWidth, 75.
            m_PasswordLabel.Location = new Point(m_PmsChangeButtonWidth, yPos + checkBox.Height + protectPlcCheckBox.Height + m_ControlMargin + 3);
            this.AddControl(m_PasswordLabel);

            TextBox pmsPasswordTextBox = new TextBox();
            pmsPasswordTextBox.Size = new System.Drawing.Size(320, 20);
            pmsPasswordTextBox.AccessibleName = m_MasterSecretPluginPasswordAccName;
            pmsPasswordTextBox.Location = new Point(m_PmsXPostion, yPos + checkBox.Height + protectPlcCheckBox.Height + m_ControlMargin);
            m_PasswordFacade = new TextBoxFacade(pmsPasswordTextBox);
            m_PasswordFacade.Adapter = m_MasterSecretViewModel.IsMasterSecretConfiguredAdapter;
            this.AddControl(pmsPasswordTextBox);
            SetControlToolTipInfo(pmsPasswordTextBox, m_PasswordFacade.Adapter);

            Button setupButton = new Button();
            setupButton.Size = new System.Drawing.Size(m_PmsButtonWidth, m_PmsControlHeight);
            setupButton.AccessibleName = m_MasterSecretPluginSetupAccName;
            setupButton.Enabled = m_MasterSecretViewModel.MasterSecretSetupAdapter.Enable;
            setupButton.Text = SecurityWizardResources.ProtectPlcSetupButton;
            // The buttons share one row 5 px below the text box: reset at x 150, setup at 248 =
            // 150 + 90 + 8, change at 248 + 90 + 8 = 346, so each 90-wide button leaves an 8 px
            // gap.
            setupButton.Location = new Point(248, pmsPasswordTextBox.Location.Y + pmsPasswordTextBox.Height + m_ControlMargin);
            m_SetupFacade = new ButtonFacade(setupButton);
            m_SetupFacade.Adapter = m_MasterSecretViewModel.MasterSecretSetupAdapter;
            this.AddControl(setupButton);
            SetControlToolTipInfo(setupButton, m_SetupFacade.Adapter);

            Button changeButton = new Button();
            changeButton.Size = new System.Drawing.Size(m_PmsButtonWidth, m_PmsControlHeight);
            changeButton.AccessibleName = m_MasterSecretPluginChangeAccName;
            changeButton.Enabled = m_MasterSecretViewModel.MasterSecretChangeAdapter.Enable;
            changeButton.Text = SecurityWizardResources.ProtectPlcChangeButton;
            changeButton.Location = new Point(setupButton.Location.X + m_PmsButtonWidth + m_ButtonMargin, pmsPasswordTextBox.Location.Y + pmsPasswordTextBox.Height + m_ControlMargin);
            m_ChangeFacade = new ButtonFacade(changeButton);
            m_ChangeFacade.Adapter = m_MasterSecretViewModel.MasterSecretChangeAdapter;
            this.AddControl(changeButton);
            SetControlToolTipInfo(changeButton, m_ChangeFacade.Adapter);

            Button resetButton = new Button();
            resetButton.Size = new System.Drawing.Size(m_PmsButtonWidth, m_PmsControlHeight);
            resetButton.AccessibleName = m_MasterSecretPluginResetAccName;
            // Unlike setup and change, the reset button gets no initial Enabled value here.
            resetButton.Text = SecurityWizardResources.ProtectPlcResetButton;
            resetButton.Location = new Point(m_PmsXPostion, pmsPasswordTextBox.Location.Y + pmsPasswordTextBox.Height + m_ControlMargin);
            m_ResetFacade = new ButtonFacade(resetButton);
            m_ResetFacade.Adapter = m_MasterSecretViewModel.MasterSecretResetAdapter;
            this.AddControl(resetButton);
            SetControlToolTipInfo(resetButton, m_ResetFacade.Adapter);

            // The panel starts 25 px below the button row (5 margin plus 20 label margin) at x 50
            // with a fixed 500 x 200 size; its children are positioned relative to it.
            int pmsSecurityIndicatorPanelYPosition = resetButton.Location.Y + resetButton.Height + m_ControlMargin + m_LabelMargin;
            Siemens.Automation.UI.Controls.Panel pmsSecurityIndicatorPanel = new Siemens.Automation.UI.Controls.Panel();
            pmsSecurityIndicatorPanel.AccessibleName = m_PmsSecurityIndicatorPanelAccName;
            pmsSecurityIndicatorPanel.Size = new System.Drawing.Size(m_SecurityIndicatorPanelWidth, m_SecurityIndicatorPanelHeight);
            pmsSecurityIndicatorPanel.Location = new Point(m_pmsSecurityIndicatorPanelXPosition, pmsSecurityIndicatorPanelYPosition);

            m_RunTimeUserLabel = new Label();
            m_RunTimeUserLabel.Width = m_RunLabelWidth;
            m_RunTimeUserLabel.AutoSize = true;
            m_RunTimeUserLabel.AccessibleName = m_MasterSecretPluginImagePasswordLabelAccName;
            m_RunTimeUserLabel.Text = SecurityWizardResources.ProtectPlcPasswordSecurity;
            m_RunTimeUserLabel.LabelLines = LabelLine.None;
            // Sits at the panel's top left and is hidden by ShowPmsImages whenever protection is
            // off.
            m_RunTimeUserLabel.Location = new Point(0, 20);
            pmsSecurityIndicatorPanel.Controls.Add(m_RunTimeUserLabel);

            m_PLCConfigurationProtectedContainer = new GraphicsContainer();
            m_PLCConfigurationProtectedContainer.Image = SecurityWizardResources.PLC_Configuration_Protected;
            m_PLCConfigurationProtectedContainer.Size = new System.Drawing.Size(m_MasterSecretImageWidth, m_MasterSecretImageHeight);
            m_PLCConfigurationProtectedContainer.AccessibleName = m_MasterSecretPluginImagePasswordAccName;
            // Image Y is 35, or 25 when the second check box exists.
            m_PLCConfigurationProtectedContainer.Location = new Point(m_MasterSecretImageXPosition, m_MasterSecretImageYPosition);
            pmsSecurityIndicatorPanel.Controls.Add(m_PLCConfigurationProtectedContainer);

            Label lpTIAProject = new Label();
            lpTIAProject.Width = m_ComputerLabelWidth;
            lpTIAProject.AutoSize = true;
            lpTIAProject.AccessibleName = m_MasterSecretPluginImageTIAProjectLabelAccName;
            lpTIAProject.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lpTIAProject.Text = SecurityWizardResources.ProtectPlcComputer;
            lpTIAProject.LabelLines = LabelLine.None;
            // X reuses m_PmsChangeButtonWidth, 75.
            lpTIAProject.Location = new Point(m_PmsChangeButtonWidth, 20);
            pmsSecurityIndicatorPanel.Controls.Add(lpTIAProject);
            // SetChildIndex 1 puts each new label just behind the run-time label at index 0 and in
            // front of the image container; after all three the order is run-time label,
            // lpConfigurationData, lpPLC, lpTIAProject, image, so every label draws over the
            // image.
            pmsSecurityIndicatorPanel.Controls.SetChildIndex(lpTIAProject, 1);

            Label lpPLC = new Label();
            lpPLC.AutoSize = true;
            lpPLC.Text = SecurityWizardResources.ProtectPlcText;
            lpPLC.LabelLines = LabelLine.None;
            lpPLC.Location = new Point(370, 20);
            lpPLC.AccessibleName = m_MasterSecretPluginImagePLCLabelAccName;
            pmsSecurityIndicatorPanel.Controls.Add(lpPLC);
            pmsSecurityIndicatorPanel.Controls.SetChildIndex(lpPLC, 1);

            Label lpConfigurationData = new Label();
            lpConfigurationData.Width = m_PmsButtonWidth;
            lpConfigurationData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lpConfigurationData.AutoSize = true;
            lpConfigurationData.Text = SecurityWizardResources.ProtectPlcConfigurationData;
            lpConfigurationData.AccessibleName = m_MasterSecretPluginImageConfigurationDataLabelAccName;
            lpConfigurationData.LabelLines = LabelLine.None;
            lpConfigurationData.Location = new Point(400, 20);
            pmsSecurityIndicatorPanel.Controls.Add(lpConfigurationData);
            pmsSecurityIndicatorPanel.Controls.SetChildIndex(lpConfigurationData, 1);

            // The panel joins the view only after all its children are in place.
            this.AddControl(pmsSecurityIndicatorPanel);

            // Syncs the image, run-time label and password label with the current check box value,
            // since the container was created showing the protected image regardless of it.
            ShowPmsImages((bool)m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyValue);
        }
    }
}
