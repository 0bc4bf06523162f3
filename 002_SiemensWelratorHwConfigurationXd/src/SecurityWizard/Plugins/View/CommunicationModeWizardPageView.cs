/*
 * Shows a wizard page on which the OMS communication mode is chosen with one check box and
 * illustrated by an image. The constructor keeps the view model, builds every control through
 * InitializeComponent and LoadControls, and then subscribes to the mode adapter's PropertyChanged
 * event. LoadControls stacks two text panels, the check box and an image panel from top to bottom,
 * binds the check box through a CheckBoxFacade to that same adapter, and calls LoadImages once.
 * After that, each change reported by the adapter calls LoadImages again, which swaps the image
 * and shows or hides the legacy caption. Dispose removes the subscription.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Layout;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Wizard page to edit OMS communication mode.
    /// </summary>
    internal class CommunicationModeWizardPageView : UserControl
    {
        /// <summary>
        /// Source of OmsCommunicationModeAdapter, whose value selects the image and which the check
        /// box facade is bound to. It must be set before InitializeComponent runs, because
        /// LoadControls ends in LoadImages, which reads it.
        /// </summary>
        private IOmsCommunicationViewModel m_CommunicationViewModel;
        private Container _components;
        private const int m_PanelPading = 10;
        /// <summary>
        /// Kept in a field so Dispose can release the facade that wraps the mode check box.
        /// </summary>
        private CheckBoxFacade m_communicationModeCheckFacade;

        /// <summary>
        /// Accessible names for the two text group panels, the page itself and the check box, so
        /// each control can be found by name.
        /// </summary>
        private const string m_SecureCommunicationGroupAccName = "SecureCommunicationGroup";
        private const string m_LegacySecretPluginTextGroupAccName = "LegacyCommunicationGroup";
        private const string m_CommunicationModeWizardPageViewNameAccName = "CommunicationModeWizardPageView";
        private const string m_CommunicationModeAccName = "CommunicationModeCheckBox";
        /// <summary>
        /// Page layout values in pixels. secureComminicationYPostion is also reused as the gap
        /// above the check box, and labelMargin times three plus 10 is the gap below it.
        /// </summary>
        private const int labelXPostion = 20;
        private const int secureComminicationYPostion = 20;
        private const int labelMargin = 20;
        private const int communicationModeXPostion = 175;
        /// <summary>
        /// Shows one of two resource images. LoadImages replaces its Image each time it runs.
        /// </summary>
        private GraphicsContainer m_ModeImageContainer;

        /// <summary>
        /// Size and X position of the image panel on the page, followed by the size and offset of
        /// the image container inside that panel.
        /// </summary>
        private const int m_SecurityIndicatorPanelWidth = 500;
        private const int m_SecurityIndicatorPanelHeight = 150;
        private const int m_ImagePanelXPos = 23;
        /// <summary>
        /// Unlike the other image captions, this label is a field, because LoadImages sets its
        /// visibility after LoadControls has finished.
        /// </summary>
        private Label m_labelLegacy;
        private const int m_ImageContainerWidth = 480;
        private const int m_ImageContainerHeight = 114;
        private const int m_ImageContainerXPos = 18;
        private const int m_ImageContainerYPos = 15;
        /// <summary>
        /// Fixed positions of the five caption labels inside the image panel. All of them fall
        /// inside the container's area of 18 to 498 by 15 to 129, so the captions sit on the
        /// picture.
        /// </summary>
        private const int m_labelSecureYpos = 48;
        private const int m_labelSecureXpos = 240;
        private const int m_labelCommXpos = 220;
        private const int m_labelCommYpos = 83;
        private const int m_labelLegacyXpos = 240;
        private const int m_labelLegacyYpos = 112;
        private const int m_labelHmiXpos = 48;
        private const int m_labelHmiYpos = 22;
        private const int m_labelPlcXpos = 366;
        private const int m_labelPlcYpos = 17;
        internal CommunicationModeWizardPageView(IOmsCommunicationViewModel omsCommunicationViewModel)
        {
            // Assigned first, because InitializeComponent leads to LoadImages, which dereferences
            // this view model.
            m_CommunicationViewModel = omsCommunicationViewModel;
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // Subscribed only after the controls exist, so a change event cannot reach LoadImages
            // before m_ModeImageContainer and m_labelLegacy are created.
            m_CommunicationViewModel.OmsCommunicationModeAdapter.PropertyChanged += OmsCommunicationModeAdapter_PropertyChanged;
        }

        /// <summary>
        /// Ignores the sender and the event details. Any reported change reloads the image from the
        /// adapter's current value.
        /// </summary>
        private void OmsCommunicationModeAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            this.LoadImages();
        }

        private void LoadImages()
        {
            // Convert.ToBoolean with the invariant culture accepts a bool, a number, or the
            // strings "True" and "False". A null value yields false and so selects the legacy
            // branch, while any other string throws FormatException.
            if (Convert.ToBoolean(m_CommunicationViewModel.OmsCommunicationModeAdapter.PropertyValue, CultureInfo.InvariantCulture))
            {
                // A true value picks the secure-only image and hides the legacy caption. The else
                // branch picks the secure-and-legacy image and shows the caption again.
                m_ModeImageContainer.Image = SecurityWizardResources.PLC_configuration_communication_secure;
                m_labelLegacy.Visible = false;
            }
            else
            {
                m_ModeImageContainer.Image = SecurityWizardResources.PLC_configuration_communication_secure_and_legacy;
                m_labelLegacy.Visible = true;
            }
        }

        /// <summary>
        /// The component container is released only when disposing is true. The facade and the
        /// image container are released and nulled on every call, so a second call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }
            }

            if (m_communicationModeCheckFacade != null)
            {
                m_communicationModeCheckFacade.Dispose();
                m_communicationModeCheckFacade = null;
            }
            if (m_ModeImageContainer != null)
            {
                m_ModeImageContainer.Dispose();
                m_ModeImageContainer = null;
            }

            // Unsubscribing keeps the adapter from holding a reference to this page and from
            // calling LoadImages on its disposed controls. Removing a handler that is already gone
            // does nothing.
            m_CommunicationViewModel.OmsCommunicationModeAdapter.PropertyChanged -= OmsCommunicationModeAdapter_PropertyChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets 6x13 font-based auto scaling and the 502x407 design size before LoadControls adds
        /// any control. All of this runs between SuspendLayout and ResumeLayout, so layout is
        /// performed once at the end.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506: AvoidExcessiveClassCoupling", Justification = "This method calls the generated code of the designer.")]
        private void InitializeComponent()
        {
            this.SuspendLayout();

            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6F, 13F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);

            this.Size = new System.Drawing.Size(502, 407);
            this.LoadControls();

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds the page from top to bottom. Each block's Y comes from the bottom of the block
        /// above it, so the panel heights returned by SecurityWizardTextGroupPanelCreator decide
        /// where everything lower lands.
        /// </summary>
        private void LoadControls()
        {
            this.AccessibleName = m_CommunicationModeWizardPageViewNameAccName;

            //Create Label for secure communication option
            System.Windows.Forms.Panel labelSecurePanel = SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(
                                            new MultiLanguageString(SecurityWizardResources.CommunicationOption1Heading),
                                            new[]
                                            {
                                                    (MultiLanguageString)SecurityWizardResources.CommunicationOption1Text1,
                                                    (MultiLanguageString)SecurityWizardResources.CommunicationOption1Text2,
                                                    (MultiLanguageString)SecurityWizardResources.CommunicationOption1Text3
                                            },
                                            m_SecureCommunicationGroupAccName
                                        );

            // The secure panel is the fixed anchor at (20, 20). Everything below it is positioned
            // relative to it.
            labelSecurePanel.Location = new System.Drawing.Point(labelXPostion, secureComminicationYPostion);
            this.Controls.Add(labelSecurePanel);

            //Create Label for legacy communication option
            System.Windows.Forms.Panel labelLegacyPanel = SecurityWizardTextGroupPanelCreator.CreateSecurityWizardLabel(
                                            new MultiLanguageString(SecurityWizardResources.CommunicationOption2Heading),
                                            new[]
                                            {
                                                    (MultiLanguageString)SecurityWizardResources.CommunicationOption2Text1,
                                                    (MultiLanguageString)SecurityWizardResources.CommunicationOption2Text2,
                                                    (MultiLanguageString)SecurityWizardResources.CommunicationOption2Text3,
                                            },
                                            m_LegacySecretPluginTextGroupAccName
                                        );
            // Placed directly below the secure panel with no gap. For example, a secure panel 150
            // high at Y 20 puts this panel at Y 170.
            labelLegacyPanel.Location = new System.Drawing.Point(labelXPostion, labelSecurePanel.Location.Y + labelSecurePanel.Height);
            this.Controls.Add(labelLegacyPanel);

            // Create Checkbox for mode selection
            var checkBox = new CheckBox();
            checkBox.AutoSize = true;
            // Placed 20 pixels below the legacy panel's bottom, reusing
            // secureComminicationYPostion as the gap. X is fixed at 175.
            checkBox.Location = new System.Drawing.Point(communicationModeXPostion, labelLegacyPanel.Location.Y + labelLegacyPanel.Height + secureComminicationYPostion);
            checkBox.Text = SecurityWizardResources.CommunicationCheckboxLabel;
            checkBox.AccessibleName = m_CommunicationModeAccName;
            m_communicationModeCheckFacade = new CheckBoxFacade(checkBox);
            // The facade shares the adapter whose PropertyChanged event the constructor handles,
            // which is the same adapter LoadImages reads.
            m_communicationModeCheckFacade.Adapter = m_CommunicationViewModel?.OmsCommunicationModeAdapter;

            //Create image panel
            int imagePanelYPos = checkBox.Location.Y + checkBox.Height + labelMargin * 3 + 10;

            // The panel's Y is the check box bottom plus 3 × 20 + 10 = 70 pixels. For example, a
            // check box at Y 320 that is 17 high puts the panel at Y 407.
            var ImagePanel = new Panel();
            ImagePanel.SuspendLayout();
            ImagePanel.Size = new System.Drawing.Size(m_SecurityIndicatorPanelWidth, m_SecurityIndicatorPanelHeight);
            ImagePanel.Location = new System.Drawing.Point(m_ImagePanelXPos, imagePanelYPos);

            //Create Image Container
            this.m_ModeImageContainer = new GraphicsContainer();
            this.m_ModeImageContainer.Size = new System.Drawing.Size(m_ImageContainerWidth, m_ImageContainerHeight);
            this.m_ModeImageContainer.Location = new System.Drawing.Point(m_ImageContainerXPos, m_ImageContainerYPos);

            // The image container is added to the panel before any caption.
            ImagePanel.Controls.Add(this.m_ModeImageContainer);

            Label m_labelSecure = new Label();
            m_labelSecure.AutoSize = true;
            m_labelSecure.Location = new System.Drawing.Point(m_labelSecureXpos, m_labelSecureYpos);
            m_labelSecure.Text = SecurityWizardResources.CommunicationImageLabelSecure;
            ImagePanel.Controls.Add(m_labelSecure);
            // Each caption is moved to index 1 of the panel's child collection right after it is
            // added. The same step is repeated for the four captions below.
            ImagePanel.Controls.SetChildIndex(m_labelSecure, 1);

            Label m_labelComm = new Label();
            m_labelComm.AutoSize = true;
            m_labelComm.Location = new System.Drawing.Point(m_labelCommXpos, m_labelCommYpos);
            m_labelComm.Text = SecurityWizardResources.CommunicationImageLabelcommunication;
            ImagePanel.Controls.Add(m_labelComm);
            ImagePanel.Controls.SetChildIndex(m_labelComm, 1);

            m_labelLegacy = new Label();
            m_labelLegacy.AutoSize = true;
            m_labelLegacy.Location = new System.Drawing.Point(m_labelLegacyXpos, m_labelLegacyYpos);
            m_labelLegacy.Text = SecurityWizardResources.CommunicationImageLabelLegacy;
            ImagePanel.Controls.Add(m_labelLegacy);
            ImagePanel.Controls.SetChildIndex(m_labelLegacy, 1);

            Label m_labelHmi = new Label();
            m_labelHmi.AutoSize = true;
            m_labelHmi.Location = new System.Drawing.Point(m_labelHmiXpos, m_labelHmiYpos);
            m_labelHmi.Text = SecurityWizardResources.CommunicationImageLabelPgPcHmi;
            ImagePanel.Controls.Add(m_labelHmi);
            ImagePanel.Controls.SetChildIndex(m_labelHmi, 1);

            Label m_labelPlc = new Label();
            m_labelPlc.AutoSize = true;
            m_labelPlc.Location = new System.Drawing.Point(m_labelPlcXpos, m_labelPlcYpos);
            m_labelPlc.Text = SecurityWizardResources.CommunicationImageLabelPlc;
            ImagePanel.Controls.Add(m_labelPlc);
            ImagePanel.Controls.SetChildIndex(m_labelPlc, 1);

            // Must run after m_labelLegacy is created, because LoadImages sets its Visible
            // property. This call sets the initial image before any change event arrives.
            LoadImages();

            ImagePanel.Controls.Add(this.m_ModeImageContainer);
            ImagePanel.ResumeLayout(false);
            ImagePanel.PerformLayout();

            // The check box and the image panel join the page last, after the image panel's own
            // layout has been resumed.
            this.Controls.Add(checkBox);
            this.Controls.Add(ImagePanel);
        }
    }
}
