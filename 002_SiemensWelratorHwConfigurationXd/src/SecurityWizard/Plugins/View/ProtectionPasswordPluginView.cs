/*
 * Builds the PLC access protection page content: stacked text panels that describe the access
 * levels, then a drop-down for the access level granted without a password and a secure text box
 * for the password, each with a right-aligned label to its left. The drop-down and text box are
 * connected to view model adapters through ComboBoxFacade and SecureTextBoxFacade. Whether the
 * view model has a failsafe password adapter decides if an extra failsafe panel comes first, which
 * texts are shown and which adapter the password box edits. Everything is created once, from the
 * constructor through InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    public class ProtectionPasswordPluginView : UserControl
    {        
        private readonly IProtectionPasswordViewModel m_ProtectionPasswordViewModel;
        private IContainer components;
        /// <summary>
        /// Horizontal values are fixed and unscaled: edit controls start at x 260 and are 250 wide,
        /// labels are 240 wide, and every row is 20 high.
        /// </summary>
        private const int accesslevelEditControlsXPosition = 260;
        private const int accesslevelEditControlsWidth = 250;
        private const int accesslevelControlsHeight = 20;
        private const int labelWidth = 240;
        private const int m_ProtectionPasswordPluginXPosition = 20;       
        /// <summary>
        /// Scaled once per type. m_LabelMargin separates the stacked panels; controlsMargin
        /// separates the combo box row from the password row.
        /// </summary>
        private static int controlsMargin = DpiAwarenessHelper.GetScaledValue(5); 
        private static int m_LabelMargin = DpiAwarenessHelper.GetScaledValue(20);
        /// <summary>
        /// Kept in fields so Dispose can release them.
        /// </summary>
        private ComboBoxFacade m_AccessLevelfacade;
        private SecureTextBoxFacade m_FullAccessPasswordFacade;
        private const string m_FailSafeGroupAccName = "FailSafeAccessGroup";
        private const string m_FullAccessGroupAccName = "FullAccessGroup";
        private const string m_ReadAccessGroupAccName = "ReadAccessGroup";
        private const string m_HmiAccessGroupAccName = "HmiAccessGroup";
        private const string m_NoAccessGroupAccName = "NoAccessGroup";
        private const string m_AccesslevelWithoutPasswordAccName = "AccesslevelWithoutPassword";
        private const string m_FullAccessPasswordAccName = "FullAccessPassword";
        private const string m_AccesslevelWithoutLabelPasswordAccName = "AccesslevelWithoutPasswordLabel";
        private const string m_FullAccessPasswordLabelAccName = "FullAccessPasswordLabel";
        private const string m_ProtectionPasswordWizardPageViewNameAccName = "ProtectionPasswordWizardPageView";

        internal ProtectionPasswordPluginView(IProtectionPasswordViewModel protectionPasswordViewModel)
        {
            // Checked first because InitializeComponent builds the whole layout immediately and
            // reads the view model.
            m_ProtectionPasswordViewModel = protectionPasswordViewModel ?? throw new ArgumentNullException("protectionPasswordViewModel");
           
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                // The facades are released only inside this branch, after the container, and set
                // to null so a repeated Dispose does nothing more with them.
                if (m_AccessLevelfacade != null)
                {
                    m_AccessLevelfacade.Dispose();
                    m_AccessLevelfacade = null;
                }
                if (m_FullAccessPasswordFacade != null)
                {
                    m_FullAccessPasswordFacade.Dispose();
                    m_FullAccessPasswordFacade = null;
                }
            }
            base.Dispose(disposing);
        }
       
        private void LoadProtectionPasswordPluginLabelControls()
        {            
            AccessibleName = m_ProtectionPasswordWizardPageViewNameAccName;
            // A non-null failsafe adapter switches this text, adds the failsafe panel, changes the
            // password label and selects the adapter for the password box; each of these choices
            // tests the same condition.
            var fullAccesssStringContent = (m_ProtectionPasswordViewModel.FailsafeAccessPasswordAdapter != null) ? SecurityWizardResources.PLCFullAccessFailSafeDisplayText : SecurityWizardResources.PLCFullAccessDisplayText;
            var fullAccessPanel = CreatePanel(SecurityWizardResources.PLCFullAccessDisplayHeader, fullAccesssStringContent, m_FullAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, fullAccessPanel);

            var readAccessPanel = CreatePanel(SecurityWizardResources.PLCReadAccessDisplayHeader, SecurityWizardResources.PLCReadAccessDisplayText, m_ReadAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, readAccessPanel);

            var hmiAccessPanel = CreatePanel(SecurityWizardResources.PLCHMIAccessDisplayHeader, SecurityWizardResources.PLCHMIAccessDisplayText, m_HmiAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, hmiAccessPanel);

            var noAccessPanel = CreatePanel(SecurityWizardResources.PLCNoAccessDisplayHeader, SecurityWizardResources.PLCNoAccessDisplayText, m_NoAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, noAccessPanel);

            // Vertical stacking starts at 20, the same constant as the left edge. Each panel sits
            // below the previous one plus m_LabelMargin.
            int yPosition = m_ProtectionPasswordPluginXPosition;            
            if (m_ProtectionPasswordViewModel.FailsafeAccessPasswordAdapter != null)
            {
                var failsafeAccessPanel = CreatePanel(SecurityWizardResources.PLCFullAccessIncludingFailSafeDisplayHeader, SecurityWizardResources.PLCFullAccessIncludingFailSafeDisplayText, m_FailSafeGroupAccName);
                DpiAwarenessHelper.AddControl(this, failsafeAccessPanel);
                failsafeAccessPanel.Location = new System.Drawing.Point(m_ProtectionPasswordPluginXPosition, yPosition);
                // Example with a 60-high failsafe panel and a margin of 20: that panel sits at y
                // 20, so the full-access panel then starts at 20 + 60 + 20 = 100.
                yPosition = failsafeAccessPanel.Location.Y + failsafeAccessPanel.Height + m_LabelMargin;
            }
                        
            // Locations are set once all panels have been created, and each one uses the height of
            // the panel above it, in the order full, read, HMI, no access.
            fullAccessPanel.Location = new System.Drawing.Point(m_ProtectionPasswordPluginXPosition, yPosition);
            readAccessPanel.Location = new System.Drawing.Point(m_ProtectionPasswordPluginXPosition, fullAccessPanel.Location.Y + fullAccessPanel.Height + m_LabelMargin);
            hmiAccessPanel.Location = new System.Drawing.Point(m_ProtectionPasswordPluginXPosition, readAccessPanel.Location.Y + readAccessPanel.Height + m_LabelMargin);
            noAccessPanel.Location = new System.Drawing.Point(m_ProtectionPasswordPluginXPosition, hmiAccessPanel.Location.Y + hmiAccessPanel.Height + m_LabelMargin);

            var lastControl = noAccessPanel;
            int accessLevelLocationYPosition = lastControl.Location.Y + lastControl.Height + m_LabelMargin;
            var accLevelComboBox = new ComboBox();
            // The y value is computed in scaled units and passed through RelativeValue when it is
            // assigned; the x value is used unchanged.
            accLevelComboBox.Location = new System.Drawing.Point(accesslevelEditControlsXPosition, DpiAwarenessHelper.RelativeValue(accessLevelLocationYPosition));
            accLevelComboBox.Size = new System.Drawing.Size(accesslevelEditControlsWidth, accesslevelControlsHeight);
            accLevelComboBox.AccessibleName = m_AccesslevelWithoutPasswordAccName;
            // DropDownList restricts the user to the listed levels, with no typed value.
            accLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_AccessLevelfacade = new ComboBoxFacade(accLevelComboBox);
            m_AccessLevelfacade.Adapter = m_ProtectionPasswordViewModel.AccessLevelAdapter;

            Controls.Add(accLevelComboBox);

            // The y value is kept in the same scaled space as accessLevelLocationYPosition and is
            // converted by RelativeValue only once, where it is assigned.
            int passwordLocationYPosition = accessLevelLocationYPosition + DpiAwarenessHelper.GetScaledValue(accLevelComboBox.Height) + controlsMargin;
            var fullAccessPasswordTextBox = new SecureTextBox();            
            fullAccessPasswordTextBox.Location = new System.Drawing.Point(accesslevelEditControlsXPosition, DpiAwarenessHelper.RelativeValue(passwordLocationYPosition));
            fullAccessPasswordTextBox.Size = new System.Drawing.Size(accesslevelEditControlsWidth, accesslevelControlsHeight);
            fullAccessPasswordTextBox.AccessibleName = m_FullAccessPasswordAccName;
            
            m_FullAccessPasswordFacade = new SecureTextBoxFacade(fullAccessPasswordTextBox);
            // Same choice as ProtectionPasswordWizardPage makes for validation, so the page's
            // validity follows the password being edited in this box.
            m_FullAccessPasswordFacade.Adapter = (m_ProtectionPasswordViewModel.FailsafeAccessPasswordAdapter == null) ? m_ProtectionPasswordViewModel.FullAccessPasswordAdapter : m_ProtectionPasswordViewModel.FailsafeAccessPasswordAdapter;
            Controls.Add(fullAccessPasswordTextBox);

            // Labels start two margins left of the panels. With an unscaled margin of 5 that is x
            // 10, so a 240-wide right-aligned label ends at 250, just left of the edit controls at
            // 260.
            int accessLevelLabelLocationXPosition = m_ProtectionPasswordPluginXPosition - (2 * controlsMargin);
            var accesslevelWithoutPasswordLabel = new Label();
            accesslevelWithoutPasswordLabel.Text = SecurityWizardResources.PLCAccesslevelWithoutPasswordLabel;
            accesslevelWithoutPasswordLabel.AccessibleName = m_AccesslevelWithoutLabelPasswordAccName;
            // Uses the same y as the combo box so label and control share a row.
            accesslevelWithoutPasswordLabel.Location = new System.Drawing.Point(accessLevelLabelLocationXPosition, DpiAwarenessHelper.RelativeValue(accessLevelLocationYPosition));
            accesslevelWithoutPasswordLabel.Size = new System.Drawing.Size(labelWidth, accesslevelControlsHeight);
            accesslevelWithoutPasswordLabel.TextAlign = ContentAlignment.MiddleRight;            
            Controls.Add(accesslevelWithoutPasswordLabel);

            var fullAccessPasswordLabel = new Label();            
            // Follows the same failsafe condition as the adapter assigned to the password box.
            fullAccessPasswordLabel.Text = (m_ProtectionPasswordViewModel.FailsafeAccessPasswordAdapter != null) ? SecurityWizardResources.PLCPasswordFailSafeFullAccessLabel : SecurityWizardResources.PLCPasswordFullAccessLabel;
            fullAccessPasswordLabel.AccessibleName = m_FullAccessPasswordLabelAccName;
            fullAccessPasswordLabel.Location = new System.Drawing.Point(accessLevelLabelLocationXPosition, DpiAwarenessHelper.RelativeValue(passwordLocationYPosition));
            fullAccessPasswordLabel.Size = new System.Drawing.Size(labelWidth, accesslevelControlsHeight);
            fullAccessPasswordLabel.TextAlign = ContentAlignment.MiddleRight;
            
            Controls.Add(fullAccessPasswordLabel);
        }

        private System.Windows.Forms.Control CreatePanel(string PanelHeader, string DisplayText, string accName)
        {
            return SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(
                new Automation.Basics.MultiLanguageString(PanelHeader),
                new Automation.Basics.MultiLanguageString[] { DisplayText }, accName);
        }
        /// <summary>
        /// Creates the container and applies font-based scaling before
        /// LoadProtectionPasswordPluginLabelControls adds the controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);            
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            LoadProtectionPasswordPluginLabelControls();
        }
    }
}
