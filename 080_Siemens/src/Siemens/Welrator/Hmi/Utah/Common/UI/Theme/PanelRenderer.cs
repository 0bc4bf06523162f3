/*
 * Paints a panel's background off-screen. A bitmap the size of the client area is filled with the
 * panel's back colour and, in flat 3D border mode, given a sunken two-pixel frame, then copied to
 * the screen in one call. The bitmap exists in the imageDraw field only while OnPaintBackground
 * runs, so DrawImage must be called from there.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class PanelRenderer : IPanelRenderer
	{
		private Image imageDraw;

		#region IPanelRenderer Members

		public void OnPaint(PaintEventArgs pevent, Panel panel, bool bFlat3DBorderMode)
		{
		}

		public void OnPaintBackground(PaintEventArgs pevent, Panel panel, bool bFlat3DBorderMode)
		{
			if (0 < pevent.ClipRectangle.Width)
			{
				if (0 < pevent.ClipRectangle.Height)
				{
					Graphics g = pevent.Graphics;
					{
						// Sized to the client area rather than the clip rectangle, so the whole
						// background is redrawn on every partial repaint.
						imageDraw = new Bitmap(panel.ClientSize.Width, panel.ClientSize.Height);

						DrawImage(panel, bFlat3DBorderMode);

						g.DrawImage(imageDraw, 0, 0, imageDraw.Width, imageDraw.Height);
						imageDraw.Dispose();
						imageDraw = null;
					}
				}
			}
		}

		#endregion

		private void DrawImage(Panel panel, bool bFlat3DBorderMode)
		{
			using (Graphics gImage = Graphics.FromImage(imageDraw))
			{
				gImage.Clear(panel.BackColor);

				if (bFlat3DBorderMode)
				{
					Pen darkPen = new Pen(Colors.DialogBackgroundDark, 1.0f);
					Pen lightPen = new Pen(Colors.DialogBackgroundLight, 1.0f);
					Pen bdLight = new Pen(Colors.DialogBackgroundLightLight, 1.0f);

					// Dark top and left edges with light bottom and right edges make the panel
					// look sunken.
					gImage.DrawLine(darkPen, 0, 0, imageDraw.Width - 1, 0);

					gImage.DrawLine(bdLight, 0, imageDraw.Height - 1, imageDraw.Width, imageDraw.Height - 1);
					gImage.DrawLine(lightPen, 1, imageDraw.Height - 2, imageDraw.Width - 2, imageDraw.Height - 2);

					gImage.DrawLine(darkPen, 0, 1, 0, imageDraw.Height - 2);

					gImage.DrawLine(bdLight, imageDraw.Width - 1, 1, imageDraw.Width - 1, imageDraw.Height - 2);
					gImage.DrawLine(lightPen, imageDraw.Width - 2, 1, imageDraw.Width - 2, imageDraw.Height - 2);

					darkPen.Dispose();   darkPen = null;	
					lightPen.Dispose();		lightPen = null;	
					bdLight.Dispose();		bdLight = null;		
				}
			}
		}
	}
}
