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
