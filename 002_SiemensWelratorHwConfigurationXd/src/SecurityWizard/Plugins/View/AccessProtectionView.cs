/*
 * Builds the Access Protection page of the security wizard: a text panel, two radio buttons for
 * access control at runtime, a legacy access-level check box, an explanatory label and an image
 * panel whose picture reflects the current choice. The constructor reads the view model and the
 * PLC configuration, then InitializeComponent creates the panel and label, takes the three
 * prebuilt controls, subscribes to a notification service, positions and binds the controls, adds
 * them and registers tooltips, in that order because each later step reads locations or controls
 * set by an earlier one. The radio buttons and check box are bound two-way to view-model adapters
 * whose PropertyChanged events swap the image. A "DisableLegacyAccessControlViaAccessLevel"
 * notification enables or disables the check box and republishes an "EnableProtectionGrid" flag,
 * and Dispose undoes the subscriptions.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.DomainObject;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
   /// <summary>
   /// This class represents the View which will be added to Security wizard as part of Access Protection.
   /// </summary>
   public class AccessProtectionView : Siemens.Automation.UI.Controls.UserControl
   {
      /// <summary>
      /// Supplies the two adapters the controls are bound to; its values also pick the image and
      /// are read again in Dispose to detach handlers.
      /// </summary>
      private IAccessProtectionViewModel m_AccessControlConfigurationViewModel;
      /// <summary>
      /// Configuration object taken from the PLC in the constructor; it provides the working
      /// context for the notification service and the attribute access for feature support checks.
      /// </summary>
      private IConfigBase m_CpuCommon;
      private ICoreObject m_Plc;
      private Siemens.Automation.UI.Controls.RadioButton m_DisableAccessControlAtRuntime;
      private Siemens.Automation.UI.Controls.RadioButton m_EnableAccessControlAtRuntime;
      /// <summary>
      /// Bound to the legacy adapter, but added to the page only when the check in
      /// AddAllAccessControlConfigurationControlsToBaseControls allows it.
      /// </summary>
      private Siemens.Automation.UI.Controls.CheckBox m_EnableLegacyAccessControlViaAccessLevel;
      private System.Windows.Forms.Label m_AccessControlLabel;
      private System.Windows.Forms.Control m_AccessControlConfiguration;
      /// <summary>
      /// Resolved once during initialization and kept so that Dispose can unsubscribe with the
      /// details returned by Subscribe.
      /// </summary>
      private IHwcnNotificationService m_HwcnNotificationService;
      private IHwcnSubscriptionDetails m_HwcnSubscriptionDetails;
      private ITipInfoProvider m_TipInfoProvider;
      private ToolTipInfo m_ToolTipInfoItem;
      /// <summary>
      /// Y of the header panel; the radio buttons, check box and label are laid out downward from
      /// it in MapUIControlToAdapter.
      /// </summary>
      private const int m_PanelControlYPosition = 20;
      private const int m_LabelMargin = 10;
      private GraphicsContainer m_AccessProtectionImageContainer;
      private const int m_DisableAccessControlPluginXPosition = 25;
      private const string m_AccessControlConfigurationGroupAccName = "AccessControlConfigurationGroup";
      private const string m_AccessControlLabelName = "AccessControlLabel";
      private const string m_AccessProtectionWizardPageViewNameAccName = "AccessProtectionWizardPageView";
      private const int m_AccessProtectionImageWidth = 475;
      private const int m_AccessProtectionImageHeight = 125;
      private const string m_AccessProtectionImagePasswordAccName = "AccessProtectionPluginImagePassword";
      private const string m_AccessProtectionPanelAccName = "AccessProtectionPanel";
      /// <summary>
      /// The password panel is 500 by 200 and holds the 475 by 125 image placed at (10, 35) inside
      /// it.
      /// </summary>
      private const int m_AccessProtectionPanelWidth = 500;
      private const int m_AccessProtectionPanelHeight = 200;
      private const int m_AccessProtectionPanelXPosition = 45;
      private const int m_AccessProtectionImageXPosition = 10;
      private const int m_AccessProtectionImageYPosition = 35;

      /// <summary>
      /// Constructor which initializes the security wizard page
      /// </summary>
      /// <param name="plc">Represents the plc object</param>
      /// <param name="accessControlConfigurationViewModel">Represents the access control configuration data using view model.</param>
      internal AccessProtectionView(ICoreObject plc, IAccessProtectionViewModel accessControlConfigurationViewModel)
      {
         // Kept for the IsMarsPlc attribute check made while adding controls.
         m_Plc = plc;
         m_CpuCommon = plc.GetConfigObject().GetElementByPositionNumber(
             5).ConfigObject;
         // Must be assigned before InitializeComponent, because binding and the first image choice
         // both read the view model's adapters.
         m_AccessControlConfigurationViewModel = accessControlConfigurationViewModel;
         InitializeComponent(new PLCAccessProtectionControls());
         // Both adapters share one handler, so a change to either the runtime choice or the legacy
         // flag re-evaluates the image from both values.
         m_AccessControlConfigurationViewModel.LegacyAccessControlViaAccessLevel.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(OnAccessProtectionAdapterPropertyChanged);
         m_AccessControlConfigurationViewModel.AccessControlAtRuntime.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(OnAccessProtectionAdapterPropertyChanged);
      }

      private void ShowAccessConfigurationImages()
      {
         // Replaces whatever image the container holds; the container must already exist, which is
         // only true once AddAllAccessControlConfigurationControlsToBaseControls has run.
         m_AccessProtectionImageContainer.Image = GetAccessConfigurationValue();
      }

      /// <summary>
      /// Chooses one of three images from the two adapter values: 0 gives the disabled image, 1
      /// with the legacy flag true gives the enabled-with-legacy image, and every other
      /// combination, such as 1 with the flag false or any value other than 0 and 1, gives the
      /// plain enabled image.
      /// </summary>
      private Bitmap GetAccessConfigurationValue()
      {
         // The runtime value is converted with the invariant culture so the numeric comparison
         // does not depend on the user's locale.
         var invariantCulture = CultureInfo.InvariantCulture;

         if (Convert.ToUInt16(m_AccessControlConfigurationViewModel.AccessControlAtRuntime.PropertyValue, invariantCulture) == 0)
         {
            return SecurityWizardResources.PLC_security_settings_access_control_disabled;
         }
         else if (Convert.ToUInt16(m_AccessControlConfigurationViewModel.AccessControlAtRuntime.PropertyValue, invariantCulture) == (ushort)1
             && (bool)m_AccessControlConfigurationViewModel.LegacyAccessControlViaAccessLevel.PropertyValue)
         {
            return SecurityWizardResources.PLC_security_settings_access_control_enabled_and_legacy_control_enabled;
         }
         else
         {
            return SecurityWizardResources.PLC_security_settings_access_control_enabled;
         }
      }

      private void OnAccessProtectionAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
         ShowAccessConfigurationImages();
      }

      /// <summary>
      /// Unsubscribes all the subscriptions of the panel.
      /// </summary>
      /// <param name="disposing">True or False.</param>
      protected override void Dispose(bool disposing)
      {
         // Managed resources are released only on an explicit dispose; a finalizer call goes
         // straight to the base class.
         if (disposing)
         {
            m_DisableAccessControlAtRuntime?.Dispose();
            m_EnableAccessControlAtRuntime?.Dispose();
            m_EnableLegacyAccessControlViaAccessLevel?.Dispose();
            // Stops OnAccessControlAtRuntimeValueChange from being called on this disposed view by
            // later notifications.
            m_HwcnNotificationService.UnSubscribe(m_HwcnSubscriptionDetails);
            // Removing a newly created delegate works because delegates compare equal when target
            // and method match, so this detaches the handler added in the constructor.
            m_AccessControlConfigurationViewModel.LegacyAccessControlViaAccessLevel.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(OnAccessProtectionAdapterPropertyChanged);
            m_AccessControlConfigurationViewModel.AccessControlAtRuntime.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(OnAccessProtectionAdapterPropertyChanged);
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// This method will intialize all components of the security wizard.
      /// </summary>
      private void InitializeComponent(VELVOTROAccessProtectionControls accessControlConfigurationControls)
      {
         SuspendLayout();
         m_AccessControlConfiguration = CreatePanel(SecurityWizardResources.AccessControlDisplayHeader, SecurityWizardResources.AccessControlDisplayText, m_AccessControlConfigurationGroupAccName);
         DpiAwarenessHelper.AddControl(this, m_AccessControlConfiguration);

         AccessibleName = m_AccessProtectionWizardPageViewNameAccName;
         GetAccessControlLabel();
         GetAllAccessControlConfigurationControls(accessControlConfigurationControls);
         SubscribeToDisableLegacyAccessControlViaAccessLevel();
         MapUIControlToAdapter();
         AddAllAccessControlConfigurationControlsToBaseControls();
         ResumeLayout(false);
         DpiAwarenessHelper.ApplyAutoScaleDimension(this);
         DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
         TooltipRegisteration();
      }

      /// <summary>
      /// Creates a new panel.
      /// </summary>
      /// <param name="PanelHeader">Header of panel.</param>
      /// <param name="DisplayText">DisplayText text.</param>
      private System.Windows.Forms.Control CreatePanel(string PanelHeader, string DisplayText, string accName)
      {
         // Wraps the header and the single body text as multilanguage strings for the shared panel
         // creator.
         return SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(new MultiLanguageString(PanelHeader), new MultiLanguageString[] { DisplayText }, accName);
      }

      /// <summary>
      /// Gets the AccessControl Label.
      /// </summary>
      private void GetAccessControlLabel()
      {
         m_AccessControlLabel = new System.Windows.Forms.Label();
         m_AccessControlLabel.Text = SecurityWizardResources.AccessControlConfigurationMessage;
         m_AccessControlLabel.AccessibleName = m_AccessControlLabelName;
         // Size and MaximumSize are both 450 by 70, so with AutoSize on the label grows with its
         // text but never past that box, and the text sits at its bottom left.
         m_AccessControlLabel.Size = new System.Drawing.Size(450, 70);
         m_AccessControlLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
         m_AccessControlLabel.AutoSize = true;
         m_AccessControlLabel.MaximumSize = new System.Drawing.Size(450, 70);
         DpiAwarenessHelper.AddControl(this, m_AccessControlLabel);
      }

      /// <summary>
      /// Subscribe to HwcnNotificationService
      /// </summary>
      private void SubscribeToDisableLegacyAccessControlViaAccessLevel()
      {
         // The service is resolved through the configuration object's working context, so it can
         // only run after m_CpuCommon is set in the constructor.
         m_HwcnNotificationService = m_CpuCommon.GetWorkingContext().DlcResolver.Get<IHwcnNotificationService>();
         // Registers OnAccessControlAtRuntimeValueChange for the
         // "DisableLegacyAccessControlViaAccessLevel" topic; the returned details are what Dispose
         // passes to UnSubscribe.
         m_HwcnSubscriptionDetails = m_HwcnNotificationService.Subscribe(
            "DisableLegacyAccessControlViaAccessLevel",
            OnAccessControlAtRuntimeValueChange);
      }

      /// <summary>
      /// Maps UI Control to adapter
      /// </summary>
      private void MapUIControlToAdapter()
      {
         // Positions are computed in a chain, each control below the previous one, so the order of
         // these assignments matters.
         m_AccessControlConfiguration.Location = new Point(m_DisableAccessControlPluginXPosition, m_PanelControlYPosition);

         // Example: the panel is at Y 20, so the disable button goes to 20 + 50 + 10 = 80 and the
         // enable button to 80 + 20 = 100; the check box then sits at 100 plus the enable button's
         // height plus 10, indented to X 100.
         m_DisableAccessControlAtRuntime.Location = new Point(30, m_AccessControlConfiguration.Location.Y + 50 + 10);
         m_EnableAccessControlAtRuntime.Location = new Point(30, m_DisableAccessControlAtRuntime.Location.Y + 10 + 10);
         m_EnableLegacyAccessControlViaAccessLevel.Location = new Point(100, m_EnableAccessControlAtRuntime.Location.Y + m_EnableAccessControlAtRuntime.Height + 10);
         // The label is placed 60 below the check box even when the check box is not added to the
         // page, since layout does not depend on that decision.
         m_AccessControlLabel.Location = new Point(30, m_EnableLegacyAccessControlViaAccessLevel.Location.Y + 50 + 10);

         // Groups the two radio buttons into one facade so that the single AccessControlAtRuntime
         // adapter drives and receives the selection.
         RadioButtonFacade radioButtonFacade = new RadioButtonFacade(m_DisableAccessControlAtRuntime);
         radioButtonFacade.AddRadioButton(m_EnableAccessControlAtRuntime);
         radioButtonFacade.Adapter = m_AccessControlConfigurationViewModel.AccessControlAtRuntime;
         CheckBoxFacade checkBoxAccessLevelControlFacade = new CheckBoxFacade(this.m_EnableLegacyAccessControlViaAccessLevel);
         checkBoxAccessLevelControlFacade.Adapter = m_AccessControlConfigurationViewModel.LegacyAccessControlViaAccessLevel;
      }

      /// <summary>
      /// Adopts the controls from the given object as the view's own; Dispose later disposes them.
      /// </summary>
      private void GetAllAccessControlConfigurationControls(VELVOTROAccessProtectionControls accessControlConfigurationControls)
      {
         m_DisableAccessControlAtRuntime = accessControlConfigurationControls.DisableAccessControlAtRuntime;
         m_EnableAccessControlAtRuntime = accessControlConfigurationControls.EnableAccessControlAtRuntime;
         m_EnableLegacyAccessControlViaAccessLevel = accessControlConfigurationControls.EnableLegacyAccessControlViaAccessLevel;
      }

      /// <summary>
      /// Triggered when Access Control Configuration value change
      /// </summary>
      /// <param name="accessControlAtRuntimeValue">Access Control Configuration Value</param>
      private void OnAccessControlAtRuntimeValueChange(object accessControlAtRuntimeValue)
      {
         // The check box stays usable for every runtime value except Disable.
         m_EnableLegacyAccessControlViaAccessLevel.Enabled = (SecurityWizardAccessControlAtRuntime)accessControlAtRuntimeValue != SecurityWizardAccessControlAtRuntime.Disable;
         // The grid flag is true only when the value is Enable and the check box is currently
         // checked; any other combination publishes false.
         var shouldEnableGrid = ((SecurityWizardAccessControlAtRuntime)accessControlAtRuntimeValue == SecurityWizardAccessControlAtRuntime.Enable) && m_EnableLegacyAccessControlViaAccessLevel.Checked;
         m_HwcnNotificationService.Publish("EnableProtectionGrid", shouldEnableGrid);
      }

      /// <summary>
      /// Method to add all the controls to base control
      /// </summary>
      private void AddAllAccessControlConfigurationControlsToBaseControls()
      {
         DpiAwarenessHelper.AddControl(this, m_DisableAccessControlAtRuntime);
         DpiAwarenessHelper.AddControl(this, m_EnableAccessControlAtRuntime);
         // Feature support is read from the configuration object's attributes and only matters in
         // the IsMarsPlc case below.
         IHwSecurityFeatureSupport m_HwSecurityFeatureSupport = new HwSecurityFeatureSupport(m_CpuCommon.AttributeAccess);
         // The check box is left off the page only for a PLC whose IsMarsPlc attribute is true and
         // which does not support access protection for legacy engineering systems; a missing
         // attribute reads as false, so the check box is added.
         if (!(m_Plc.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("IsMarsPlc", new AttributeAccessCode(), false) &&
            !m_HwSecurityFeatureSupport.IsSupported(AttributeValues.HwSecurityFeatures.EnableAccessProtectionForLegacyEngineeringSystems)))
         {
            DpiAwarenessHelper.AddControl(this, m_EnableLegacyAccessControlViaAccessLevel);
         }
         // Depends on the label location set in MapUIControlToAdapter; the password panel ends up
         // 10 + 50 below the label's bottom edge.
         var locationY = m_AccessControlLabel.Location.Y + m_AccessControlLabel.Height + m_LabelMargin;

         Siemens.Automation.UI.Controls.Panel passwordPanel = new Siemens.Automation.UI.Controls.Panel();
         passwordPanel.AccessibleName = m_AccessProtectionPanelAccName;
         passwordPanel.Size = new Size(m_AccessProtectionPanelWidth, m_AccessProtectionPanelHeight);
         passwordPanel.Location = new Point(m_AccessProtectionPanelXPosition, (locationY) + 50);

         m_AccessProtectionImageContainer = new GraphicsContainer();
         // This initial picture is replaced at once by ShowAccessConfigurationImages at the end of
         // this method.
         m_AccessProtectionImageContainer.Image = SecurityWizardResources.PLC_Configuration_Protected;
         m_AccessProtectionImageContainer.Size = new Size(m_AccessProtectionImageWidth, m_AccessProtectionImageHeight);
         m_AccessProtectionImageContainer.AccessibleName = m_AccessProtectionImagePasswordAccName;
         passwordPanel.Controls.Add(m_AccessProtectionImageContainer);
         DpiAwarenessHelper.AddControl(this, passwordPanel);
         m_AccessProtectionImageContainer.Location = new Point(m_AccessProtectionImageXPosition, m_AccessProtectionImageYPosition);
         // First image selection; later ones come from the adapter PropertyChanged handlers.
         ShowAccessConfigurationImages();
      }

      private void TooltipRegisteration()
      {
         m_TipInfoProvider = TipInfoProviderFactory.Create();
         m_ToolTipInfoItem = new ToolTipInfo();
         // Connects the tooltip item to this control, and OnToolTipRequested fills in the text
         // when a tooltip is requested.
         m_ToolTipInfoItem.AutoConnect(this);
         m_ToolTipInfoItem.ToolTipInfoRequest += OnToolTipRequested;
         m_TipInfoProvider.Register(m_ToolTipInfoItem);
      }

      private void OnToolTipRequested(object sender, ToolTipInfoEventArgs toolTipInfoEventArgs)
      {
         // Cleared first so a sender with no usable name shows no text left over from an earlier
         // request.
         m_ToolTipInfoItem.ToolTipStandardText = string.Empty;
         if (sender is System.Windows.Forms.Control control && !string.IsNullOrEmpty(control.Name))
         {
            // The help id passed here is always an empty string.
            AddToolTipInfo(control.Name, string.Empty, toolTipInfoEventArgs);
         }
      }

      private void AddToolTipInfo(string controlName, string helpId, ToolTipInfoEventArgs toolTipInfoEventArgs)
      {
         // The control's Name is used as the resource key into SecurityWizardResources, so a
         // control's tooltip text depends on a resource with that exact name.
         var toolTip = new MultiLanguageString(controlName, typeof(SecurityWizardResources));
         m_ToolTipInfoItem.ToolTipStandardText = toolTip;

         // Whatever TryResolve returns through its out value, including a missing result, is
         // stored as the cascaded tip.
         m_TipInfoProvider.TryResolve(string.Format(null, helpId), null, out TipInfo cascadeTipInfo);
         m_ToolTipInfoItem.CascadedTipInfo = cascadeTipInfo;

         // Copies both results into the event arguments, which is how the requester receives the
         // tooltip content.
         toolTipInfoEventArgs.ToolTipText = m_ToolTipInfoItem.ToolTipStandardText;
         toolTipInfoEventArgs.FixedFormattedTipInfo = m_ToolTipInfoItem.CascadedTipInfo;
      }
   }
}
