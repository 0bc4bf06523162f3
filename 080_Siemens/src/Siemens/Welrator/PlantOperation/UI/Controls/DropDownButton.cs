using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.PlantOperation.UI.Controls
{
	/// <summary>What a drop-down button shows: an arrow that drops a list, or the dots of a dialog.</summary>
	public enum DropDownType
	{
		DropDown,
		Dialog
	}

	/// <summary>
	/// The flat button at the right of a combo box that drops its list down; it paints its arrow
	/// (or dots) and is pressed while the mouse is down on it.
	/// </summary>
	public class DropDownButton : Control
	{
		private DropDownType type;
		private bool pressed;

		public DropDownButton()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public DropDownType Type
		{
			get { return this.type; }
			set
			{
				this.type = value;
				this.Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.pressed = true;
			this.Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.pressed = false;
			this.Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			ButtonRenderer.DrawButton(e.Graphics, this.ClientRectangle,
				this.pressed ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed : System.Windows.Forms.VisualStyles.PushButtonState.Normal);
			int cx = this.Width / 2;
			int cy = this.Height / 2;
			using (Brush brush = new SolidBrush(this.Enabled ? SystemColors.ControlText : SystemColors.GrayText))
			{
				if (this.type == DropDownType.DropDown)
				{
					e.Graphics.FillPolygon(brush, new[] { new Point(cx - 3, cy - 1), new Point(cx + 4, cy - 1), new Point(cx, cy + 3) });
				}
				else
				{
					for (int i = -1; i <= 1; i++)
					{
						e.Graphics.FillRectangle(brush, cx + i * 3, cy + 2, 2, 2);
					}
				}
			}
			base.OnPaint(e);
		}
	}
}
