/*
 * A panel with a read-only description box above a full-width upgrade button. Clicking the button
 * calls the owning NewTOControl's TechnologyButtonClick with the IconicButton given to the
 * constructor, as if that button had been clicked. Both references are stored at construction and
 * used only on click. Remove disposes the panel.
 */
using System;
using System.Drawing;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
	internal class UpgradeDetails : UserControl
	{
        IconicButton ParentBtn;
        NewTOControl ParentNewTOControl;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private TextBox labelDescription;
		Button buttonUpgrade;
		
		public UpgradeDetails(NewTOControl parent, IconicButton btn)
		{
			InitializeComponent();
            ParentBtn = btn;
            ParentNewTOControl = parent;
		}
        public void Remove()
        {
            Dispose();
        }

        private void ButtonUpgrade_Click(object sender, EventArgs e)
        {
           ParentNewTOControl.TechnologyButtonClick(ParentBtn, new EventArgs());
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog.UpgradeDetails));
			this.labelDescription = new Siemens.Automation.UI.Controls.TextBox();
			this.buttonUpgrade = new Siemens.Automation.UI.Controls.Button();
			this.SuspendLayout();
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
			this.labelDescription.Multiline = true;
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.WordWrap = true;
			this.labelDescription.ReadOnly = true;
			this.labelDescription.TabStop = false;
            this.labelDescription.Location = new Point(0, 32);
            this.labelDescription.Size = new Size(250, 70);
            this.labelDescription.BackColor = Color.FromArgb(204, 204, 204);
            // 
            // buttonUpgrade
            // 
            resources.ApplyResources(this.buttonUpgrade, "buttonUpgrade");
            this.buttonUpgrade.Location = new System.Drawing.Point(0, 108);
            this.buttonUpgrade.Size = new System.Drawing.Size(250, 24);
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.AutoSize = false;
            this.buttonUpgrade.Click += new System.EventHandler(ButtonUpgrade_Click);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.buttonUpgrade);
			resources.ApplyResources(this, "$this");
			this.Location = new System.Drawing.Point(12, 12);
			this.Size = new System.Drawing.Size(300, 300);
			this.Name = "UpgradeDetails";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
