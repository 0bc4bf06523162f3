/*
 * Draws a bordered frame with an optional title across its top, and keeps the title's height free
 * above the area the children are laid out in. TitleHeight feeds both DisplayRectangle and
 * OnPaint, so the children and the drawn frame agree. Each property setter repaints the panel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A panel that groups controls under a title, drawn with a border in the given style.
	/// </summary>
	[DesignerCategory("None")]
	public class GroupPanel : Panel
	{
		public enum Alignment
		{
			Left,
			Near = Left,
			Center,
			Far,
			Top,
			BottomLeft
		}

		public enum Style
		{
			Utah,
			XP,
			Office11,
			Office2007,
			Glass,
			Header,
			Middle,
			LineLeftTop,
			HideBorder,
			Custom,
			CustomBorder
		}

		private string title = string.Empty;
		private bool titleVisible = true;
		private Alignment titleAlignment = Alignment.Left;
		private Style drawStyle = Style.Utah;

		public GroupPanel()
		{
			// ResizeRedraw repaints the whole border on a resize, not just the newly uncovered
			// strip.
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		public string Title
		{
			get { return this.title; }
			set
			{
				this.title = value ?? string.Empty;
				this.Invalidate();
			}
		}

		public bool TitleVisible
		{
			get { return this.titleVisible; }
			set
			{
				this.titleVisible = value;
				this.Invalidate();
			}
		}

		public Alignment TitleAlignment
		{
			get { return this.titleAlignment; }
			set
			{
				this.titleAlignment = value;
				this.Invalidate();
			}
		}

		public Style DrawStyle
		{
			get { return this.drawStyle; }
			set
			{
				this.drawStyle = value;
				this.Invalidate();
			}
		}

		/// <summary>Whether the panel's height follows its contents.</summary>
		public bool AutoHeight
		{
			get { return this.AutoSize; }
			set
			{
				this.AutoSize = value;
				// GrowAndShrink lets the panel also get smaller when its contents shrink.
				this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			}
		}

		/// <summary>
		/// Font.Height plus 4 px of padding, or 0 when the title is hidden or empty; e.g. a 13 px
		/// font gives 17.
		/// </summary>
		private int TitleHeight { get { return this.titleVisible && this.title.Length > 0 ? this.Font.Height + 4 : 0; } }

		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rectangle = base.DisplayRectangle;
				int titleHeight = this.TitleHeight;
				// Moving the top down by the title height keeps docked children below the title;
				// with a height of 0 the area is unchanged.
				return new Rectangle(rectangle.X, rectangle.Y + titleHeight, rectangle.Width, rectangle.Height - titleHeight);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int titleHeight = this.TitleHeight;
			if (this.drawStyle != Style.HideBorder)
			{
				// The top edge starts half the title height down, so it runs through the title
				// strip; with a 17 px title it starts at 8.
				Rectangle border = new Rectangle(0, titleHeight / 2, this.Width - 1, this.Height - 1 - titleHeight / 2);
				ControlPaint.DrawBorder(e.Graphics, border, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			}
			if (titleHeight > 0)
			{
				TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
				// Center maps to centred text and Far to right-aligned text; every other alignment
				// draws left.
				flags |= this.titleAlignment == Alignment.Center ? TextFormatFlags.HorizontalCenter : this.titleAlignment == Alignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
				Rectangle titleArea = new Rectangle(6, 0, this.Width - 12, titleHeight);
				TextRenderer.DrawText(e.Graphics, this.title, this.Font, titleArea, this.ForeColor, this.BackColor, flags);
			}
		}
	}
}
