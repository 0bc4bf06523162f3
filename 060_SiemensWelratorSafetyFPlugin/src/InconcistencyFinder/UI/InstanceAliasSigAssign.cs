/*
 * Shows a dialog where the user picks one entry from a list of strings. The caller fills the panel
 * with ShowLibEntries before showing the form, then reads GetSelectedEntry once it closes. Ok and
 * Cancel set the dialog result, and Enter and Escape trigger them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.UI
{
    /// <summary>
    /// Summary description for InstanceAliasSigAssign.
    /// </summary>
    public class InstanceAliasSigAssign : System.Windows.Forms.Form
    {
        #region Designer variables
        private System.ComponentModel.IContainer m_Components;
        private System.Windows.Forms.Button m_Button1;
        private System.Windows.Forms.Button m_Button2;
        private System.Windows.Forms.GroupBox m_GroupBox1;
        private System.Windows.Forms.Panel m_Panel1;
        #endregion

        public InstanceAliasSigAssign()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Show the entrys from the LibFile
        /// </summary>
        public void ShowLibEntries(List<string> libEntries)
        {
            if (libEntries == null)
            {
                throw new ArgumentNullException("libEntries");
            }
            // Rows start at y=20 and step down 24 pixels, so entries sit at 20, 44, 68 and so on.
            // Rows below the panel's height are reached through its scrolling.
            int nextRadioButtonLocation = 20;
            foreach (string libEntry in libEntries)
            {
                RadioButton rb = new RadioButton();
                rb.Location = new System.Drawing.Point(7, nextRadioButtonLocation);
                rb.Width = 300;
                rb.Text = libEntry;
                // The name is the entry text itself, so duplicate entries give controls with the
                // same name.
                rb.Name = libEntry;
                // Radio buttons in the same parent panel exclude each other, so at most one entry
                // is checked.
                DpiAwarenessHelper.AddControl(m_Panel1, rb);
                nextRadioButtonLocation += 24;
            }
        }

        public string GetSelectedEntry()
        {
            // Every panel control is cast to RadioButton, so the panel must hold nothing else. The
            // text of the first checked button is returned, or null if none is checked.
            foreach (RadioButton rb in m_Panel1.Controls)
            {
                if (rb.Checked)
                {
                    return rb.Text;
                }
            }
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components are disposed only on an explicit Dispose call.
            if (disposing)
            {
                if (m_Components != null)
                {
                    m_Components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Button1 = new System.Windows.Forms.Button();
            this.m_Button2 = new System.Windows.Forms.Button();
            this.m_GroupBox1 = new System.Windows.Forms.GroupBox();
            this.m_Panel1 = new System.Windows.Forms.Panel();
            this.m_GroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Button1
            // 
            this.m_Button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_Button1.Location = new System.Drawing.Point(52, 207);
            this.m_Button1.Name = "m_Button1";
            this.m_Button1.Size = new System.Drawing.Size(75, 23);
            this.m_Button1.TabIndex = 0;
            this.m_Button1.Text = "Ok";
            this.m_Button1.UseVisualStyleBackColor = true;
            // 
            // m_Button2
            // 
            this.m_Button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Button2.Location = new System.Drawing.Point(133, 207);
            this.m_Button2.Name = "m_Button2";
            this.m_Button2.Size = new System.Drawing.Size(75, 23);
            this.m_Button2.TabIndex = 1;
            this.m_Button2.Text = "Cancel";
            this.m_Button2.UseVisualStyleBackColor = true;
            // 
            // m_GroupBox1
            // 
            this.m_GroupBox1.AutoSize = true;
            this.m_GroupBox1.Controls.Add(this.m_Panel1);
            this.m_GroupBox1.Location = new System.Drawing.Point(52, 27);
            this.m_GroupBox1.Name = "m_GroupBox1";
            this.m_GroupBox1.Size = new System.Drawing.Size(443, 165);
            this.m_GroupBox1.TabIndex = 2;
            this.m_GroupBox1.TabStop = false;
            this.m_GroupBox1.Text = "Einträge im LibFile";
            // 
            // m_Panel1
            // 
            this.m_Panel1.AutoScroll = true;
            this.m_Panel1.Location = new System.Drawing.Point(6, 19);
            this.m_Panel1.Name = "m_Panel1";
            this.m_Panel1.Size = new System.Drawing.Size(424, 122);
            this.m_Panel1.TabIndex = 3;
            // 
            // InstanceAliasSigAssign
            // 
            this.AcceptButton = this.m_Button1;
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6F, 13F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            this.CancelButton = this.m_Button2;
            this.ClientSize = new System.Drawing.Size(695, 273);
            this.Controls.Add(this.m_GroupBox1);
            this.Controls.Add(this.m_Button2);
            this.Controls.Add(this.m_Button1);
            this.Name = "InstanceAliasSigAssign";
            this.Text = "InstanceAliasSigAssign";
            this.m_GroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
