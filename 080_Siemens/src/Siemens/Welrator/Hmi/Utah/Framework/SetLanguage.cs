/*
 * Builds a fixed-layout language settings page. A headline bar sits above a borderless titled
 * panel that holds a label and an editable value control, both tagged "LanguageChoice".
 */
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Settings page for choosing the user interface language.
	/// </summary>
	public class SetLanguage : TemplateLayout
	{
		private UITypeControl uiTypeControl4;
		private Label label4;
		private GroupPanel groupPanel1;
		private HeadLineBar headLineBar1;

		private System.ComponentModel.Container components = null;

		public SetLanguage() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(null != components)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts are looked up in the resources of the runtime type, so a derived page would read
		/// its own resource set.
		/// </summary>
		private void InitializeComponent()
		{
			this.uiTypeControl4 = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
			this.label4 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.headLineBar1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HeadLineBar();
			this.groupPanel1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
			this.groupPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// uiTypeControl4
			// 
			this.uiTypeControl4.CustomUITypeEditor = "";
			this.uiTypeControl4.EditEnabled = true;
			this.uiTypeControl4.Location = new System.Drawing.Point(50, 75);
			this.uiTypeControl4.Name = "uiTypeControl4";
			this.uiTypeControl4.ShowValue = true;
			this.uiTypeControl4.Size = new System.Drawing.Size(300, 24);
			this.uiTypeControl4.TabIndex = 6;
			this.uiTypeControl4.Tag = "LanguageChoice";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(50, 50);
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label4.Name = "label4";
			this.label4.TabIndex = 7;
			this.label4.Tag = "LanguageChoice";
			this.label4.AutoSize = true;
			ResourceManager rm = new ResourceManager(GetType());
			if (null != rm)
			{
				this.label4.Text = rm.GetString("LabelLanguage.Text");
			}
			else
			{
				this.label4.Text = "Language: (localizable resource missing)";
			}
			// 
			// headLineBar1
			// 
			this.headLineBar1.AccessibleDescription = "";
			this.headLineBar1.AccessibleName = "";
			this.headLineBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.headLineBar1.AutoScroll = false;
			this.headLineBar1.Dock = System.Windows.Forms.DockStyle.None;
			this.headLineBar1.Enabled = true;
			this.headLineBar1.HeadlineAlignment = Common.UI.Controls.HeadLineBar.Alignment.Right;
			this.headLineBar1.HeadLineText = rm.GetString("HeadLineBar1.HeadLineText");
			this.headLineBar1.Level = 1;
			this.headLineBar1.Name = "headLineBar1";
			this.headLineBar1.Size = new System.Drawing.Size(500, 22);
			this.headLineBar1.Visible = true;
			// 
			// groupPanel1
			// 
			this.groupPanel1.AccessibleDescription = "";
			this.groupPanel1.AccessibleName = "";
			this.groupPanel1.AutoHeight = false;
			this.groupPanel1.AutoScroll = false;
			this.groupPanel1.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
			this.groupPanel1.Controls.Add(this.uiTypeControl4);
			this.groupPanel1.Controls.Add(this.label4);
			this.groupPanel1.Dock = System.Windows.Forms.DockStyle.None;
			this.groupPanel1.DrawStyle = Common.UI.Controls.GroupPanel.Style.HideBorder;
			this.groupPanel1.Location = new System.Drawing.Point(10, 30);
			this.groupPanel1.Name = "groupPanel1";
			this.groupPanel1.Size = new System.Drawing.Size(480, 152);
			this.groupPanel1.Text = "Not set";
			this.groupPanel1.Title = rm.GetString("GroupPanel1.Title");
			this.groupPanel1.TitleAlignment = Common.UI.Controls.GroupPanel.Alignment.Left;
			this.groupPanel1.TitleVisible = true;
			this.groupPanel1.Visible = true;
			// 
			// SetLanguage
			// 
			this.Controls.Add(this.groupPanel1);
			this.Controls.Add(this.headLineBar1);
			this.Name = "SetLanguage";
			this.Size = new System.Drawing.Size(500, 336);
			this.Tag = "";
			this.Anchor = groupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.Location = new System.Drawing.Point(0, 0);
			this.groupPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
