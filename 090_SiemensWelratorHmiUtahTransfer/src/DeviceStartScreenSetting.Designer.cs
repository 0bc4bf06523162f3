namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public partial class DeviceStartScreenSetting
    {
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button showFromHMIButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button resetDefaultButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button rotateFlipButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button rotateMirrorButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button rotate90CCButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button rotate90CButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button filePathButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button stretchButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button zoomButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel startScreenSettingGroupBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label filePathLabel;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel previewPictureBackground;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox displayAreaPictureBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox previewPictureBox;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox filePathTextBox;
        private OnlineSettingInfoBlock onlineSettingInfoBlock;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceStartScreenSetting));
            this.startScreenSettingGroupBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.resetDefaultButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.onlineSettingInfoBlock = new OnlineSettingInfoBlock();
            this.zoomButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.stretchButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.rotateFlipButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.rotateMirrorButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.rotate90CCButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.showFromHMIButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.rotate90CButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.previewPictureBackground = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.previewPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.displayAreaPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.filePathButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.filePathTextBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            this.filePathLabel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.startScreenSettingGroupBox.SuspendLayout();
            this.previewPictureBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.previewPictureBox).BeginInit();
            this.previewPictureBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.displayAreaPictureBox).BeginInit();
            this.SuspendLayout();
            //
            // startScreenSettingGroupBox
            //
            resources.ApplyResources(this.startScreenSettingGroupBox, "startScreenSettingGroupBox");
            this.startScreenSettingGroupBox.AutoHeight = false;
            this.startScreenSettingGroupBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.startScreenSettingGroupBox.Controls.Add(this.resetDefaultButton);
            this.startScreenSettingGroupBox.Controls.Add(this.onlineSettingInfoBlock);
            this.startScreenSettingGroupBox.Controls.Add(this.zoomButton);
            this.startScreenSettingGroupBox.Controls.Add(this.stretchButton);
            this.startScreenSettingGroupBox.Controls.Add(this.rotateFlipButton);
            this.startScreenSettingGroupBox.Controls.Add(this.rotateMirrorButton);
            this.startScreenSettingGroupBox.Controls.Add(this.rotate90CCButton);
            this.startScreenSettingGroupBox.Controls.Add(this.showFromHMIButton);
            this.startScreenSettingGroupBox.Controls.Add(this.rotate90CButton);
            this.startScreenSettingGroupBox.Controls.Add(this.previewPictureBackground);
            this.startScreenSettingGroupBox.Controls.Add(this.filePathButton);
            this.startScreenSettingGroupBox.Controls.Add(this.filePathTextBox);
            this.startScreenSettingGroupBox.Controls.Add(this.filePathLabel);
            this.startScreenSettingGroupBox.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.Header;
            this.startScreenSettingGroupBox.Name = "startScreenSettingGroupBox";
            this.startScreenSettingGroupBox.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
            this.startScreenSettingGroupBox.TitleVisible = true;
            //
            // resetDefaultButton
            //
            resources.ApplyResources(this.resetDefaultButton, "resetDefaultButton");
            this.resetDefaultButton.IsSelectable = true;
            this.resetDefaultButton.Name = "resetDefaultButton";
            this.resetDefaultButton.UseVisualStyleBackColor = true;
            //
            // onlineSettingInfoBlock
            //
            resources.ApplyResources(this.onlineSettingInfoBlock, "onlineSettingInfoBlock");
            this.onlineSettingInfoBlock.Name = "onlineSettingInfoBlock";
            //
            // zoomButton
            //
            resources.ApplyResources(this.zoomButton, "zoomButton");
            this.zoomButton.IsSelectable = true;
            this.zoomButton.Name = "zoomButton";
            this.zoomButton.Tag = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.zoomButton.UseVisualStyleBackColor = true;
            //
            // stretchButton
            //
            resources.ApplyResources(this.stretchButton, "stretchButton");
            this.stretchButton.IsSelectable = true;
            this.stretchButton.Name = "stretchButton";
            this.stretchButton.Tag = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.stretchButton.UseVisualStyleBackColor = true;
            //
            // rotateFlipButton
            //
            resources.ApplyResources(this.rotateFlipButton, "rotateFlipButton");
            this.rotateFlipButton.IsSelectable = true;
            this.rotateFlipButton.Name = "rotateFlipButton";
            this.rotateFlipButton.Tag = System.Drawing.RotateFlipType.RotateNoneFlipY;
            this.rotateFlipButton.UseVisualStyleBackColor = true;
            //
            // rotateMirrorButton
            //
            resources.ApplyResources(this.rotateMirrorButton, "rotateMirrorButton");
            this.rotateMirrorButton.IsSelectable = true;
            this.rotateMirrorButton.Name = "rotateMirrorButton";
            this.rotateMirrorButton.Tag = System.Drawing.RotateFlipType.RotateNoneFlipX;
            this.rotateMirrorButton.UseVisualStyleBackColor = true;
            //
            // rotate90CCButton
            //
            resources.ApplyResources(this.rotate90CCButton, "rotate90CCButton");
            this.rotate90CCButton.IsSelectable = true;
            this.rotate90CCButton.Name = "rotate90CCButton";
            this.rotate90CCButton.Tag = System.Drawing.RotateFlipType.Rotate270FlipNone;
            this.rotate90CCButton.UseVisualStyleBackColor = true;
            //
            // showFromHMIButton
            //
            resources.ApplyResources(this.showFromHMIButton, "showFromHMIButton");
            this.showFromHMIButton.IsSelectable = true;
            this.showFromHMIButton.Name = "showFromHMIButton";
            this.showFromHMIButton.UseVisualStyleBackColor = true;
            this.showFromHMIButton.Click += new System.EventHandler(this.ShowFromHMIButton_Click);
            //
            // rotate90CButton
            //
            resources.ApplyResources(this.rotate90CButton, "rotate90CButton");
            this.rotate90CButton.IsSelectable = true;
            this.rotate90CButton.Name = "rotate90CButton";
            this.rotate90CButton.Tag = System.Drawing.RotateFlipType.Rotate90FlipNone;
            this.rotate90CButton.UseVisualStyleBackColor = true;
            //
            // previewPictureBackground
            //
            resources.ApplyResources(this.previewPictureBackground, "previewPictureBackground");
            this.previewPictureBackground.BackColor = System.Drawing.SystemColors.Control;
            this.previewPictureBackground.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.previewPictureBackground.Controls.Add(this.previewPictureBox);
            this.previewPictureBackground.Name = "previewPictureBackground";
            //
            // previewPictureBox
            //
            resources.ApplyResources(this.previewPictureBox, "previewPictureBox");
            this.previewPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.previewPictureBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.previewPictureBox.Controls.Add(this.displayAreaPictureBox);
            this.previewPictureBox.Name = "previewPictureBox";
            this.previewPictureBox.TabStop = false;
            //
            // displayAreaPictureBox
            //
            this.displayAreaPictureBox.BackColor = System.Drawing.Color.FromArgb(77, 77, 77);
            this.displayAreaPictureBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.displayAreaPictureBox, "displayAreaPictureBox");
            this.displayAreaPictureBox.Name = "displayAreaPictureBox";
            this.displayAreaPictureBox.TabStop = false;
            //
            // filePathButton
            //
            resources.ApplyResources(this.filePathButton, "filePathButton");
            this.filePathButton.IsSelectable = true;
            this.filePathButton.Name = "filePathButton";
            this.filePathButton.UseVisualStyleBackColor = true;
            //
            // filePathTextBox
            //
            resources.ApplyResources(this.filePathTextBox, "filePathTextBox");
            this.filePathTextBox.FinishProvider = null;
            this.filePathTextBox.Name = "filePathTextBox";
            this.filePathTextBox.ReadOnly = true;
            this.filePathTextBox.SolutionProvider = null;
            this.filePathTextBox.UserInputConstraints = null;
            //
            // filePathLabel
            //
            resources.ApplyResources(this.filePathLabel, "filePathLabel");
            this.filePathLabel.Image = null;
            this.filePathLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.filePathLabel.ImageIndex = 0;
            this.filePathLabel.Name = "filePathLabel";
            this.filePathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // DeviceStartScreenSetting
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.startScreenSettingGroupBox);
            this.DoubleBuffered = true;
            this.Name = "DeviceStartScreenSetting";
            resources.ApplyResources(this, "$this");
            this.startScreenSettingGroupBox.ResumeLayout(false);
            this.startScreenSettingGroupBox.PerformLayout();
            this.previewPictureBackground.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.previewPictureBox).EndInit();
            this.previewPictureBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.displayAreaPictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }
}
