using System;

using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
    partial class NewTOControl
    {
        #region Code here
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    DisposeControl();
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    m_ImageResourceManager.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewTOControl));
            this.paletteDetails = new Siemens.Automation.UI.Controls.Palette();
            this.panelChild = new Siemens.Automation.UI.Controls.Panel();
            this.textBoxUserID = new Siemens.Automation.UI.Controls.TextBox();
            this.textBoxFamily = new Siemens.Automation.UI.Controls.TextBox();
            this.labelHeaderUserID = new Siemens.Automation.UI.Controls.Label();
            this.labelHeaderFamily = new Siemens.Automation.UI.Controls.Label();
            this.textBoxAuthor = new Siemens.Automation.UI.Controls.TextBox();
            this.textBoxVersion = new Siemens.Automation.UI.Controls.TextBox();
            this.labelHeaderAuthor = new Siemens.Automation.UI.Controls.Label();
            this.labelHeaderVersion = new Siemens.Automation.UI.Controls.Label();
            this.textBoxComment = new Siemens.Automation.UI.Controls.TextBox();
            this.labelComment = new Siemens.Automation.UI.Controls.Label();
            this.textBoxTitle = new Siemens.Automation.UI.Controls.TextBox();
            this.labelTitle = new Siemens.Automation.UI.Controls.Label();
            this.panelName = new Siemens.Automation.UI.Controls.Panel();
            this.textBoxName = new Siemens.Automation.UI.Controls.TextBox();
            this.labelName = new Siemens.Automation.UI.Controls.Label();
            this.panelTypeSelector = new Siemens.Automation.UI.Controls.Panel();
            this.panelRelatedObjectSelection = new Siemens.Automation.UI.Controls.Panel();
            this.panelScrollerTypeSelector = new Siemens.Automation.UI.Controls.Panel();
            this.groupBoxTypeSelector = new Siemens.Automation.UI.Controls.GroupBox();
            this.groupBoxTypeDetails = new Siemens.Automation.UI.Controls.GroupBox();
            this.panelButtons = new Siemens.Automation.UI.Controls.Panel();
            this.checkBoxOpenEditor = new Siemens.Automation.UI.Controls.CheckBox();
            this.buttonCancel = new Siemens.Automation.UI.Controls.Button();
            this.buttonOK = new Siemens.Automation.UI.Controls.Button();
            this.paletteDetails.SuspendLayout();

            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(paletteDetails);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(paletteDetails);

            this.panelChild.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxUserID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFamily)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxAuthor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxComment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxTitle)).BeginInit();
            this.panelName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxName)).BeginInit();
            this.panelTypeSelector.SuspendLayout();
            this.panelRelatedObjectSelection.SuspendLayout();
            this.groupBoxTypeSelector.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // paletteDetails
            // 
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);

            resources.ApplyResources(this.paletteDetails, "paletteDetails");
            this.paletteDetails.ChildContainer = this.panelChild;
            this.paletteDetails.Controls.Add(this.panelChild);
            this.paletteDetails.ExtraControl = null;
            this.paletteDetails.FloatControl = null;
            this.paletteDetails.Name = "paletteDetails";
            this.paletteDetails.StatusIcon = null;
            this.paletteDetails.StatusText = "";
            // 
            // panelChild
            // 
            this.panelChild.AllowDrop = true;
            resources.ApplyResources(this.panelChild, "panelChild");
            this.panelChild.Controls.Add(this.textBoxUserID);
            this.panelChild.Controls.Add(this.textBoxFamily);
            this.panelChild.Controls.Add(this.labelHeaderUserID);
            this.panelChild.Controls.Add(this.labelHeaderFamily);
            this.panelChild.Controls.Add(this.textBoxAuthor);
            this.panelChild.Controls.Add(this.textBoxVersion);
            this.panelChild.Controls.Add(this.labelHeaderAuthor);
            this.panelChild.Controls.Add(this.labelHeaderVersion);
            this.panelChild.Controls.Add(this.textBoxComment);
            this.panelChild.Controls.Add(this.labelComment);
            this.panelChild.Controls.Add(this.textBoxTitle);
            this.panelChild.Controls.Add(this.labelTitle);
            this.panelChild.Name = "panelChild";
            // 
            // textBoxUserID
            // 
            this.textBoxUserID.AllowDrop = true;
            this.textBoxUserID.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxUserID, "textBoxUserID");
            this.textBoxUserID.Name = "textBoxUserID";
            this.textBoxUserID.PromptText = null;
            this.textBoxUserID.ShouldValidateValue = true;
            this.textBoxUserID.ShowPromptText = false;
            this.textBoxUserID.ShowUnitText = false;
            this.textBoxUserID.UnitText = null;
            // 
            // textBoxFamily
            // 
            this.textBoxFamily.AllowDrop = true;
            this.textBoxFamily.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxFamily, "textBoxFamily");
            this.textBoxFamily.Name = "textBoxFamily";
            this.textBoxFamily.PromptText = null;
            this.textBoxFamily.ShouldValidateValue = true;
            this.textBoxFamily.ShowPromptText = false;
            this.textBoxFamily.ShowUnitText = false;
            this.textBoxFamily.UnitText = null;
            // 
            // labelHeaderUserID
            // 
            resources.ApplyResources(this.labelHeaderUserID, "labelHeaderUserID");
            this.labelHeaderUserID.Name = "labelHeaderUserID";
            // 
            // labelHeaderFamily
            // 
            resources.ApplyResources(this.labelHeaderFamily, "labelHeaderFamily");
            this.labelHeaderFamily.Name = "labelHeaderFamily";
            // 
            // textBoxAuthor
            // 
            this.textBoxAuthor.AllowDrop = true;
            this.textBoxAuthor.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.PromptText = null;
            this.textBoxAuthor.ShouldValidateValue = true;
            this.textBoxAuthor.ShowPromptText = false;
            this.textBoxAuthor.ShowUnitText = false;
            this.textBoxAuthor.UnitText = null;
            // 
            // textBoxVersion
            // 
            this.textBoxVersion.AllowDrop = true;
            this.textBoxVersion.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.PromptText = null;
            this.textBoxVersion.ShouldValidateValue = true;
            this.textBoxVersion.ShowPromptText = false;
            this.textBoxVersion.ShowUnitText = false;
            this.textBoxVersion.UnitText = null;
            // 
            // labelHeaderAuthor
            // 
            resources.ApplyResources(this.labelHeaderAuthor, "labelHeaderAuthor");
            this.labelHeaderAuthor.Name = "labelHeaderAuthor";
            // 
            // labelHeaderVersion
            // 
            resources.ApplyResources(this.labelHeaderVersion, "labelHeaderVersion");
            this.labelHeaderVersion.Name = "labelHeaderVersion";
            // 
            // textBoxComment
            // 
            this.textBoxComment.AllowDrop = true;
            this.textBoxComment.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxComment, "textBoxComment");
            this.textBoxComment.Name = "textBoxComment";
            this.textBoxComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxComment.PromptText = null;
            this.textBoxComment.ShouldValidateValue = true;
            this.textBoxComment.ShowPromptText = false;
            this.textBoxComment.ShowUnitText = false;
            this.textBoxComment.UnitText = null;
            // 
            // labelComment
            // 
            resources.ApplyResources(this.labelComment, "labelComment");
            this.labelComment.Name = "labelComment";
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.AllowDrop = true;
            this.textBoxTitle.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.PromptText = null;
            this.textBoxTitle.ShouldValidateValue = true;
            this.textBoxTitle.ShowPromptText = false;
            this.textBoxTitle.ShowUnitText = false;
            this.textBoxTitle.UnitText = null;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // panelName
            // 
            this.panelName.AllowDrop = true;
            resources.ApplyResources(this.panelName, "panelName");
            this.panelName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelName.Controls.Add(this.textBoxName);
            this.panelName.Controls.Add(this.labelName);
            this.panelName.Name = "panelName";
            // 
            // textBoxName
            // 
            this.textBoxName.AllowDrop = true;
            this.textBoxName.DisplayContextMenu = true;
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.PromptText = null;
            this.textBoxName.ShouldValidateValue = true;
            this.textBoxName.ShowPromptText = false;
            this.textBoxName.ShowUnitText = false;
            this.textBoxName.UnitText = null;
            this.textBoxName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxName_KeyDown);
            this.textBoxName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxName_KeyUp);
            this.textBoxName.Leave += new System.EventHandler(this.textBoxName_Leave);
            this.textBoxName.GotFocus += new System.EventHandler(this.textBoxName_GotFocus);
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // panelTypeSelector
            // 
            this.panelTypeSelector.AllowDrop = true;
            resources.ApplyResources(this.panelTypeSelector, "panelTypeSelector");
            this.panelTypeSelector.Controls.Add(this.groupBoxTypeSelector);
            this.panelTypeSelector.Controls.Add(this.groupBoxTypeDetails);
            this.panelTypeSelector.Name = "panelTypeSelector";
            // 
            // panelRelatedObjectSelection
            // 
            this.panelRelatedObjectSelection.AllowDrop = true;
            resources.ApplyResources(this.panelRelatedObjectSelection, "panelRelatedObjectSelection");
            this.panelRelatedObjectSelection.Name = "panelRelatedObjectSelection";
            this.panelRelatedObjectSelection.TabIndex = 0;
            // 
            // groupBoxTypeSelector
            // 
            this.groupBoxTypeSelector.AllowDrop = true;
            this.groupBoxTypeSelector.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            resources.ApplyResources(this.groupBoxTypeSelector, "groupBoxTypeSelector");
            this.groupBoxTypeSelector.Name = "groupBoxTypeSelector";
            this.groupBoxTypeSelector.Controls.Add(this.panelScrollerTypeSelector);

            this.groupBoxTypeSelector.Margin = new System.Windows.Forms.Padding(0);
            // 
            // panelScrollerTypeSelector
            // 
            this.panelScrollerTypeSelector.AllowDrop = true;
            this.panelScrollerTypeSelector.AutoScroll = true;
            this.panelScrollerTypeSelector.Location = new System.Drawing.Point(3, 13);
            this.panelScrollerTypeSelector.Size = new System.Drawing.Size(142, 420);
            this.panelScrollerTypeSelector.Name = "panelScrollerTypeSelector";
            // 
            // groupBoxTypeDetails
            // 
            this.groupBoxTypeDetails.AllowDrop = true;
            this.groupBoxTypeDetails.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            resources.ApplyResources(this.groupBoxTypeDetails, "groupBoxTypeDetails");
            this.groupBoxTypeDetails.Name = "groupBoxTypeDetails";
            // 
            // panelButtons
            // 
            this.panelButtons.AllowDrop = true;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.checkBoxOpenEditor);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Name = "panelButtons";
            // 
            // checkBoxOpenEditor
            // 
            resources.ApplyResources(this.checkBoxOpenEditor, "checkBoxOpenEditor");
            this.checkBoxOpenEditor.AreaRectangle = new System.Drawing.Rectangle(0, 0, 328, 18);
            this.checkBoxOpenEditor.LabelLines = Siemens.Automation.UI.Controls.LabelLine.DoubleLine;
            this.checkBoxOpenEditor.Name = "checkBoxOpenEditor";
            this.checkBoxOpenEditor.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // NewToControlEx
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelName);
            this.Controls.Add(this.panelTypeSelector);
            this.Controls.Add(this.paletteDetails);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelRelatedObjectSelection);
            this.DoubleBuffered = true;
            this.Name = "NewToControlEx";
            this.paletteDetails.ResumeLayout(false);
            this.panelChild.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxUserID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFamily)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxAuthor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxComment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxTitle)).EndInit();
            this.panelName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxName)).EndInit();
            this.panelTypeSelector.ResumeLayout(false);
            this.panelRelatedObjectSelection.ResumeLayout(false);
            this.groupBoxTypeSelector.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Code here

        #region Declaration of private members
        internal class TechnologyButtonData
        {
            public string TechCategory { get; set; }
            public int TabIndex { get; set; }
            public string Icon { get; set; }
            public string Label { get; set; }
            public string ToolTip { get; set; }
            public string Cascaded { get; set; }
            
            public bool IsSharedTO { get; set; }
            public string Type { get; set; }
            public string TypePostfix { get; set; }
            public string Description { get; set; }

            public string Version { get; set; }
            public string Author { get; set; }
            public string Family { get; set; }
            public string UserDefindedID { get; set; }
            public string Language { get; set; }

            public string ResourceAssembly { get; set; }
            public string ResourceNamespace { get; set; }

            public Siemens.Automation.UI.Controls.IconicButton Button { get; set; }
        }

        internal static class Constants
        {
            public const string CommandIdCreateToDataBlock = "IECPL.TechnologicalObject.NewTOControl.CreateTODataBlock";
            public const string Parent = "Parent";
            public const string Name = "Name";
            public const string Number = "Number";
            public const string LibraryType = "LibraryType";
            public const string ProgrammingLanguage = "ProgrammingLanguage";
            public const string BlockParameter = "BlockParameter";
        }

        private System.ComponentModel.IContainer components;

        private Siemens.Automation.UI.Controls.Panel panelName;
        private Siemens.Automation.UI.Controls.TextBox textBoxName;
        private Siemens.Automation.UI.Controls.Label labelName;
        private Siemens.Automation.UI.Controls.Panel panelTypeSelector;

        private Siemens.Automation.UI.Controls.Panel panelRelatedObjectSelection;
        private Siemens.Automation.UI.Controls.Palette paletteDetails;
        private Siemens.Automation.UI.Controls.Panel panelChild;
        private Siemens.Automation.UI.Controls.TextBox textBoxUserID;
        private Siemens.Automation.UI.Controls.TextBox textBoxFamily;
        private Siemens.Automation.UI.Controls.Label labelHeaderUserID;
        private Siemens.Automation.UI.Controls.Label labelHeaderFamily;
        private Siemens.Automation.UI.Controls.TextBox textBoxAuthor;
        private Siemens.Automation.UI.Controls.TextBox textBoxVersion;
        private Siemens.Automation.UI.Controls.Label labelHeaderAuthor;
        private Siemens.Automation.UI.Controls.Label labelHeaderVersion;
        private Siemens.Automation.UI.Controls.TextBox textBoxComment;
        private Siemens.Automation.UI.Controls.Label labelComment;
        private Siemens.Automation.UI.Controls.TextBox textBoxTitle;
        private Siemens.Automation.UI.Controls.Label labelTitle;
        private Siemens.Automation.UI.Controls.Panel panelScrollerTypeSelector;
        private Siemens.Automation.UI.Controls.GroupBox groupBoxTypeSelector;
        private Siemens.Automation.UI.Controls.GroupBox groupBoxTypeDetails;
        private Siemens.Automation.UI.Controls.Panel panelButtons;
        private Siemens.Automation.UI.Controls.Button buttonCancel;
        private Siemens.Automation.UI.Controls.Button buttonOK;
        private Siemens.Automation.UI.Controls.CheckBox checkBoxOpenEditor;

        #endregion
    }
}
