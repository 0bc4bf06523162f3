using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;


namespace Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo
{
	/// <summary>
	/// What a font holds: its family name, and which characters of a text it has no glyph for.
	/// </summary>
	public static class FontInfo
	{
		private const uint GGI_MARK_NONEXISTING_GLYPHS = 0x0001;

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
		private static extern uint GetGlyphIndicesW(IntPtr hdc, string lpstr, int c, [Out] ushort[] pgi, uint fl);

		[DllImport("gdi32.dll")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr ho);

		public static string GetFamilyName(Font font)
		{
			return font?.FontFamily.Name;
		}

		/// <summary>
		/// The characters of the text (each once, in order) that the font has no glyph for; empty
		/// where the text has none or the glyphs cannot be read here.
		/// </summary>
		public static string GetCharsNotInFontGlyph(string text, Font font)
		{
			if (string.IsNullOrEmpty(text) || font == null)
			{
				return string.Empty;
			}
			ushort[] glyphs = new ushort[text.Length];
			try
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					IntPtr hdc = graphics.GetHdc();
					IntPtr hfont = font.ToHfont();
					IntPtr old = SelectObject(hdc, hfont);
					try
					{
						GetGlyphIndicesW(hdc, text, text.Length, glyphs, GGI_MARK_NONEXISTING_GLYPHS);
					}
					finally
					{
						SelectObject(hdc, old);
						DeleteObject(hfont);
						graphics.ReleaseHdc(hdc);
					}
				}
			}
			catch (DllNotFoundException)
			{
				return string.Empty;
			}
			catch (EntryPointNotFoundException)
			{
				return string.Empty;
			}
			StringBuilder missing = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (glyphs[i] == 0xFFFF && missing.ToString().IndexOf(text[i]) < 0)
				{
					missing.Append(text[i]);
				}
			}
			return missing.ToString();
		}
	}
}
