/*
 * Builds a fixed-size grey panel showing two stacked labels whose localized texts are looked up by
 * resource key and this type.
 */
namespace Siemens.Welrator.Safety.UI.Controls
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Dpi;

    /// <summary>
    /// User control, which displays a failsafe empty leaf.
    /// </summary>
    internal class FailsafeEmptyLeaf : UserControl
    {
        private Label m_HeaderLabel;
        private Label m_BodyLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeEmptyLeaf"/> class.
        /// </summary>
        public FailsafeEmptyLeaf()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Layout stays suspended until the DPI scaling settings are applied, and then resumes
        /// without forcing an immediate relayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_HeaderLabel = new Label();
            this.m_BodyLabel = new Label();
            this.SuspendLayout();

            // m_BodyLabel
            this.m_BodyLabel.Location = new System.Drawing.Point(13, 12);
            this.m_BodyLabel.Size = new System.Drawing.Size(716, 24);
            this.m_BodyLabel.Font = this.Theme.Font.DialogHeadlineLV1;
            this.m_BodyLabel.MultiLanguageText = new MultiLanguageString("HeadingGlobal", typeof(FailsafeEmptyLeaf));
            this.m_BodyLabel.Name = "m_BodyLabel";
            this.m_BodyLabel.TabIndex = 1;
            this.m_BodyLabel.UseCompatibleTextRendering = true;

            // m_HeaderLabel
            this.m_HeaderLabel.Location = new System.Drawing.Point(13, 40);
            this.m_HeaderLabel.Size = new System.Drawing.Size(716, 48);
            this.m_HeaderLabel.LabelLines = LabelLine.None;
            this.m_HeaderLabel.MultiLanguageText = new MultiLanguageString("HeadingInformation", typeof(FailsafeEmptyLeaf));
            this.m_HeaderLabel.Name = "m_HeaderLabel";
            this.m_HeaderLabel.TabIndex = 1;
            this.m_HeaderLabel.UseCompatibleTextRendering = true;

            // FailsafeEmptyLeaf
            this.Size = new System.Drawing.Size(740, 137);
            this.BackColor = System.Drawing.Color.FromArgb(234, 234, 234);
            this.Controls.Add(this.m_BodyLabel);
            this.Controls.Add(this.m_HeaderLabel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FailsafeEmptyLeaf";
            this.Padding = new System.Windows.Forms.Padding(12);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            this.ResumeLayout(false);
        }
    }
}
