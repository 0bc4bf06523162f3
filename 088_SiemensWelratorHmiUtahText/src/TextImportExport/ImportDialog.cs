/*
 * Shows a dialog that lets the user pick one target language from a supplied list. The constructor
 * stores the helper before building the controls, binds the culture list to the drop-down and
 * selects its first entry. Both buttons share one click handler: OK copies the selected item's
 * string into SelectedTargetLanguage and closes with DialogResult.OK, while Cancel closes with
 * DialogResult.Cancel. Callers read SelectedTargetLanguage after the dialog closes.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
    /// <summary>
    /// define the Dialog of text library
    /// </summary>
    public class ImportDialog : Common.UI.Controls.Dialog.SimpleDialog
    {
        private IContainer components;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lbl_Message;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lbl_Info;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label lbl_Language;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox cbx_language;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel panel1;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btn_OK;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btn_Cancel;
        private ExpImpHelper expImpHelper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectName">project name</param>
        /// <param name="cultureList">culture to lanague list</param>
        /// <param name="helper">helper</param>
        public ImportDialog(string projectName, List<String> cultureList, ExpImpHelper helper)
        {
            // The helper must be set before InitializeComponent, because that method calls it to
            // build the message label's text.
            this.expImpHelper = helper;

            InitializeComponent();

            TextImExportClient.ApplyResource(this);
            this.Font = FontMetrics.DefaultFont;
            this.Text = projectName;
            this.cbx_language.DataSource = cultureList;
            this.cbx_language.DisplayMember = "DisplayName";
            // The list must hold at least one entry, since setting index 0 on an empty ComboBox
            // throws ArgumentOutOfRangeException.
            this.cbx_language.SelectedIndex = 0;
        }


        /// <summary>
        /// Set by OK or by clicking the drop-down; it stays null if the user cancels without ever
        /// clicking the drop-down.
        /// </summary>
        public string SelectedTargetLanguage { get; set; }

        #region Inner methords

        /// <summary>
        /// dispose 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbl_Message = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lbl_Info = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.lbl_Language = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.cbx_language = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox();
            this.panel1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel();
            this.btn_OK = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.btn_Cancel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.SuspendLayout();
            // 
            // lbl_Message
            // 
            this.lbl_Message.AutoSize = true;
            this.lbl_Message.Location = new System.Drawing.Point(27, 22);
            this.lbl_Message.Name = "lbl_Message";
            this.lbl_Message.TabIndex = 0;
            this.lbl_Message.Text = this.expImpHelper.CreateResultString(TextTranslationEnum.OnlyOneLanguage.ToString());
            this.lbl_Message.AutoSize = false;
            this.lbl_Message.Size = new Size(330, 34);
            this.lbl_Message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_Info
            // 
            this.lbl_Info.AutoSize = true;
            this.lbl_Info.Location = new System.Drawing.Point(27, 82);
            this.lbl_Info.Name = "lbl_Info";
            this.lbl_Info.Size = new System.Drawing.Size(169, 17);
            this.lbl_Info.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_Info.TabIndex = 1;
            // 
            // lbl_Language
            // 
            this.lbl_Language.AutoSize = true;
            this.lbl_Language.Location = new System.Drawing.Point(27, 120);
            this.lbl_Language.Name = "lbl_Language";
            this.lbl_Language.Size = new System.Drawing.Size(120, 17);
            this.lbl_Language.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_Language.TabIndex = 2;
            // 
            // cbx_language
            // 
            this.cbx_language.FormattingEnabled = true;
            this.cbx_language.Location = new System.Drawing.Point(27, 156);
            this.cbx_language.Name = "comboBox1";
            this.cbx_language.Size = new System.Drawing.Size(311, 25);
            this.cbx_language.TabIndex = 3;
            this.cbx_language.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbx_language.Click += new EventHandler(ComboBoxLanguageClick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(0, 203);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(565, 1);
            this.panel1.TabIndex = 6;
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(27, 215);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 7;
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new EventHandler(Btn_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(365, 215);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancel.TabIndex = 8;
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new EventHandler(Btn_Click);
            // 
            // ImportDialog
            // 
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(468, 250);
            this.ShowIcon = false;
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cbx_language);
            this.Controls.Add(this.lbl_Language);
            this.Controls.Add(this.lbl_Info);
            this.Controls.Add(this.lbl_Message);
            this.Name = "ImportDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The handler tells the buttons apart by their Name, so renaming btn_OK would make OK
        /// behave like Cancel.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e)
        {
            Common.UI.Controls.Button btn = sender as Common.UI.Controls.Button;
            if (btn.Name == "btn_OK")
            {
                this.SelectedTargetLanguage = this.cbx_language.SelectedItem.ToString();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            this.Close();
        }

        /// <summary>
        /// This only records the selection at the time of the click; OK overwrites it with the
        /// final selection.
        /// </summary>
        private void ComboBoxLanguageClick(object sender, EventArgs e)
        {
            this.SelectedTargetLanguage = this.cbx_language.SelectedItem.ToString();
        }

        #endregion
    }
}
