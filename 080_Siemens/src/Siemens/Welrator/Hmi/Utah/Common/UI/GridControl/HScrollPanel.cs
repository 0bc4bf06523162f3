using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// The horizontal scroll bar of the grid on a panel at its bottom: the scroll bar starts right of
	/// the locked columns (TranslateScroller) and leaves a corner block free under the vertical scroll
	/// bar.
	/// </summary>
	public class HScrollPanel : Panel
	{
		private readonly HScrollBar scrollBar = new HScrollBar();
		private readonly Panel cornerBlock = new Panel { Dock = DockStyle.Right, Visible = false };
		private int scrollerOffset;

		public HScrollPanel()
		{
			this.Height = SystemInformation.HorizontalScrollBarHeight;
			this.Controls.Add(this.scrollBar);
			this.Controls.Add(this.cornerBlock);
			this.scrollBar.Scroll += (sender, e) => this.Scroll?.Invoke(this, e);
		}

		public new event ScrollEventHandler Scroll;

		public int Minimum
		{
			get { return this.scrollBar.Minimum; }
			set { this.scrollBar.Minimum = value; }
		}

		public int Maximum
		{
			get { return this.scrollBar.Maximum; }
			set { this.scrollBar.Maximum = value; }
		}

		public int LargeChange
		{
			get { return this.scrollBar.LargeChange; }
			set { this.scrollBar.LargeChange = value; }
		}

		public int Value
		{
			get { return this.scrollBar.Value; }
			set { this.scrollBar.Value = value; }
		}

		/// <summary>Moves the scroll bar's left edge to the offset (the width of the locked columns).</summary>
		public void TranslateScroller(int offset)
		{
			this.scrollerOffset = offset;
			this.LayoutScroller();
		}

		/// <summary>Keeps a block of the width free at the right (under the vertical scroll bar).</summary>
		public void AddCornerBlock(int width)
		{
			this.cornerBlock.Width = width;
			this.cornerBlock.Visible = true;
			this.LayoutScroller();
		}

		public void RemoveCornerBlock()
		{
			this.cornerBlock.Visible = false;
			this.LayoutScroller();
		}

		protected override void OnResize(System.EventArgs eventargs)
		{
			base.OnResize(eventargs);
			this.LayoutScroller();
		}

		private void LayoutScroller()
		{
			int right = this.cornerBlock.Visible ? this.cornerBlock.Width : 0;
			this.scrollBar.Bounds = new Rectangle(this.scrollerOffset, 0, System.Math.Max(0, this.Width - this.scrollerOffset - right), this.Height);
		}
	}
}
