/*
 * Builds a read-only overview of the legacy access levels and a set of password boxes, and binds
 * each box to an adapter exposed by an ILegacyAccessControlViewModel. The constructor calls
 * InitializeComponent, which calls LoadProtectionPasswordPluginLabelControls, then GetAccessPanel,
 * then GetAccessLabelControl, then GetHmiAndReadAccessControl. Each step places its controls below
 * the ones the previous step added, so this order must be kept. All controls share one layout:
 * labels at x 10 and edit boxes at x 260. The Enable* methods set each password box's Enabled flag
 * once, from the current access level and CheckAccessControlEnablement.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using AutoScaleMode = System.Windows.Forms.AutoScaleMode;
using Control = System.Windows.Forms.Control;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    public class LegacyAccessControlPluginView : UserControl
    {
        /// <summary>
        /// Supplies every value and adapter the layout reads. It is set once in the constructor and
        /// must not be null.
        /// </summary>
        readonly ILegacyAccessControlViewModel m_LegacyPasswordViewModel;
        /// <summary>
        /// Left edge of the edit column. Labels start at x 10 and are labelWidth 240 wide, so they
        /// end at 250, leaving a 10 px gap before the boxes.
        /// </summary>
        private const int accesslevelEditControlsXPosition = 260;
        private const int accesslevelEditControlsWidth = 250;
        private const int accesslevelControlsHeight = 20;
        /// <summary>
        /// Vertical gap between stacked edit rows. It is also subtracted from a panel's height when
        /// stacking panels, so those panels sit 5 px closer together.
        /// </summary>
        private const int controlsMargin = 5;
        private const int labelWidth = 240;
        /// <summary>
        /// Created first in InitializeComponent; Dispose uses its non-null state to decide whether
        /// to release the facades.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created only when the view model reports IsFailSafe, so it stays null otherwise and
        /// Dispose skips it.
        /// </summary>
        private SecureTextBoxFacade m_FullAccessFailSafePasswordFacade;
        private SecureTextBoxFacade m_FullAccessPasswordFacade;
        private SecureTextBoxFacade m_ReadAccessPasswordFacade;
        private SecureTextBoxFacade m_HMIAccessPasswordFacade;
        /// <summary>
        /// Binds the read-only access-level text box to the view model's UIAccessLevelAdapter.
        /// </summary>
        private TextBoxFacade m_AccessLevelfacade;

        /// <summary>
        /// Vertical spacing added after each panel and before the help label.
        /// </summary>
        private const int m_LabelMargin = 20;
        /// <summary>
        /// Used both as the left edge of the panels and as the starting y of the first panel, so
        /// changing it moves the panel stack in both directions.
        /// </summary>
        private const int m_ProtectionPasswordPluginXPosition = 20;

        internal LegacyAccessControlPluginView(ILegacyAccessControlViewModel legacyPasswordViewModel)
        {
            // The null check must run before InitializeComponent, because building the layout
            // reads properties and adapters from the view model straight away.
            m_LegacyPasswordViewModel = legacyPasswordViewModel ?? throw new ArgumentNullException("legacyPasswordViewModel");
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // The password facades are disposed only when components is not null.
            // InitializeComponent creates components first, so once the constructor has run this
            // covers every facade, including m_AccessLevelfacade.
            if (disposing && components != null)
            {
                // Each facade is nulled after disposal, so a second Dispose call skips it.
                components.Dispose();

                if (m_FullAccessPasswordFacade != null)
                {
                    m_FullAccessPasswordFacade.Dispose();
                    m_FullAccessPasswordFacade = null;
                }

                if (m_FullAccessFailSafePasswordFacade != null)
                {
                    m_FullAccessFailSafePasswordFacade.Dispose();
                    m_FullAccessFailSafePasswordFacade = null;
                }

                if (m_ReadAccessPasswordFacade != null)
                {
                    m_ReadAccessPasswordFacade.Dispose();
                    m_ReadAccessPasswordFacade = null;
                }

                if (m_HMIAccessPasswordFacade != null)
                {
                    m_HMIAccessPasswordFacade.Dispose();
                    m_HMIAccessPasswordFacade = null;
                }

                if (m_AccessLevelfacade != null)
                {
                    m_AccessLevelfacade.Dispose();
                    m_AccessLevelfacade = null;
                }
            }
            // Runs whether or not disposing is true, so the base control is always released.
            base.Dispose(disposing);
        }

        private void LoadProtectionPasswordPluginLabelControls()
        {
            AccessibleName = SecurityWizardResources.LegacyAccessWizardPageViewNameAccName;
            // Tracks the top of the next panel, starting at 20.
            int yPosition = m_ProtectionPasswordPluginXPosition;
            // The fail-safe panel appears only in fail-safe mode and pushes everything below it
            // down. For example, at y 20 with height 60, the next panel goes at 20 + (60 - 5) + 20
            // = 95.
            if (m_LegacyPasswordViewModel.IsFailSafe)
            {
                Control plcFullAccessFailSafeNoProtectionPanel
                    = CreatePanel(SecurityWizardResources.PLCFullAccessIncludingFailSafeDisplayHeader,
                    SecurityWizardResources.PLCFullAccessIncludingFailSafeDisplayText, SecurityWizardResources.FailSafeGroupAccName);
                DpiAwarenessHelper.AddControl(this, plcFullAccessFailSafeNoProtectionPanel);
                plcFullAccessFailSafeNoProtectionPanel.Location = new Point(m_ProtectionPasswordPluginXPosition, yPosition);
                yPosition = plcFullAccessFailSafeNoProtectionPanel.Location.Y + (plcFullAccessFailSafeNoProtectionPanel.Height - controlsMargin) + m_LabelMargin;

            }
            // Fail-safe mode also changes the full-access panel's text, while its header stays the
            // same.
            var accessLevelDisplayText
                            = m_LegacyPasswordViewModel.IsFailSafe
                            ? SecurityWizardResources.PLCFullAccessFailSafeDisplayText
                            : SecurityWizardResources.PLCFullAccessDisplayText;


            Control plcFullAccessNoProtectionPanel = CreatePanel(SecurityWizardResources.PLCFullAccessDisplayHeader,
                       accessLevelDisplayText, SecurityWizardResources.FullAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, plcFullAccessNoProtectionPanel);
            plcFullAccessNoProtectionPanel.Location = new Point(m_ProtectionPasswordPluginXPosition, yPosition);
            // The full-access panel is passed on so the remaining panels can be stacked beneath
            // it.
            GetAccessPanel(plcFullAccessNoProtectionPanel);
        }

        /// <summary>
        /// Adds the read, HMI and no-access panels first and positions them afterwards. Each
        /// Location is computed from the previous panel's Location and Height.
        /// </summary>
        private void GetAccessPanel(Control plcFullAccessNoProtectionPanel)
        {
            Control plcReadAccessWithPasswordPanel = CreatePanel(SecurityWizardResources.PLCReadAccessDisplayHeader, SecurityWizardResources.PLCReadAccessDisplayText, SecurityWizardResources.ReadAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, plcReadAccessWithPasswordPanel);
            Control plcHMIAccessWithPasswordPanel = CreatePanel(SecurityWizardResources.PLCHMIAccessDisplayHeader, SecurityWizardResources.PLCHMIAccessDisplayText, SecurityWizardResources.HmiAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, plcHMIAccessWithPasswordPanel);
            Control plcNoAccessNoProtectionPanel = CreatePanel(SecurityWizardResources.PLCNoAccessDisplayHeader, SecurityWizardResources.PLCNoAccessDisplayText, SecurityWizardResources.NoAccessGroupAccName);
            DpiAwarenessHelper.AddControl(this, plcNoAccessNoProtectionPanel);

            // Unlike the other panels, the read panel uses the full height of the panel above it,
            // with no controlsMargin subtracted. It therefore sits 5 px lower than the general
            // stacking rule would place it.
            plcReadAccessWithPasswordPanel.Location = new Point(m_ProtectionPasswordPluginXPosition, plcFullAccessNoProtectionPanel.Location.Y + plcFullAccessNoProtectionPanel.Height + m_LabelMargin); ;
            plcHMIAccessWithPasswordPanel.Location = new Point(m_ProtectionPasswordPluginXPosition, plcReadAccessWithPasswordPanel.Location.Y + (plcReadAccessWithPasswordPanel.Height - controlsMargin) + m_LabelMargin);
            plcNoAccessNoProtectionPanel.Location = new Point(m_ProtectionPasswordPluginXPosition, plcHMIAccessWithPasswordPanel.Location.Y + (plcHMIAccessWithPasswordPanel.Height - controlsMargin) + m_LabelMargin);

            // The top of the edit area is taken from the bottom of the no-access panel and passed
            // through DpiAwarenessHelper.RelativeValue before the edit controls use it.
            var labelYPosition = DpiAwarenessHelper.RelativeValue(plcNoAccessNoProtectionPanel.Location.Y + (plcNoAccessNoProtectionPanel.Height - controlsMargin) + m_LabelMargin);
            GetAccessLabelControl(labelYPosition);
        }


        private void GetAccessLabelControl(int accesslevelWithoutPasswordComboBoxYPosition)
        {
            // Despite its name, this is a plain TextBox, made read-only below. Its initial text
            // comes from AccessLevelAdapter through SecurityWizardHelper.GetAccessUmacLevel.
            // Convert.ToUInt16 turns a null value into 0 and throws for values outside 0 to 65535.
            TextBox accesslevelWithoutPasswordCombobox = new TextBox
            {
                Location = new Point(accesslevelEditControlsXPosition, accesslevelWithoutPasswordComboBoxYPosition),
                Size = new Size(accesslevelEditControlsWidth, accesslevelControlsHeight),
                AccessibleName = SecurityWizardResources.AccesslevelWithoutPasswordAccName,
                Text = SecurityWizardHelper.GetAccessUmacLevel(Convert.ToUInt16(m_LegacyPasswordViewModel.AccessLevelAdapter.PropertyValue)),
            };

            accesslevelWithoutPasswordCombobox.Font = new Font(accesslevelWithoutPasswordCombobox.Font, FontStyle.Bold);
            m_AccessLevelfacade = new TextBoxFacade(accesslevelWithoutPasswordCombobox);
            // The initial text is read from AccessLevelAdapter, but the facade binds the box to
            // UIAccessLevelAdapter.
            m_AccessLevelfacade.Adapter = m_LegacyPasswordViewModel.UIAccessLevelAdapter;
            accesslevelWithoutPasswordCombobox.ReadOnly = true;
            DpiAwarenessHelper.AddControl(this, accesslevelWithoutPasswordCombobox);

            int fullAccessPasswordLabelYPosition;
            // Shared left edge for every label in the edit area, and passed on to
            // GetHmiAndReadAccessControl.
            int accesslevelLabelsXPosition = 10;
            // In fail-safe mode an extra fail-safe password row is inserted directly under the
            // access-level box. The full-access row then moves one row lower.
            if (m_LegacyPasswordViewModel.IsFailSafe)
            {
                // Bottom of the access-level box plus 5 px.
                int failSafeFullAccessPasswordLabelYPosition = (accesslevelWithoutPasswordCombobox.Location.Y + accesslevelWithoutPasswordCombobox.Height) + controlsMargin;

                Label FullAccessPasswordFailSafeLabel = new Label
                {
                    Text = SecurityWizardResources.PLCPasswordFailSafeFullAccessLabel,
                    AccessibleName = SecurityWizardResources.FullAccessPasswordLabelAccName,
                    Location = new Point(accesslevelLabelsXPosition, 
                    DpiAwarenessHelper.RelativeValue(failSafeFullAccessPasswordLabelYPosition)),
                    Size = new Size(labelWidth, accesslevelControlsHeight),
                    TextAlign = ContentAlignment.MiddleRight
                };
                DpiAwarenessHelper.AddControl(this, FullAccessPasswordFailSafeLabel);

                SecureTextBox failSafeFullAccessPasswordTextBox = new SecureTextBox
                {
                    Location = new Point(accesslevelEditControlsXPosition, DpiAwarenessHelper.RelativeValue(failSafeFullAccessPasswordLabelYPosition)),
                    Size = new Size(accesslevelEditControlsWidth, accesslevelControlsHeight),
                    AccessibleName = SecurityWizardResources.FullAccessPasswordAccName,
                };

                // The facade connects the box to FailsafeAccessPasswordAdapter and is kept in a
                // field so Dispose can release it.
                m_FullAccessFailSafePasswordFacade = new SecureTextBoxFacade(failSafeFullAccessPasswordTextBox);

                m_FullAccessFailSafePasswordFacade.Adapter = m_LegacyPasswordViewModel.FailsafeAccessPasswordAdapter;
                DpiAwarenessHelper.AddControl(this, failSafeFullAccessPasswordTextBox);
                // Enablement is decided once, after the box has been bound and added.
                EnableFailSafeFullAccessPasswordControl(failSafeFullAccessPasswordTextBox);
                // The full-access row starts 5 px below the fail-safe box.
                fullAccessPasswordLabelYPosition = (failSafeFullAccessPasswordTextBox.Location.Y + failSafeFullAccessPasswordTextBox.Height) + controlsMargin;
            }
            else
            {
                // Without fail-safe mode, the full-access row starts 5 px below the access-level
                // box.
                fullAccessPasswordLabelYPosition = (accesslevelWithoutPasswordCombobox.Location.Y + accesslevelWithoutPasswordCombobox.Height) + controlsMargin;
            }

            SecureTextBox fullAccessPasswordTextBox = new SecureTextBox
            {
                Location = new Point(accesslevelEditControlsXPosition, DpiAwarenessHelper.RelativeValue(fullAccessPasswordLabelYPosition)),
                Size = new Size(accesslevelEditControlsWidth, accesslevelControlsHeight),
                AccessibleName = SecurityWizardResources.FullAccessPasswordAccName,
            };
            m_FullAccessPasswordFacade = new SecureTextBoxFacade(fullAccessPasswordTextBox);

            // Binds the full-access box to FullAccessPasswordAdapter before it is added and
            // enabled.
            m_FullAccessPasswordFacade.Adapter = m_LegacyPasswordViewModel.FullAccessPasswordAdapter;
            DpiAwarenessHelper.AddControl(this, fullAccessPasswordTextBox);
            EnableFullAccessPasswordControl(fullAccessPasswordTextBox);

            // This label uses the incoming y value directly, so it lines up with the access-level
            // box beside it.
            Label accesslevelWithoutPasswordLabel = new Label
            {
                Text = SecurityWizardResources.PLCAccesslevelWithoutPasswordLabel,
                AccessibleName = SecurityWizardResources.AccesslevelWithoutLabelPasswordAccName,
                Location = new Point(accesslevelLabelsXPosition, accesslevelWithoutPasswordComboBoxYPosition),
                Size = new Size(labelWidth, accesslevelControlsHeight),
                TextAlign = ContentAlignment.MiddleRight
            };
            DpiAwarenessHelper.AddControl(this, accesslevelWithoutPasswordLabel);

            Label FullAccessPasswordLabel = new Label
            {
                Text = SecurityWizardResources.PLCPasswordFullAccessLabel,
                AccessibleName = SecurityWizardResources.FullAccessPasswordLabelAccName,
                Location = new Point(accesslevelLabelsXPosition, DpiAwarenessHelper.RelativeValue(fullAccessPasswordLabelYPosition)),
                Size = new Size(labelWidth, accesslevelControlsHeight),
                TextAlign = ContentAlignment.MiddleRight
            };
            DpiAwarenessHelper.AddControl(this, FullAccessPasswordLabel);

            // The full-access box is passed on because the read and HMI rows are placed below it.
            GetHmiAndReadAccessControl(accesslevelLabelsXPosition, fullAccessPasswordTextBox);
        }
        /// <summary>
        /// Adds the read-access row, then the HMI row below it, their labels, and a help label at
        /// the bottom.
        /// </summary>
        private void GetHmiAndReadAccessControl(int accesslevelLabelsXPosition, SecureTextBox fullAccessPasswordTextBox)
        {
            // Despite the variable's name, this y value places the read-access box and its label,
            // 5 px below the full-access box.
            int hmiAccessLevelPasswordComboBoxYPosition = (fullAccessPasswordTextBox.Location.Y + (fullAccessPasswordTextBox.Height) + controlsMargin);

            SecureTextBox readAccessPasswordTextBox = new SecureTextBox
            {
                Location = new Point(accesslevelEditControlsXPosition, DpiAwarenessHelper.RelativeValue(hmiAccessLevelPasswordComboBoxYPosition)),
                Size = new Size(accesslevelEditControlsWidth, accesslevelControlsHeight),
                AccessibleName = SecurityWizardResources.ReadAccessPasswordAccName,
            };
            // Binds the read-access box to ReadAccessPasswordAdapter through a facade that Dispose
            // releases.
            m_ReadAccessPasswordFacade = new SecureTextBoxFacade(readAccessPasswordTextBox);

            m_ReadAccessPasswordFacade.Adapter = m_LegacyPasswordViewModel.ReadAccessPasswordAdapter;
            DpiAwarenessHelper.AddControl(this, readAccessPasswordTextBox);
            EnableReadAccessPasswordControl(readAccessPasswordTextBox);

            // Despite the variable's name, this y value places the HMI box and its label, 5 px
            // below the read-access box.
            int readAccessPasswordLabelYPosition = (readAccessPasswordTextBox.Location.Y + (readAccessPasswordTextBox.Height) + controlsMargin);
            SecureTextBox hmiAccessPasswordTextBox = new SecureTextBox
            {
                Location = new Point(accesslevelEditControlsXPosition, DpiAwarenessHelper.RelativeValue(readAccessPasswordLabelYPosition)),
                Size = new Size(accesslevelEditControlsWidth, accesslevelControlsHeight),
                AccessibleName = SecurityWizardResources.HMIAccessPasswordAccName,
            };
            m_HMIAccessPasswordFacade = new SecureTextBoxFacade(hmiAccessPasswordTextBox);

            // Binds the HMI box to HmiAccessPasswordAdapter through a facade that Dispose
            // releases.
            m_HMIAccessPasswordFacade.Adapter = m_LegacyPasswordViewModel.HmiAccessPasswordAdapter;
            DpiAwarenessHelper.AddControl(this, hmiAccessPasswordTextBox);
            EnableHmiAccessPasswordControl(hmiAccessPasswordTextBox);

            Label readAccessPasswordWithoutPasswordLabel = new Label
            {
                Text = SecurityWizardResources.PLCPasswordReadAccessLabel,
                AccessibleName = SecurityWizardResources.ReadAccessPasswordLabelAccName,
                Location = new Point(accesslevelLabelsXPosition, DpiAwarenessHelper.RelativeValue(hmiAccessLevelPasswordComboBoxYPosition)),
                Size = new Size(labelWidth, accesslevelControlsHeight),
                TextAlign = ContentAlignment.MiddleRight
            };


            DpiAwarenessHelper.AddControl(this, readAccessPasswordWithoutPasswordLabel);

            Label hmiAccessPasswordLabel = new Label
            {
                Text = SecurityWizardResources.PLCPasswordHmiAccessLabel,
                AccessibleName = SecurityWizardResources.HMIAccessPasswordLabelAccName,
                Location = new Point(accesslevelLabelsXPosition, DpiAwarenessHelper.RelativeValue(readAccessPasswordLabelYPosition)),
                Size = new Size(labelWidth, accesslevelControlsHeight),
                TextAlign = ContentAlignment.MiddleRight
            };
            DpiAwarenessHelper.AddControl(this, hmiAccessPasswordLabel);

            // A 550 by 70 help text, bottom-aligned, placed at x 20 and 20 px below the HMI box,
            // so it is the last control in the layout.
            Label acccessLevelWorkFlowHelpLabel = new Label
            {
                Text = SecurityWizardResources.LegacyAccessLabel,
                AccessibleName = SecurityWizardResources.LegacyAccessLabelAccName,
                Size = new Size(550, 70),
                TextAlign = ContentAlignment.BottomLeft,
                LabelLines = LabelLine.None,
                Location = new Point(20, DpiAwarenessHelper.RelativeValue(hmiAccessPasswordTextBox.Location.Y + hmiAccessPasswordTextBox.Height + m_LabelMargin)),
            };
            DpiAwarenessHelper.AddControl(this, acccessLevelWorkFlowHelpLabel);
        }

        /// <summary>
        /// Disabled when the access level is 5 or when CheckAccessControlEnablement is false;
        /// enabled in every other case.
        /// </summary>
        private void EnableFailSafeFullAccessPasswordControl(SecureTextBox failSafeFullAccessPasswordTextBox)
        {
            if (Convert.ToUInt16(m_LegacyPasswordViewModel.AccessLevelAdapter.PropertyValue) == 5 || !CheckAccessControlEnablement())
            {
                failSafeFullAccessPasswordTextBox.Enabled = false;
            }
            else
            {
                failSafeFullAccessPasswordTextBox.Enabled = true;
            }
        }
        /// <summary>
        /// Disabled when the access level is 1 or 5 or when the check fails. For example, level 4
        /// with the check true leaves it enabled, while level 1 disables it even if the check
        /// passes.
        /// </summary>
        private void EnableFullAccessPasswordControl(SecureTextBox fullAccessPasswordTextBox)
        {
            ushort accessLevel = Convert.ToUInt16(m_LegacyPasswordViewModel.AccessLevelAdapter.PropertyValue);
            if (accessLevel == 1 || !CheckAccessControlEnablement() || accessLevel == 5)
            {
                fullAccessPasswordTextBox.Enabled = false;
            }
            else
            {
                fullAccessPasswordTextBox.Enabled = true;
            }
        }
        /// <summary>
        /// Enabled only for levels 3 and 4 with the check true. At level 0, for instance from a
        /// null value, it stays disabled.
        /// </summary>
        private void EnableReadAccessPasswordControl(SecureTextBox readAccessPasswordTextBox)
        {
            ushort accessLevel = Convert.ToUInt16(m_LegacyPasswordViewModel.AccessLevelAdapter.PropertyValue);
            if ((accessLevel == 3 ||
                accessLevel == 4) && CheckAccessControlEnablement())
            {
                readAccessPasswordTextBox.Enabled = true;
            }
            else
            {
                readAccessPasswordTextBox.Enabled = false;
            }
        }
        /// <summary>
        /// Enabled only at level 4 with the check true. So level 3 enables the read box but not the
        /// HMI box.
        /// </summary>
        private void EnableHmiAccessPasswordControl(SecureTextBox hmiAccessPasswordTextBox)
        {
            ushort accessLevel = Convert.ToUInt16(m_LegacyPasswordViewModel.AccessLevelAdapter.PropertyValue);
            if (accessLevel == 4 && CheckAccessControlEnablement())
            {
                hmiAccessPasswordTextBox.Enabled = true;
            }
            else
            {
                hmiAccessPasswordTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Returns true only if AccessControlAtRuntime parses as an int and
        /// EnableLegacyAccessControlViaAccessLevel parses as a bool, and then the int is -1, or the
        /// int is 1 and the bool is true. Both must parse even when the int is -1. For example, (1,
        /// "False") gives false and (0, "True") gives false. A null PropertyValue throws on
        /// ToString.
        /// </summary>
        private bool CheckAccessControlEnablement()
        {
            int isRuntimeControlConnectedToScript;
            bool isRtuntimeEnabled;
            if (int.TryParse(m_LegacyPasswordViewModel.AccessControlAtRuntime.PropertyValue.ToString(),
                out isRuntimeControlConnectedToScript) && bool.TryParse(m_LegacyPasswordViewModel.EnableLegacyAccessControlViaAccessLevel.PropertyValue.ToString(),
                out isRtuntimeEnabled) && (isRuntimeControlConnectedToScript == -1 || (isRtuntimeEnabled
                && isRuntimeControlConnectedToScript == 1)))
            {

                return true;
            }
            return false;
        }
        /// <summary>
        /// Wraps the header in a MultiLanguageString. The single display text becomes a one-element
        /// array through the string-to-MultiLanguageString conversion.
        /// </summary>
        private Control CreatePanel(string PanelHeader, string DisplayText, string accName)
        {
            return SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(new MultiLanguageString(PanelHeader), new MultiLanguageString[] { DisplayText },accName);
        }

        /// <summary>
        /// Creates the container, applies font-based auto-scaling, and only then builds the
        /// controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            this.LoadProtectionPasswordPluginLabelControls();
        }
    }
}
