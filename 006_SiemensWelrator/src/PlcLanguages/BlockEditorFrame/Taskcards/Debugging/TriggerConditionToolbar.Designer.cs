namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    partial class TriggerConditionToolbar
    {
        private System.ComponentModel.IContainer components;
        private Siemens.Automation.UI.Controls.Label m_CallPathLabel;
        private Siemens.Automation.UI.Controls.ToolTipInfo m_ToolTipInfo;
        private Siemens.Automation.UI.Controls.IconicButton m_ChangeButton;
        private TriggerPictureBox m_OnlineStatusIndicator;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerConditionToolbar));
            this.m_CallPathLabel = new Siemens.Automation.UI.Controls.Label();
            this.m_ChangeButton = new Siemens.Automation.UI.Controls.IconicButton();
            this.m_ToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
            this.m_OnlineStatusIndicator = new TriggerPictureBox();
            this.InitOnlineStatusIndicatorImages();
            this.SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            // 
            // m_CallPathLabel
            // 
            resources.ApplyResources(this.m_CallPathLabel, "m_CallPathLabel");
            this.m_CallPathLabel.LabelLines = Siemens.Automation.UI.Controls.LabelLine.SingleLineEllipsis;
            this.m_CallPathLabel.Name = "m_CallPathLabel";
            this.m_CallPathLabel.Size = new System.Drawing.Size(756, 20);
            this.m_CallPathLabel.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
            // 
            // m_ChangeButton
            // 
            resources.ApplyResources(this.m_ChangeButton, "m_ChangeButton");
            this.m_ChangeButton.ButtonLayout = Siemens.Automation.UI.Controls.IconicButtonLayout.IconOnly;
            this.m_ChangeButton.EnableAutoPreselect = true;
            this.m_ChangeButton.Name = "m_ChangeButton";
            this.m_ChangeButton.Location = new System.Drawing.Point(808, 1);
            this.m_ChangeButton.Size = new System.Drawing.Size(20, 20);
            this.m_ChangeButton.Click += new System.EventHandler(this.m_ChangeButton_Click);
            // 
            // m_ToolTipInfo
            // 
            this.m_ToolTipInfo.AccessibleName = "";
            this.m_ToolTipInfo.IsCellTip = false;
            // 
            // m_OnlineStatusIndicator
            // 
            this.m_OnlineStatusIndicator.Location = new System.Drawing.Point(759, 4);
            this.m_OnlineStatusIndicator.Active = false;
            this.m_OnlineStatusIndicator.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_OnlineStatusIndicator.Size = new System.Drawing.Size(59, 15);
            this.m_OnlineStatusIndicator.AutoSize = true;
            // 
            // TriggerConditionToolbar
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_ChangeButton);
            this.Controls.Add(this.m_CallPathLabel);
            this.Controls.Add(this.m_OnlineStatusIndicator);
            this.Name = "TriggerConditionToolbar";
            this.Size = new System.Drawing.Size(829, 22);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
