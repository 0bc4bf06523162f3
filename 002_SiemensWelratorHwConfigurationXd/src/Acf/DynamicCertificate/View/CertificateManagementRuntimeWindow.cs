/*
 * Builds a fixed-size modal dialog that warns about certificate management during runtime and
 * lists module names passed in by the caller. InitializeComponents creates each control through
 * small helpers that also store it in a field, fills in localized texts from
 * DynamicCertificateResources and places everything at absolute pixel positions. The OK button
 * closes the dialog with DialogResult.Yes and the reject button with Cancel. Dispose releases the
 * controls kept in fields.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.NCPaintSupport;
using Siemens.Automation.UI.Dpi;
using Label = Siemens.Automation.UI.Controls.Label;
using LinkLabel = Siemens.Automation.UI.Controls.LinkLabel;
using PictureBox = Siemens.Automation.UI.Controls.PictureBox;
using TextBox = Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View
{
    /// <summary>
    /// used to display the runtime scenario warning message
    /// </summary>
    internal class CertificateManagementRuntimeWindow : DialogWindow
    {
        private PictureBox m_InformationIcon;
        private Label m_InformationText;
        private Label m_CertificateMessageInfoText;
        private TextBox m_CertificateText;
        private TextBox m_ReadOnlyTextBox;
        private LinkLabel m_LinkLabel;
        private Label m_CertificateTextFour;

        /// <summary>
        /// Shown in the read-only box built in InitializeComponents, rendered with
        /// m_CurrentCulture.
        /// </summary>
        private readonly MultiLanguageString m_ModuleNames;
        private ITipInfoProvider m_TipProvider;
        /// <summary>
        /// Captured once when the window is created, so every text uses the culture that was
        /// current at that moment.
        /// </summary>
        private readonly System.Globalization.CultureInfo m_CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateManagementRuntimeWindow"/> class.
        /// </summary>
        /// <param name="multiLanguageString">module parameter details</param>
        internal CertificateManagementRuntimeWindow(MultiLanguageString multiLanguageString)
        {
            this.m_ModuleNames = multiLanguageString;
            InitializeComponents();
        }

        /// <summary>
        /// Initializes all the compoenets of runtime warning message
        /// </summary>
        private void InitializeComponents()
        {
            // Layout stays suspended until ResumeLayout at the end, so the many size and position
            // changes are not laid out one at a time.
            this.SuspendLayout();
            // The scaling settings are applied before the fixed widths, heights and locations
            // below are assigned.
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            base.Text = new MultiLanguageString(nameof(DynamicCertificateResources.UpdateCertificateManagementduringruntimeheader), typeof(DynamicCertificateResources)).ToString(m_CurrentCulture);
            // The lowest control, block four at y 310 with height 55, ends at y 365 inside this
            // 450-pixel height.
            this.Width = 500;
            this.Height = 450;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.ShowAcknowledgeArea = true;

            SetButtonContent();
            WarningMessageIcon();
            // This must run after WarningMessageIcon, because the label is placed from the icon's
            // Right and Top. Left 15 plus width 35 gives Right 50, and adding 15 puts the label at
            // x 65, the same left edge as the blocks below.
            Label warningInfo = WarningMessageInfo(m_InformationIcon);
            warningInfo.Text = new MultiLanguageString(nameof(DynamicCertificateResources.UpdateCertificateManagementduringruntimeTitel), typeof(DynamicCertificateResources)).ToString(m_CurrentCulture);
            warningInfo.ForeColor = Color.Black;
            // Replaces the label's font with a 10-point bold font of the same family for the
            // heading.
            warningInfo.Font = new Font(warningInfo.Font.FontFamily, 10, FontStyle.Bold);
            var certificateMessageInfo = CertificateMessageInfoBlockOne();
            certificateMessageInfo.Text = new MultiLanguageString(nameof(DynamicCertificateResources.UpdateCertificateManagementduringruntimeinfo), typeof(DynamicCertificateResources)).ToString(m_CurrentCulture);
            // The return value is not used. The call stores the text box in m_CertificateText,
            // which the next line fills, so the two lines must stay in this order.
            ReferencedCertMgmtDuringRuntime();
            m_CertificateText.Text = new MultiLanguageString(nameof(DynamicCertificateResources.ReferencedCertificateManagementduringruntimeinfo), typeof(DynamicCertificateResources)).ToString(m_CurrentCulture);
            Label certificateMessageInfoFour = ReferencedCertificateManagementDuringRuntimeInfoBlockFour();
            certificateMessageInfoFour.Text = new MultiLanguageString(nameof(DynamicCertificateResources.ReferencedCertificateManagementduringruntimeinfour), typeof(DynamicCertificateResources)).ToString(m_CurrentCulture);
            // The icon was already added inside WarningMessageIcon, so it is not added again here.
            Controls.Add(m_CertificateText);
            Controls.Add(certificateMessageInfo);
            Controls.Add(warningInfo);
            Controls.Add(certificateMessageInfoFour);

            // Module names sit in a read-only multiline box from y 120 to 195, above the
            // referenced-certificate text at y 210. TabStop false leaves it out of the Tab order.
            this.m_ReadOnlyTextBox = new TextBox
            {
                ReadOnly = true,
                Multiline = true,
                Width = 400,
                Height = 75,
                Location = new Point(70, 120),
                Text = m_ModuleNames.ToString(m_CurrentCulture),
                TabStop = false
            };
            // The help target string is stored in LinkLabelData, and the label is registered with
            // the tip provider created just below. Its text is fixed English, not a resource.
            this.m_LinkLabel = new LinkLabel
            {
                LinkLabelData = (object)"oh-hlp:HWCConf34/3",
                Text = "Click help for details.",
                AutoSize = true,
                Location = new Point(65, 275),
                LinkColor = Color.Blue,
                Width = 300,
                Height = 55,
                TabStop = false
            };
            this.m_TipProvider = TipInfoProviderFactory.Create();
            this.m_TipProvider.Register(m_LinkLabel);
            this.Controls.Add(this.m_LinkLabel);
            this.Controls.Add(this.m_ReadOnlyTextBox);

            // This must run after WarningMessageIcon has created m_InformationIcon; called
            // earlier, it would throw NullReferenceException.
            AssignImage();
            base.ResumeLayout();
        }

        /// <summary>
        /// Initializes certificate text (block Four)
        /// </summary>
        /// <returns>Certificate message information</returns>
        private Label ReferencedCertificateManagementDuringRuntimeInfoBlockFour()
        {
            // Bottom block, from y 310 to 365, below the help link at y 275.
            this.m_CertificateTextFour = new Label
            {
                AccessibleName = "m_CertificateTextFour",
                LabelLines = LabelLine.MultiLine,
                Location = new Point(65, 310),
                Width = 420,
                Height = 55
            };
            return this.m_CertificateTextFour;
        }

        /// <summary>
        /// To Set the content in the text box referenced certificate management during runtime
        /// </summary>
        /// <returns>text box control</returns>
        private TextBox ReferencedCertMgmtDuringRuntime()
        {
            // A read-only multiline text box with no border and the form's back color, so it reads
            // like a label while its text stays selectable.
            this.m_CertificateText = new TextBox
            {
                AccessibleName = "m_CertificateText",
                Location = new Point(65, 210),
                Width = 400,
                Height = 65,
                ReadOnly = true,
                BorderColor = this.BackColor,
                BackColor = this.BackColor,
                Multiline = true,
                BorderWidth = new BorderWidth(0, 0, 0, 0),
                TabStop = false
            };
            return this.m_CertificateText;
        }

        /// <summary>
        /// To Set the content in the certificate management icon of the warning message
        /// </summary>
        private void WarningMessageIcon()
        {
            // The bitmap set later in AssignImage is stretched to this 35 by 35 box.
            this.m_InformationIcon = new PictureBox
            {
                AccessibleName = "PMSHintPictureBox",
                Size = new Size(35, 35),
                Left = 15,
                Top = 15,
                SizeMode = PictureBoxSizeMode.StretchImage,
                TabStop = false
            };
            this.Controls.Add(m_InformationIcon);
        }

        /// <summary>
        /// To Set the content in the warning message section
        /// </summary>
        /// <param name="informationIcon">warning icon</param>
        /// <returns>warning message information</returns>
        private Label WarningMessageInfo(Control informationIcon)
        {
            // At x 65, a width of 430 ends at 495, just inside the 500-pixel window width.
            this.m_InformationText = new Label
            {
                AccessibleName = "PMSHintText",
                LabelLines = LabelLine.MultiLine,
                Location = new Point(informationIcon.Right + 15, informationIcon.Top),
                Width = 430,
                Height = 45,
            };
            return this.m_InformationText;
        }

        /// <summary>
        /// certifiate message information block
        /// </summary>
        /// <returns>certificate message information</returns>
        private Label CertificateMessageInfoBlockOne()
        {
            this.m_CertificateMessageInfoText = new Label
            {
                AccessibleName = "CertificateMessageInfo",
                LabelLines = LabelLine.MultiLine,
                Location = new Point(65, 80),
                Width = 440,
                Height = 55,
            };
            return this.m_CertificateMessageInfoText;
        }

        /// <summary>
        /// configures the message box buttons ok, cancel
        /// </summary>
        private void SetButtonContent()
        {
            // OK ends the dialog with Yes rather than OK, so callers must compare against
            // DialogResult.Yes.
            OkButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            OkButton.Enabled = true;
            OkButton.AccessibleName = "m_YesButton";

            RejectButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;

            // AcceptButton and CancelButton make Enter and Esc produce the same results as the two
            // buttons.
            this.AcceptButton = OkButton;
            this.CancelButton = RejectButton;

            ToolTipInfo okButtonToolTip = new ToolTipInfo(DynamicCertificateResources.OkButtonToolTip, string.Empty);
            okButtonToolTip.SetToolTip(OkButton);

            ToolTipInfo cancelButtonToolTip = new ToolTipInfo(DynamicCertificateResources.CancelButtonToolTip, string.Empty);
            cancelButtonToolTip.SetToolTip(RejectButton);
        }

        /// <summary>
        /// Assiging the specific image to the resource
        /// </summary>
        private void AssignImage()
        {
            this.m_InformationIcon.Image = new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_InfoWarning").Bitmap();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="CertificateManagementRuntimeWindow"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The controls are released only on an explicit Dispose. The null-conditional calls
            // cover fields that were never assigned if construction stopped early.
            if (disposing)
            {
                this.m_InformationIcon?.Dispose();
                this.m_InformationText?.Dispose();
                this.m_CertificateMessageInfoText?.Dispose();
                this.m_CertificateText?.Dispose();
                this.m_CertificateTextFour?.Dispose();
                this.m_ReadOnlyTextBox?.Dispose();
                this.m_LinkLabel?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
