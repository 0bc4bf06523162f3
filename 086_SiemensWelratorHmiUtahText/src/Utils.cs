using System.Drawing.Printing;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Helper functions for thumbnail images.
	/// </summary>
	public class Utils
	{
		public static Size GetThumbnailSize(Size originalSize, Size targetRect)
		{
			Size retVal;
			// An image smaller than the target in both directions keeps its size; matching the
			// target in either direction is scaled.
			if (originalSize.Width < targetRect.Width && originalSize.Height < targetRect.Height)
			{
				retVal = originalSize;
			}
			else
			{
				
				// Factor gives difference of both heights e.g. 10 pixel difference of 90 is factor 9
				double factor = (double) originalSize.Width / (double) targetRect.Width;
				
				// in case of narrow and big height the smaller factor is used so the diffenent between both is smaller
				// e.g. on other  15 pixel difference to 90 is factor 6
				// 15 pixels are visible
				double rheight = (double) originalSize.Height / (double) targetRect.Height;
				// The larger of the two ratios is used so both sides fit, e.g. 200x100 into
				// 100x100 gives ratios 2 and 1, factor 2, so 100x50 before the margin.
				if (factor < rheight)
				{
					factor = rheight;
				}

				// Two pixels are taken off each side, then both are clamped to at least 4, so the
				// result is never smaller than 4x4 even for a very narrow image.
				int width = (int) (originalSize.Width / factor) -2;
				int height = (int) (originalSize.Height / factor) -2;
				if (width < 4)
				{
					width = 4;
				}
				if (height < 4)
				{
					height = 4;
				}
				Size newSize = new Size(width, height);
				retVal = newSize;
			}
			return retVal;
		}

        public static System.Drawing.Bitmap GetThumbnailBitmap(System.Drawing.Image image, Size targetRect)
		{
			Size newSize = targetRect;
			// When the image fits, newSize stays the full target, so the image is stretched to
			// fill the bitmap rather than kept at its own size.
			if (image.Width > targetRect.Width
				|| image.Height > targetRect.Height)
			{
				newSize = GetThumbnailSize(image.Size, new Size(targetRect.Width, targetRect.Height));
			}

            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(targetRect.Width, targetRect.Height);
			System.Drawing.Graphics gr = null;
			if (bmp != null)
			{
				gr = Graphics.FromImage(bmp);
			}
			if (gr != null)
			{
				gr.Clear(Color.White);
				// Integer halving centres the image; an odd leftover puts the extra pixel on the
				// right or bottom.
				gr.DrawImage(image, (targetRect.Width - newSize.Width) / 2, (targetRect.Height - newSize.Height) / 2, newSize.Width, newSize.Height);
				gr.Dispose();
			}
			// The caller owns the returned bitmap and must dispose it.
			return bmp;
		}
	}
}
