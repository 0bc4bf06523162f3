using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Measures texts as the devices draw them (with GDI, as TextRenderer does, not GDI+): the size a
	/// text takes in a font, optionally one pixel wider for the devices that draw with it.
	/// </summary>
	public static class GdiHelper
	{
		/// <summary>How a measured width is adjusted for the device.</summary>
		public enum TextSpecialAdjust
		{
			None,
			AddPixel,
			// The names the font lists measure with: no adjustment, and the one of the ES2 panels.
			NoAdjust = None,
			ES2 = AddPixel
		}

		private const TextFormatFlags MeasureFlags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;

		public static Size MeasureStringGdi(Graphics graphics, string text, Font font, TextSpecialAdjust adjust)
		{
			return MeasureStringGdi(graphics, text, font, false, adjust);
		}

		/// <summary>The size of the text in the font (each line; an empty text is one character high).</summary>
		public static Size MeasureStringGdi(Graphics graphics, string text, Font font, bool windowsCE, TextSpecialAdjust adjust)
		{
			if (font == null)
			{
				return Size.Empty;
			}
			Size size = graphics != null
				? TextRenderer.MeasureText(graphics, text ?? string.Empty, font, new Size(int.MaxValue, int.MaxValue), MeasureFlags)
				: TextRenderer.MeasureText(text ?? string.Empty, font, new Size(int.MaxValue, int.MaxValue), MeasureFlags);
			if (string.IsNullOrEmpty(text))
			{
				size.Width = 0;
			}
			if (adjust == TextSpecialAdjust.AddPixel && size.Width > 0)
			{
				size.Width += 1;
			}
			return size;
		}

		/// <summary>The size of the text in the font.</summary>
		public static Size GetTextExtent(Graphics graphics, Font font, string text)
		{
			return MeasureStringGdi(graphics, text, font, false, TextSpecialAdjust.None);
		}
	}
}
