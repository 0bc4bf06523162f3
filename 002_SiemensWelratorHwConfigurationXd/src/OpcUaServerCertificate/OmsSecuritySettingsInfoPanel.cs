using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Panel = Siemens.Automation.UI.Controls.Panel;
using PictureBox = Siemens.Automation.UI.Controls.PictureBox;
using Label = Siemens.Automation.UI.Controls.Label;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// Panel with Message to indicate user about OMS Message.
    /// </summary>
    internal class OmsSecuritySettingsInfoPanel : Panel
    {
        #region private variables
        /// <summary>
        /// PictureBox to display the message icon.
        /// </summary>
        PictureBox m_OmsMsgIcon;

        /// <summary>
        /// Label control to dispplay a message.
        /// </summary>
        Label m_OmsMsgText;

        /// <summary>
        /// Icon in Siemens.Automation.Basics.Icons resource to indicate a warning.
        /// </summary>
        private const string c_WarningIcon = "ICO_PE_InfoWarning";

        /// <summary>
        /// Assembly name of the icon for the Dialog Message.
        /// </summary>
        private const string c_IconAssembly = "Siemens.Automation.Basics.dll";

        /// <summary>
        /// Resource type for the icon for the Dialog Message.
        /// </summary>
        private const string c_IconType = "Siemens.Automation.Basics.Icons";

        /// <summary>
        /// Readonly reference to the CpuCommon interface.
        /// </summary>
        private readonly IConfigBase m_CpuCommon;

        /// <summary>
        /// Warning message to be displayed.
        /// </summary>
        private readonly MultiLanguageString m_WarningMessage;

        /// <summary>
        /// Readonly reference to IWorkingContext interface.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Label used as link to navigate to the protection settings.
        /// </summary>
        private Label m_GotoLabel;

        #endregion

        #region private constants

        /// <summary>
        /// Height of the warning message
        /// </summary>
        private const int c_WarningMsgHeight = 30;
        
        /// <summary>
        /// Width of the warning message
        /// </summary>
        private const int c_WarningMsgWidth = 650;

        /// <summary>
        /// Height of the icon in the warning message
        /// </summary>
        private const int c_WarningMsgIconHeight = 25;

        /// <summary>
        /// Width of the icon in the warning message
        /// </summary>
        private const int c_WarningMsgIconWidth = 25;

        /// <summary>
        /// Height of the goto icon
        /// </summary>
        private const int c_GotoIconHeight = 25;

        /// <summary>
        /// Width of the Goto Icon
        /// </summary>
        private const int c_GotoIconWidth = 25;

        /// <summary>
        /// Margin of the waring message
        /// </summary>
        private const int c_Margin = 6;

        /// <summary>
        /// Editor related information
        /// </summary>
        private const string c_PreferedEditor = "device";

        /// <summary>
        /// Menu Name in Devicess editor
        /// </summary>
        private const string c_MenuName = "ParameterProtectionMenu";

        #endregion private constants

        /// <summary>
        /// Constructor.
        /// </summary>
        public OmsSecuritySettingsInfoPanel(IWorkingContext workingContext,IConfigBase cpuCommon, MultiLanguageString warningMessage)
        {
            m_WarningMessage = warningMessage;
            m_CpuCommon = cpuCommon;
            m_WorkingContext = workingContext;
            // The fields must be set first: InitializeInfoPanel ends in
            // SetHintForPmsNotConfigured, which reads m_WarningMessage, and the goto click later
            // uses m_CpuCommon and m_WorkingContext.
            this.InitializeInfoPanel();
        }

        #region InfoPanel Methods

        /// <summary>
        /// Method to initalize the infopanel
        /// </summary>
        private void InitializeInfoPanel()
        {
            //Warning Icon
            m_OmsMsgIcon = new PictureBox()
            {
                AccessibleName = "PMSHintPictureBox",
                Size = new Size(c_WarningMsgIconWidth, c_WarningMsgIconHeight),
                Left = 0,
                Top = 0,
                SizeMode = PictureBoxSizeMode.StretchImage,
                TabStop = false
            };
            // The icon sits at 0,0 with a size of 25 by 25, so the text label that follows starts
            // at Left 25 + 6 = 31 and Top 0 + 6 = 6.
            this.Controls.Add( m_OmsMsgIcon );

            //Label for PMS label
            m_OmsMsgText = new Label
                          {
                              AccessibleName = "PMSHintText",
                              LabelLines = LabelLine.OneLabelLine,
                              Location = new Point(m_OmsMsgIcon.Right + c_Margin, m_OmsMsgIcon.Top+c_Margin ),
                              Width = c_WarningMsgWidth,
                              Height = c_WarningMsgHeight
                          };

            //Goto Button
            m_GotoLabel = new Label
            {
                Location = new Point(m_OmsMsgText.Right, m_OmsMsgIcon.Top + 3),
                Size = new Size(c_GotoIconWidth, c_GotoIconHeight),
                BackgroundImageLayout = ImageLayout.Center,
                BackgroundImage = DialogResource.ICO_PE_Goto.ToBitmap(),
                AccessibleName = "PmsGotoLink"
            };


            // The goto label was placed at the text label's right edge, 31 + 650 = 681, and 3
            // pixels below the icon top, so changing the text width or margin also moves the link.
            this.Controls.Add( m_OmsMsgText );
            this.Controls.Add( m_GotoLabel );

            //Attach the event handler( click button handler) to goto label.
            m_GotoLabel.Click += m_Gotobutton_Click;


            // Must run after the controls are created, because it writes the icon image and the
            // label text.
            SetHintForPmsNotConfigured();
        }

        /// <summary>
        /// Event handler for Goto link, on mouse click navigate to Project Device editor PMS page.
        /// </summary>
        private void m_Gotobutton_Click(object sender, EventArgs e)
        {
            // Each click builds a new navigator for the ParameterProtectionMenu page of the device
            // editor of this CPU and goes there within the panel's working context.
            m_CpuCommon.ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(m_CpuCommon.ConfigObject, c_MenuName, c_PreferedEditor).Goto(m_WorkingContext,null);
        }

        #endregion InfoPanel Methods

        #region Message Methods

        /// <summary>
        /// Method to indicate that PMS is not configured.
        /// </summary>
        private void SetHintForPmsNotConfigured()
        {
            // Called once from InitializeInfoPanel. The text is resolved with the culture current
            // at that moment, so a later culture change does not update the label.
            m_OmsMsgIcon.Image = new ImageResource(c_IconAssembly, c_IconType, c_WarningIcon).Bitmap();
            m_OmsMsgText.Text = m_WarningMessage.ToString(CultureInfo.CurrentCulture);
        }

        #endregion Message Methods

        /// <summary>
        /// Release resources, if disposing is true.
        /// </summary>
        /// <param name="disposing">true, if the managed and unmanaged resources are to be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Child controls are disposed and their fields set to null, so a second Dispose call
            // skips them.
            if (disposing)
            {
                if (m_OmsMsgIcon != null)
                {
                    m_OmsMsgIcon.Dispose();
                    m_OmsMsgIcon = null;
                }
                if (m_OmsMsgText != null)
                {
                    m_OmsMsgText.Dispose();
                    m_OmsMsgText = null;
                }
                if (m_GotoLabel != null)
                {
                    // The handler is detached before the label is disposed, which drops the
                    // label's reference back to this panel.
                    m_GotoLabel.Click -= m_Gotobutton_Click;
                    m_GotoLabel.Dispose();
                    m_GotoLabel = null;
                }

            }

            // Called in both cases so the base panel releases its own resources.
            base.Dispose(disposing);
        }
    }
}
