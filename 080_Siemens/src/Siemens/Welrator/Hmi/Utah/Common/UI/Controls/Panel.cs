using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A panel of the engineering's dialogs, with a tool tip and test ids.
	/// </summary>
	[DesignerCategory("None")]
	public partial class Panel : System.Windows.Forms.Panel, IAutotestSupport
	{
		private readonly TestInfoHolder testInfoHolder = new TestInfoHolder();
		private System.Windows.Forms.ToolTip toolTip;
		private string toolTipText = string.Empty;

		/// <summary>The text of the tool tip shown over the control.</summary>
		public string ToolTipText
		{
			get { return this.toolTipText; }
			set
			{
				this.toolTipText = value ?? string.Empty;
				if (this.toolTip == null)
				{
					this.toolTip = new System.Windows.Forms.ToolTip();
				}
				this.toolTip.SetToolTip(this, this.toolTipText);
			}
		}

		/// <summary>The border of the panel.</summary>
		public BorderStyle BorderStyleFlat
		{
			get { return this.BorderStyle; }
			set { this.BorderStyle = value; }
		}

		public void SetAutotestInfo(string info)
		{
			this.testInfoHolder.TestInfoText = info;
		}

		public void SetAutotestId(string id)
		{
			this.testInfoHolder.AutotestId = id;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.testInfoHolder.Handle = this.Handle;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			this.testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.toolTip?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
