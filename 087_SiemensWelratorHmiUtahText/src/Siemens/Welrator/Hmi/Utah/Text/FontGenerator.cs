using System;
using System.Drawing;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Creates the fonts of the HMI parts and of the devices' font lists: fonts in whole points, their
	/// ids, and their scaling when a device's screen size changes.
	/// </summary>
	public static class FontGenerator
	{
		public static Font GenerateFont(string familyName, float emSize)
		{
			return new Font(familyName, emSize);
		}

		public static Font GenerateFont(string familyName, float emSize, FontStyle style)
		{
			return new Font(familyName, emSize, style);
		}

		public static Font GenerateFont(Font prototype, FontStyle newStyle)
		{
			return new Font(prototype, newStyle);
		}

		public static Font GenerateFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet)
		{
			return new Font(familyName, emSize, style, unit, gdiCharSet);
		}

		public static Font GenerateFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont)
		{
			return new Font(familyName, emSize, style, unit, gdiCharSet, gdiVerticalFont);
		}

		/// <summary>A font size in whole points (at least 1), rounded half away from zero.</summary>
		public static int GetNormalizedFontSize(double size)
		{
			return Math.Max(1, (int)Math.Round(size, MidpointRounding.AwayFromZero));
		}

		/// <summary>The font in whole points, with the given character set.</summary>
		public static Font GetNormalizedFont(Font font, byte gdiCharSet)
		{
			return new Font(font.FontFamily.Name, GetNormalizedFontSize(font.SizeInPoints), font.Style, GraphicsUnit.Point, gdiCharSet, font.GdiVerticalFont);
		}

		/// <summary>The id of a font: family, size in points and style, e.g. "Tahoma, 8pt, Bold".</summary>
		public static string CreateFontId(Font font)
		{
			if (font == null)
			{
				return null;
			}
			return string.Format(CultureInfo.InvariantCulture, "{0}, {1}pt, {2}", font.Name, font.SizeInPoints, font.Style);
		}

		/// <summary>
		/// The factor by which fonts grow or shrink when a screen of the old size becomes one of the new
		/// size: the smaller of the two ratios, so that texts still fit; 1 where the old size is empty.
		/// </summary>
		public static double CalculateFontScaleFactor(Size oldScreenSize, Size newScreenSize)
		{
			if (oldScreenSize.Width <= 0 || oldScreenSize.Height <= 0)
			{
				return 1.0;
			}
			return Math.Min((double)newScreenSize.Width / oldScreenSize.Width, (double)newScreenSize.Height / oldScreenSize.Height);
		}
	}
}
