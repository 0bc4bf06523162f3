namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    partial class ParameterInstanceOptions
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterInstanceOptions));
            Siemens.Automation.UI.Theming.Theme theme = Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();
            this.descriptionRichTextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.headerLabel = new Siemens.Automation.UI.Controls.Label();
            this.nameLabel = new Siemens.Automation.UI.Controls.Label();
            this.moreLinkLabel = new Siemens.Automation.UI.Controls.LinkLabel();
            this.parameterNameTextBox = new Siemens.Automation.UI.Controls.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionRichTextBox)).BeginInit();
            this.SuspendLayout();
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            // 
            // descriptionRichTextBox
            // 
            resources.ApplyResources(this.descriptionRichTextBox, "descriptionRichTextBox");
            this.descriptionRichTextBox.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
            this.descriptionRichTextBox.Multiline = true;
            this.descriptionRichTextBox.WordWrap = true;
            this.descriptionRichTextBox.DisplayContextMenu = false;
            this.descriptionRichTextBox.Name = "descriptionRichTextBox";
            this.descriptionRichTextBox.ReadOnly = true;
            this.descriptionRichTextBox.TabStop = false;
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // moreLinkLabel
            // 
            resources.ApplyResources(this.moreLinkLabel, "moreLinkLabel");
            this.moreLinkLabel.Name = "moreLinkLabel";
            this.moreLinkLabel.TabStop = true;
            this.moreLinkLabel.Theme = theme;
            // 
            // parameterNameTextBox
            // 
            this.parameterNameTextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.parameterNameTextBox, "parameterNameTextBox");
            this.parameterNameTextBox.MultiLanguageText = null;
            this.parameterNameTextBox.Name = "parameterNameComboBox";
            this.parameterNameTextBox.PromptText = null;
            this.parameterNameTextBox.ShowPromptText = false;
            this.parameterNameTextBox.ShowUnitText = false;
            this.parameterNameTextBox.UnitText = null;
            // 
            // ParameterInstanceOptions
            // 
            this.Controls.Add(this.parameterNameTextBox);
            this.Controls.Add(this.moreLinkLabel);
            this.Controls.Add(this.descriptionRichTextBox);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.headerLabel);
            this.Name = "ParameterInstanceOptions";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.descriptionRichTextBox)).EndInit();
            this.ResumeLayout(false);
        }

        private Siemens.Automation.UI.Controls.TextBox descriptionRichTextBox;
        private Siemens.Automation.UI.Controls.Label headerLabel;
        private Siemens.Automation.UI.Controls.Label nameLabel;
        private Siemens.Automation.UI.Controls.LinkLabel moreLinkLabel;
        private Siemens.Automation.UI.Controls.TextBox parameterNameTextBox;
    }
}
