using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A control that never takes the focus, e.g. a list dropped down from a tool bar. A derived
	/// control may give the window style (and extended style) it is created with, e.g. a popup
	/// tool window.
	/// </summary>
	public class NonFocusControl : Control
	{
		private readonly bool ownStyle;
		private readonly int style;
		private readonly int exStyle;
		private OutsideClickFilter outsideClickFilter;

		/// <summary>Whether the mouse is over the control (kept by the derived controls).</summary>
		protected bool bMouseInside;

		/// <summary>Whether a click outside the control hides it.</summary>
		public bool DeactiveOnOutSideClick { get; set; } = true;

		/// <summary>Whether the control was opened by a mouse click (and not by the keyboard).</summary>
		public bool ActivatedByMouse { get; set; }

		public NonFocusControl()
		{
			this.SetStyle(ControlStyles.Selectable, false);
		}

		public NonFocusControl(int style)
			: this(style, 0)
		{
		}

		public NonFocusControl(int style, int exStyle)
			: this()
		{
			this.ownStyle = true;
			this.style = style;
			this.exStyle = exStyle;
		}

		/// <summary>Starts watching the clicks outside the control (they hide it where DeactiveOnOutSideClick is set).</summary>
		protected void InitControl()
		{
			if (this.outsideClickFilter == null)
			{
				this.outsideClickFilter = new OutsideClickFilter(this);
				Application.AddMessageFilter(this.outsideClickFilter);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.outsideClickFilter != null)
			{
				Application.RemoveMessageFilter(this.outsideClickFilter);
				this.outsideClickFilter = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>Hides the control at a mouse button press outside it.</summary>
		private sealed class OutsideClickFilter : IMessageFilter
		{
			private const int WM_LBUTTONDOWN = 0x0201;
			private const int WM_RBUTTONDOWN = 0x0204;
			private const int WM_MBUTTONDOWN = 0x0207;

			private readonly NonFocusControl control;

			public OutsideClickFilter(NonFocusControl control)
			{
				this.control = control;
			}

			public bool PreFilterMessage(ref Message m)
			{
				if ((m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN)
					&& this.control.DeactiveOnOutSideClick && this.control.Visible
					&& !this.control.Bounds.Contains(this.control.Parent == null ? Control.MousePosition : this.control.Parent.PointToClient(Control.MousePosition)))
				{
					this.control.Visible = false;
				}
				return false;
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				if (this.ownStyle)
				{
					createParams.Style = this.style;
					createParams.ExStyle |= this.exStyle;
				}
				return createParams;
			}
		}
	}
}
