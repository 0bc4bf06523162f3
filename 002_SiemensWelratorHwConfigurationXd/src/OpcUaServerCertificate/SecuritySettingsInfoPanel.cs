using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using Panel = Siemens.Automation.UI.Controls.Panel;
using PictureBox = Siemens.Automation.UI.Controls.PictureBox;
using Label = Siemens.Automation.UI.Controls.Label;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// Panel with Message to indicate user about security PMS model status.
    /// </summary>
    internal class SecuritySettingsInfoPanel : Panel
    {
        /// <summary>
        /// PictureBox to display the message icon.
        /// </summary>
        private PictureBox m_MessageIcon;

        /// <summary>
        /// Label control to display a message.
        /// </summary>
        private Label m_MessageText;

        private IConfigBase m_startConfigObject;
        private IConfigBase m_CertificateManagerObject;
        private SecuritySettingsLabelDescription m_securityModelDescription;

        /// <summary>
        /// Parameterised Constructor.
        /// </summary>
        public SecuritySettingsInfoPanel(IConfigBase startObject,SecuritySettingsLabelDescription securityModelDescription)
        {
            m_startConfigObject = startObject;
            m_CertificateManagerObject = SecurityHelper.GetCertificateManagerObject(m_startConfigObject);
            m_securityModelDescription = securityModelDescription;
            // Must run after m_securityModelDescription is set, since InitializeInformationDetails
            // reads it.
            InitializeInfoPanel();
        }

        /// <summary>
        /// Refreshes the control.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Replaces the icon and text taken from the description at construction with the
            // current state from a newly created certificate help.
            ICertificateHelpFactory certificateHelpFactory = new CertificateHelpFactory();
            var certificateHelp = certificateHelpFactory.GetCertificateHelp(m_startConfigObject, false, false);
            m_MessageIcon.Image = certificateHelp.Image;
            m_MessageText.Text = certificateHelp.ServerCertificateGlobalSecurityLabel;
        }

        /// <summary>
        /// Resizes the controls to handle resize.
        /// </summary>
        /// <param name="e">event</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Resize can be raised before InitializeInfoPanel has created the label. The icon is
            // created first, so a set label means the icon exists too.
            if (m_MessageText != null)
            {
                // The text fills the panel right of the icon and the 6 pixel gap: with Width 802
                // this is 802 - (25 + 6) = 771.
                m_MessageText.Width = Width - (m_MessageIcon.Width + 6);
            }
        }

        /// <summary>
        /// Resets the display, if no content is set.
        /// </summary>
        public void Reset()
        {
            // Clears both icon and text; Refresh sets them again.
            m_MessageIcon.Image = null;
            m_MessageText.ResetText();
        }

        #region private methods

        /// <summary>
        /// Method to Initialize the info panel.
        /// </summary>
        private void InitializeInfoPanel()
        {
            m_MessageIcon = new PictureBox
            {
                AccessibleName = "HintPictureBox",
                Size = new System.Drawing.Size(25, 25),
                Left = 0,
                Top = 0,
                SizeMode = PictureBoxSizeMode.StretchImage,
                TabStop = false
            };

            Controls.Add(m_MessageIcon);
            m_MessageText = new Label
            {
                AccessibleName = "HintText",
                LabelLines = LabelLine.NoLabelLine,
                Left = m_MessageIcon.Right + 6,
                Top = m_MessageIcon.Top,
                Width = 400,
                Height = 29
            };

            Controls.Add(m_MessageText);
            AccessibleName = "InadequateUserRightsInfoPanel";
            // Setting Width raises OnResize, which widens the text label from 400 to 771.
            Width = 802;
            // The panel height follows the label: 0 + 29 + 2 = 31.
            Height = m_MessageText.Bottom + 2;

            InitializeInformationDetails();
        }


        private void InitializeInformationDetails()
        {
            m_MessageText.Text = m_securityModelDescription.DescriptionText;
            m_MessageIcon.Image = m_securityModelDescription.Image;
        }
        #endregion

        /// <summary>
        /// Release resources, if disposing is true.
        /// </summary>
        /// <param name="disposing">true, if the managed and unmanaged resources are to be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_MessageIcon != null)
                {
                    m_MessageIcon.Dispose();
                    m_MessageIcon = null;
                }
                if (m_MessageText != null)
                {
                    m_MessageText.Dispose();
                    m_MessageText = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
