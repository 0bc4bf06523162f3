using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A push button of the engineering's dialogs, with a tool tip and test ids.
	/// </summary>
	[DesignerCategory("None")]
	public class Button : System.Windows.Forms.Button, IAutotestSupport
	{
		private readonly TestInfoHolder testInfoHolder = new TestInfoHolder();
		private bool isAcceptButton;

		/// <summary>Whether the button is the accept button of its dialog (drawn as the default button).</summary>
		public bool IsAcceptButton
		{
			get { return this.isAcceptButton; }
			set
			{
				this.isAcceptButton = value;
				this.NotifyDefault(value);
			}
		}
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

		/// <summary>Whether the button takes the focus when clicked or tabbed to.</summary>
		public bool IsSelectable
		{
			get { return this.GetStyle(ControlStyles.Selectable); }
			set { this.SetStyle(ControlStyles.Selectable, value); }
		}

		/// <summary>Whether the button is drawn by the system theme.</summary>
		public bool UseXPPaint
		{
			get { return this.FlatStyle == FlatStyle.System; }
			set { this.FlatStyle = value ? FlatStyle.System : FlatStyle.Standard; }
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
