/*
 * Provides the two-option panel shown inside the name-conflict message: replace the existing
 * objects, or insert a copy under a new name. The constructor keeps the shared
 * INameConflictDialogData and builds the designer layout. It then replaces the designer texts with
 * resource strings and checks the radio button that matches the data's current behaviour. Each
 * radio button's CheckedChanged handler writes its behaviour back into that data object, so the
 * caller reads the selection from the object it passed in. The two labels copy their parent's
 * background colour and follow later changes to it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class ExternalSourceNameConflictControl : Siemens.Automation.UI.Controls.UserControl
    {
        /// <summary>
        /// Shared with the caller; writing here is the only way the selection reaches the code that
        /// opened the dialog.
        /// </summary>
        private readonly INameConflictDialogData m_Data;

        public ExternalSourceNameConflictControl(INameConflictDialogData dataContainer)
        {
            m_Data = dataContainer;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must run after InitializeComponent, because it uses the controls and their Parent,
            // which exist only once the designer code has created them and added them to the
            // panel.
            InitializeControls();
        }

        private void InitializeControls()
        {
            //we are not able to set text in InitializeComponent, because this text will not be localized automatically
            this.m_ObjectExistsLabel.Text = string.Format(Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource.ExternalSourceNameConflictRes.HeadingLabelObjectExists);
            this.m_QuestionLabel.Text = Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource.ExternalSourceNameConflictRes.HeadingLabelQuestion;
            this.m_ReplaceRadioButton.Text = string.Format(Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource.ExternalSourceNameConflictRes.HeadingRadioReplace);
            this.m_NewNameRadioButton.Text = string.Format(Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource.ExternalSourceNameConflictRes.HeadingRadioNewName);

            //Set the checked radio button
            if (m_Data.ImportBehaviour == ImportBehaviour.Replace)
            {
                this.m_ReplaceRadioButton.Checked = true;
            }
            else
            {
                this.m_NewNameRadioButton.Checked = true;
            }

            // The labels take the panel's background, and the two handlers below keep it in step
            // whenever the panel's colour changes.
            this.m_ObjectExistsLabel.BackColor = this.m_ObjectExistsLabel.Parent.BackColor;
            this.m_QuestionLabel.BackColor = this.m_QuestionLabel.Parent.BackColor;
            this.m_QuestionLabel.Parent.BackColorChanged += this.m_QuestionLabel_Parent__BackgroundChanged;
            this.m_ObjectExistsLabel.Parent.BackColorChanged += this.m_ObjectExistsLabel_Parent_BackgroundChanged;

        }

        private void m_ReplaceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only the button that became checked writes its value, so the event for the button
            // being unchecked cannot overwrite the selection.
            if (m_ReplaceRadioButton.Checked)
            {
                m_Data.ImportBehaviour = ImportBehaviour.Replace;
            }
        }

        private void m_NewNameRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_NewNameRadioButton.Checked)
            {
                m_Data.ImportBehaviour = ImportBehaviour.Rename;
            }
        }

        private void m_ObjectExistsLabel_Parent_BackgroundChanged(object sender, EventArgs e)
        {
            this.m_ObjectExistsLabel.BackColor = this.m_ObjectExistsLabel.Parent.BackColor;
        }

        private void m_QuestionLabel_Parent__BackgroundChanged(object sender, EventArgs e)
        {
            this.m_QuestionLabel.BackColor = this.m_QuestionLabel.Parent.BackColor;
        }

        #region Designer generated methods

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ObjectExistsLabel = new Siemens.Automation.UI.Controls.Label();
            this.m_QuestionLabel = new Siemens.Automation.UI.Controls.Label();
            this.m_ReplaceRadioButton = new Siemens.Automation.UI.Controls.RadioButton();
            this.m_NewNameRadioButton = new Siemens.Automation.UI.Controls.RadioButton();
            this.m_Panel = new Siemens.Automation.UI.Controls.Panel();
            this.m_Panel.SuspendLayout();
            this.SuspendLayout();
            //
            // m_ObjectExistsLabel
            //
            this.m_ObjectExistsLabel.AccessibleName = "PASTEFC.Exists.Label";
            this.m_ObjectExistsLabel.Location = new System.Drawing.Point(0, 12);
            this.m_ObjectExistsLabel.Name = "m_ObjectExistsLabel";
            this.m_ObjectExistsLabel.Size = new System.Drawing.Size(408, 36);
            this.m_ObjectExistsLabel.TabIndex = 0;
            this.m_ObjectExistsLabel.Text = "Einige der Objekte, die Sie einfügen wollen, sind bereits vorhanden.";
            this.m_ObjectExistsLabel.LabelLines = Siemens.Automation.UI.Controls.LabelLine.None;
            //
            // m_QuestionLabel
            //
            this.m_QuestionLabel.AccessibleName = "PASTEFC.Question.Label";
            this.m_QuestionLabel.Location = new System.Drawing.Point(0, 54);
            this.m_QuestionLabel.Name = "m_QuestionLabel";
            this.m_QuestionLabel.Size = new System.Drawing.Size(408, 18);
            this.m_QuestionLabel.TabIndex = 1;
            this.m_QuestionLabel.Text = "Was möchten Sie tun?";
            this.m_QuestionLabel.LabelLines = Siemens.Automation.UI.Controls.LabelLine.None;
            //
            // m_ReplaceRadioButton
            //
            this.m_ReplaceRadioButton.AccessibleName = "PASTEFC.Question.Replace";
            this.m_ReplaceRadioButton.Location = new System.Drawing.Point(0, 108);
            this.m_ReplaceRadioButton.Name = "m_ReplaceRadioButton";
            this.m_ReplaceRadioButton.Size = new System.Drawing.Size(408, 18);
            this.m_ReplaceRadioButton.TabIndex = 2;
            this.m_ReplaceRadioButton.TabStop = true;
            this.m_ReplaceRadioButton.Text = "Vorhandene Objekte ersetzen.";
            this.m_ReplaceRadioButton.UseVisualStyleBackColor = true;
            this.m_ReplaceRadioButton.CheckedChanged += new System.EventHandler(this.m_ReplaceRadioButton_CheckedChanged);
            //
            // m_NewNameRadioButton
            //
            this.m_NewNameRadioButton.AccessibleName = "PASTEFC.Question.New";
            this.m_NewNameRadioButton.Location = new System.Drawing.Point(0, 84);
            this.m_NewNameRadioButton.Name = "m_NewNameRadioButton";
            this.m_NewNameRadioButton.Size = new System.Drawing.Size(408, 18);
            this.m_NewNameRadioButton.TabIndex = 3;
            this.m_NewNameRadioButton.TabStop = true;
            this.m_NewNameRadioButton.Text = "Kopie der Objekte, mit neuem Namen, einfügen.";
            this.m_NewNameRadioButton.UseVisualStyleBackColor = true;
            this.m_NewNameRadioButton.CheckedChanged += new System.EventHandler(this.m_NewNameRadioButton_CheckedChanged);
            //
            // m_Panel
            //
            this.m_Panel.AccessibleName = "PASTEFC.Panel";
            this.m_Panel.AutoScroll = true;
            this.m_Panel.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.m_Panel.AutoSize = true;
            this.m_Panel.Controls.Add(this.m_ObjectExistsLabel);
            this.m_Panel.Controls.Add(this.m_QuestionLabel);
            this.m_Panel.Controls.Add(this.m_NewNameRadioButton);
            this.m_Panel.Controls.Add(this.m_ReplaceRadioButton);
            this.m_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Panel.Location = new System.Drawing.Point(0, 0);
            this.m_Panel.Name = "m_Panel";
            this.m_Panel.Size = new System.Drawing.Size(425, 175);
            this.m_Panel.TabIndex = 5;
            //
            // ExternalSourceNameConflictControl
            //
            this.AccessibleName = "PASTEFC.Dialog";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.m_Panel);
            this.Name = "PasteFlatConflict";
            this.Size = new System.Drawing.Size(425, 175);
            this.m_Panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Automation.UI.Controls.Label m_ObjectExistsLabel;
        private Automation.UI.Controls.Label m_QuestionLabel;
        private Automation.UI.Controls.RadioButton m_ReplaceRadioButton;
        private Automation.UI.Controls.RadioButton m_NewNameRadioButton;
        private Automation.UI.Controls.Panel m_Panel;
        #endregion

    }
}
