/*
 * A modal picker that lists strings in a drop-down and returns the one chosen.
 * ShowDialog(branches, selectCurrentBranch) fills the list and may preselect the entry containing
 * the name of the resolved source folder's parent. It then blocks in the base modal loop.
 * ChooseClicked sets m_Success and closes the form; only then is the selection returned, otherwise
 * an empty string.
 */
namespace Siemens.Welrator.Safety.Utilities.UI {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    using Siemens.Automation.UI.Dpi;
    using Siemens.Welrator.Safety.Common.TestFramework.Utilities;

    public class TfsBranchForm : Form {
        private ComboBox m_ComboBoxBranches;
        private Label    m_LabelAvailableBranches;
        private Button   m_Button1;

        private bool       m_Success;
        private IContainer components;

        public TfsBranchForm() {
            this.InitializeComponent();
        }

        /// <summary> Shows the dialog. </summary>
        public string ShowDialog(IEnumerable<string> branches, bool selectCurrentBranch) {
            // Items are appended and never cleared, so calling this twice on the same form
            // duplicates the entries.
            branches.ToList().ForEach(t => this.m_ComboBoxBranches.Items.Add(t));

            if (selectCurrentBranch && PlatformPathResolver.TryResolveSrcFolder(out var sourceFolder)) {
                // This is a substring match on the parent folder name. If more than one entry
                // contains it, SingleOrDefault throws InvalidOperationException; if none does,
                // nothing is preselected.
                var branch = this.m_ComboBoxBranches.Items.Cast<object>().SingleOrDefault(t => t.ToString().Contains(sourceFolder.Parent.Name));
                if (branch != null) {
                    this.m_ComboBoxBranches.SelectedItem = branch;
                }
            }

            this.ShowDialog();
            // Closing the window any way other than Choose leaves m_Success false, so the result
            // is empty.
            if (!this.m_Success) {
                return string.Empty;
            }

            return this.m_ComboBoxBranches.SelectedItem?.ToString() ?? string.Empty;
        }

        private void ChooseClicked(object sender, EventArgs e) {
            this.m_Success = true;
            this.Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.m_ComboBoxBranches = new System.Windows.Forms.ComboBox();
            this.m_LabelAvailableBranches = new System.Windows.Forms.Label();
            this.m_Button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.m_ComboBoxBranches.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxBranches.FormattingEnabled = true;
            this.m_ComboBoxBranches.Location = new System.Drawing.Point(118, 10);
            this.m_ComboBoxBranches.Name = "m_ComboBoxBranches";
            this.m_ComboBoxBranches.Size = new System.Drawing.Size(457, 21);
            this.m_ComboBoxBranches.TabIndex = 0;
            this.m_LabelAvailableBranches.AutoSize = true;
            this.m_LabelAvailableBranches.Location = new System.Drawing.Point(12, 15);
            this.m_LabelAvailableBranches.Name = "m_LabelAvailableBranches";
            this.m_LabelAvailableBranches.Size = new System.Drawing.Size(90, 13);
            this.m_LabelAvailableBranches.TabIndex = 1;
            this.m_LabelAvailableBranches.Text = "Available objects:";
            this.m_Button1.Location = new System.Drawing.Point(581, 10);
            this.m_Button1.Name = "m_Button1";
            this.m_Button1.Size = new System.Drawing.Size(55, 23);
            this.m_Button1.TabIndex = 2;
            this.m_Button1.Text = "Choose";
            this.m_Button1.UseVisualStyleBackColor = true;
            this.m_Button1.Click += new System.EventHandler(this.ChooseClicked);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6f, 13f));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            this.ClientSize = new System.Drawing.Size(648, 45);
            this.Controls.Add(this.m_Button1);
            this.Controls.Add(this.m_LabelAvailableBranches);
            this.Controls.Add(this.m_ComboBoxBranches);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TfsBranchForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose object";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
