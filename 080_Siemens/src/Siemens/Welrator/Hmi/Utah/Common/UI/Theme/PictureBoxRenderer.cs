/*
 * Draws a one-pixel raised bevel for a picture box, white on the top and left and dark grey on the
 * bottom and right, while background painting does nothing. OnPaint returns early when the clip
 * area has no width or height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class PictureBoxRenderer : IPictureBoxRenderer
	{
		private Image imageDraw;

		#region IPictureBoxRenderer Members

		public void OnPaint(PaintEventArgs pevent)
		{
			if (pevent.ClipRectangle.Width == 0 || pevent.ClipRectangle.Height == 0)
			{
				return;
			}

			// Lines go straight onto the control's surface, unlike PanelRenderer, which composes
			// them off-screen first.
			Graphics gImage = pevent.Graphics;

			DrawImage(gImage);
		}

		public void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		#endregion

		private void DrawImage(Graphics gImage)
		{
			Pen darkPen    = new Pen(new SolidBrush(Color.FromArgb(99, 101, 99)), 1.0f);
			Pen lightPen   = new Pen(new SolidBrush(Color.FromArgb(239, 239, 239)), 1.0f);
			Pen bdLight    = new Pen(new SolidBrush(Color.White), 1.0f);

			gImage.DrawLine(bdLight, 0, 0, imageDraw.Width - 1, 0);

			gImage.DrawLine(darkPen, 0, imageDraw.Height - 1, imageDraw.Width, imageDraw.Height - 1);

			gImage.DrawLine(bdLight, 0, 1, 0, imageDraw.Height - 2);

			gImage.DrawLine(darkPen, imageDraw.Width - 1, 1, imageDraw.Width - 1, imageDraw.Height - 2);

			darkPen.Dispose();		darkPen = null;	
			lightPen.Dispose();							
			bdLight.Dispose();		bdLight = null;		
		}
	}
}
