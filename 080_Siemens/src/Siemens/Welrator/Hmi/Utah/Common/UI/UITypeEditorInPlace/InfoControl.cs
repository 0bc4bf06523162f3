using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Tooltip-style control that shows a count in the form "act / max".
	/// </summary>
	public class InfoControl :  NonFocusControl
	{
		private System.Windows.Forms.Label countLabel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	
		public void SetCount(int act, int max)
		{
			if (countLabel != null)
			{
				// Example: SetCount(3, 10) shows "3 / 10".
				countLabel.Text = act.ToString() + " / " + max.ToString();
			}
		}

		public InfoControl() : base(int.MinValue,128)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The control stays open when the user clicks outside it.
			DeactiveOnOutSideClick = false;
			// 16 pixels matches the label height set in InitializeComponent.
			this.Height = 16;
			InitControl();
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.countLabel          = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.CountLabel(this);
			this.SuspendLayout();

			// 
			// label1
			// 
			this.countLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.countLabel.Location = new System.Drawing.Point(0, 0);
			this.countLabel.Name = "label1";
			this.countLabel.Size = new System.Drawing.Size(48, 16);
			this.countLabel.TabIndex = 0;
			this.countLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;		
			this.countLabel.AutoSize = true;
			
			this.BackColor = Colors.ToolTipBackground;
			this.ForeColor = Colors.ToolTipText;
			this.Font      = FontMetrics.ToolTipFont;
			this.Controls.Add( this.countLabel );
			this.ResumeLayout();

		}
		#endregion
	}
}
