/*
 * Banner control with an icon, a description label and a stop button whose click raises
 * RequestAbort. Text, layout and images are loaded from the control's resources.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.BASE.Common_Services.Content_Utility;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	public class WaitingForOnlineDataIndicator : Siemens.Automation.UI.Controls.UserControl
	{
		/// <summary>
		/// The empty default handler lets RequestAbort be raised without a null check, even with no
		/// subscribers.
		/// </summary>
		public event EventHandler RequestAbort = (a, b) => { };

		public WaitingForOnlineDataIndicator()
		{
			InitializeComponent();
		}

		private void ButtonAbortClick(object sender, EventArgs e)
		{
			this.RequestAbort(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Holds designer components, which Dispose releases when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Siemens.Automation.UI.Controls.Button buttonStopMonitoring;
		private Siemens.Automation.UI.Controls.Label labelDescription;
		private System.Windows.Forms.PictureBox pictureBoxIcon;

		/// <summary>
		/// ApplyResources supplies each control's text, size and position from the resource file,
		/// so layout changes belong there.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitingForOnlineDataIndicator));
			this.buttonStopMonitoring = new Siemens.Automation.UI.Controls.Button();
			this.labelDescription = new Siemens.Automation.UI.Controls.Label();
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonStopMonitoring
			// 
			resources.ApplyResources(this.buttonStopMonitoring, "buttonStopMonitoring");
			this.buttonStopMonitoring.IconDisabled = ((System.Drawing.Bitmap)(resources.GetObject("buttonStopMonitoring.IconDisabled")));
			this.buttonStopMonitoring.IconDown = ((System.Drawing.Bitmap)(resources.GetObject("buttonStopMonitoring.IconDown")));
			this.buttonStopMonitoring.IconNormal = ((System.Drawing.Bitmap)(resources.GetObject("buttonStopMonitoring.IconNormal")));
			this.buttonStopMonitoring.IconOver = ((System.Drawing.Bitmap)(resources.GetObject("buttonStopMonitoring.IconOver")));
			this.buttonStopMonitoring.Name = "buttonStopMonitoring";
			this.buttonStopMonitoring.UseVisualStyleBackColor = false;
			this.buttonStopMonitoring.Click += new System.EventHandler(this.ButtonAbortClick);
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.ForeColor = System.Drawing.Color.Black;
			this.labelDescription.LabelLines = Siemens.Automation.UI.Controls.LabelLine.None;
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.SchemaType = Siemens.Automation.UI.Controls.SchemaType.AllText;
			this.labelDescription.Style = Siemens.Automation.UI.Controls.LabelStyle.DarkUtility;
			// 
			// pictureBoxIcon
			// 
			resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.TabStop = false;
			// 
			// WaitingForOnlineDataIndicator
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(161)))));
			this.Controls.Add(this.pictureBoxIcon);
			this.Controls.Add(this.buttonStopMonitoring);
			this.Controls.Add(this.labelDescription);
			this.Name = "WaitingForOnlineDataIndicator";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
