/*
 * Paints a one-pixel raised bevel on a button, white along the top and left edges and dark grey
 * along the bottom and right. Background painting does nothing, and OnPaint returns early when the
 * clip area is empty.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class ButtonRenderer : IButtonRenderer
	{
		#region IButtonRenderer Members

		public void OnPaint(PaintEventArgs pevent)
		{
			if (pevent.ClipRectangle.Width == 0 || pevent.ClipRectangle.Height == 0)
			{
				return;
			}

			DrawImage(pevent);
		}

		public void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		#endregion

		private void DrawImage(PaintEventArgs pevent)
		{
			Graphics g = pevent.Graphics;
			// Size comes from the clip rectangle, not the control, so an 80x24 clip puts the right
			// edge at x=79 and the bottom at y=23.
			int width  = pevent.ClipRectangle.Width;
			int height = pevent.ClipRectangle.Height;

			Pen darkPen = new Pen(Color.FromArgb(99, 101, 99), 1.0f);
			Pen lightPen = new Pen(Color.FromArgb(239, 239, 239), 1.0f);
			Pen bdLight = new Pen(Color.White, 1.0f);

			g.DrawLine(bdLight, 0, 0, width - 1, 0);

			g.DrawLine(darkPen, 0, height - 1, width, height - 1);

			g.DrawLine(bdLight, 0, 1, 0, height - 2);

			g.DrawLine(darkPen, width - 1, 1, width - 1, height - 2);

			darkPen.Dispose();  darkPen = null;
			lightPen.Dispose();	lightPen = null;
			bdLight.Dispose();	bdLight = null;
		}
	}
}
