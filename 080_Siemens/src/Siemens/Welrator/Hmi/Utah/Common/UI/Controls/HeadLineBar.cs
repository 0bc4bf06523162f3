using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The headline of a dialog section: its text, bold on level 1 and regular on deeper levels, aligned
	/// left, centred or right and turned by Angle (270 runs it bottom-up along a left edge), with a line
	/// under it unless ShowLine is off.
	/// </summary>
	[DesignerCategory("None")]
	public class HeadLineBar : System.Windows.Forms.UserControl
	{
		public enum Alignment
		{
			Left,
			Center,
			Right
		}

		private readonly TestInfoHolder testInfoHolder = new TestInfoHolder();
		private string headLineText = string.Empty;
		private Alignment headlineAlignment = Alignment.Left;
		private int level = 1;
		private int angle;
		private bool showLine = true;

		public HeadLineBar()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.Selectable, false);
		}

		public string HeadLineText
		{
			get { return this.headLineText; }
			set { this.headLineText = value ?? string.Empty; Invalidate(); }
		}

		public Alignment HeadlineAlignment
		{
			get { return this.headlineAlignment; }
			set { this.headlineAlignment = value; Invalidate(); }
		}

		/// <summary>The depth of the headline: 1 is bold, deeper levels are regular.</summary>
		public int Level
		{
			get { return this.level; }
			set { this.level = value; Invalidate(); }
		}

		/// <summary>The turn of the text in degrees, clockwise.</summary>
		public int Angle
		{
			get { return this.angle; }
			set { this.angle = value; Invalidate(); }
		}

		public bool ShowLine
		{
			get { return this.showLine; }
			set { this.showLine = value; Invalidate(); }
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

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			bool vertical = this.angle % 180 != 0;
			// The text is laid out in a box of the turned size, then turned about the control's centre.
			SizeF box = vertical ? new SizeF(this.Height, this.Width) : new SizeF(this.Width, this.Height);
			using (Font font = new Font(this.Font, this.level <= 1 ? FontStyle.Bold : FontStyle.Regular))
			using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
			using (Brush brush = new SolidBrush(this.ForeColor))
			{
				format.Alignment = this.headlineAlignment == Alignment.Right ? StringAlignment.Far
					: this.headlineAlignment == Alignment.Center ? StringAlignment.Center : StringAlignment.Near;
				e.Graphics.TranslateTransform(this.Width / 2f, this.Height / 2f);
				e.Graphics.RotateTransform(this.angle);
				RectangleF layout = new RectangleF(-box.Width / 2f, -box.Height / 2f, box.Width, box.Height);
				e.Graphics.DrawString(this.headLineText, font, brush, layout, format);
				if (this.showLine)
				{
					e.Graphics.DrawLine(SystemPens.ControlDark, layout.Left, layout.Bottom - 1, layout.Right, layout.Bottom - 1);
				}
				e.Graphics.ResetTransform();
			}
		}
	}
}
