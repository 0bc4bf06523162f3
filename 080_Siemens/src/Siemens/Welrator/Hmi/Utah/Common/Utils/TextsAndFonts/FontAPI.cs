using System;
using System.Globalization;
using System.Runtime.InteropServices;

using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts
{
	/// <summary>
	/// The GDI character sets and Windows language groups of cultures (from their ANSI code page),
	/// and whether a font family has a character set (asked of GDI).
	/// </summary>
	public static class FontAPI
	{
		public const byte AnsiCharset = 0;
		public const byte SymbolCharset = 2;

		// ANSI code page: GDI character set, Windows language group id, its name.
		private static readonly object[][] CodePages =
		{
			new object[] { 1252, (byte)0, 1, "Western Europe and United States" },
			new object[] { 1250, (byte)238, 2, "Central Europe" },
			new object[] { 1257, (byte)186, 3, "Baltic" },
			new object[] { 1253, (byte)161, 4, "Greek" },
			new object[] { 1251, (byte)204, 5, "Cyrillic" },
			new object[] { 1254, (byte)162, 6, "Turkish" },
			new object[] { 932, (byte)128, 7, "Japanese" },
			new object[] { 949, (byte)129, 8, "Korean" },
			new object[] { 950, (byte)136, 9, "Traditional Chinese" },
			new object[] { 936, (byte)134, 10, "Simplified Chinese" },
			new object[] { 874, (byte)222, 11, "Thai" },
			new object[] { 1255, (byte)177, 12, "Hebrew" },
			new object[] { 1256, (byte)178, 13, "Arabic" },
			new object[] { 1258, (byte)163, 14, "Vietnamese" },
		};

		/// <summary>The GDI character set of the culture's ANSI code page (ANSI where it has none of its own).</summary>
		public static byte GetCharacterSet(CultureInfo culture)
		{
			object[] entry = EntryOf(culture?.TextInfo.ANSICodePage ?? 0);
			return entry == null ? AnsiCharset : (byte)entry[1];
		}

		/// <summary>The language group of the culture (by its LCID); null where its code page belongs to none.</summary>
		public static LanguageGroupInfo GetLanguageGroupInfo(int lcid)
		{
			object[] entry;
			try
			{
				entry = EntryOf(CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage);
			}
			catch (CultureNotFoundException)
			{
				return null;
			}
			return entry == null ? null : new LanguageGroupInfo((int)entry[2], (string)entry[3]);
		}

		/// <summary>Whether the font family has the character set (false where GDI cannot be asked).</summary>
		public static bool IsCharSetAvailable(System.Drawing.FontFamily fontFamily, byte charSet)
		{
			return fontFamily != null && IsCharSetAvailable(fontFamily.Name, charSet);
		}

		/// <summary>The scripts (character sets) the font family has, of the code pages known and the symbol set.</summary>
		public static FontCharSet[] GetFontScript(System.Drawing.FontFamily fontFamily)
		{
			System.Collections.Generic.List<FontCharSet> scripts = new System.Collections.Generic.List<FontCharSet>();
			foreach (object[] entry in CodePages)
			{
				if (IsCharSetAvailable(fontFamily, (byte)entry[1]))
				{
					scripts.Add(new FontCharSet((string)entry[3], (byte)entry[1]));
				}
			}
			if (IsCharSetAvailable(fontFamily, SymbolCharset))
			{
				scripts.Add(new FontCharSet("Symbol", SymbolCharset));
			}
			return scripts.ToArray();
		}

		/// <summary>The scripts of the font family; a script does not depend on the style.</summary>
		public static FontCharSet[] GetFontScript(System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle style)
		{
			return GetFontScript(fontFamily);
		}

		public static FontCharSet[] GetFontScript(System.Drawing.Graphics graphics, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle style)
		{
			return GetFontScript(fontFamily);
		}

		/// <summary>The script of the culture's code page.</summary>
		public static FontCharSet GetCultureFontScript(CultureInfo culture)
		{
			object[] entry = EntryOf(culture?.TextInfo.ANSICodePage ?? 0);
			return entry == null ? new FontCharSet("Western Europe and United States", AnsiCharset) : new FontCharSet((string)entry[3], (byte)entry[1]);
		}

		public static bool IsCharSetAvailable(string fontFamilyName, byte charSet)
		{
			LOGFONT logFont = new LOGFONT { lfCharSet = charSet, lfFaceName = fontFamilyName };
			bool found = false;
			IntPtr hdc = IntPtr.Zero;
			try
			{
				hdc = CreateCompatibleDC(IntPtr.Zero);
				EnumFontFamiliesEx(hdc, ref logFont, (IntPtr font, IntPtr metric, int fontType, IntPtr lParam) =>
				{
					found = true;
					return 0;
				}, IntPtr.Zero, 0);
			}
			catch (DllNotFoundException)
			{
				return false;
			}
			catch (EntryPointNotFoundException)
			{
				return false;
			}
			finally
			{
				if (hdc != IntPtr.Zero)
				{
					DeleteDC(hdc);
				}
			}
			return found;
		}

		private static object[] EntryOf(int codePage)
		{
			foreach (object[] entry in CodePages)
			{
				if ((int)entry[0] == codePage)
				{
					return entry;
				}
			}
			return null;
		}

		private delegate int EnumFontFamExProc(IntPtr logFont, IntPtr textMetric, int fontType, IntPtr lParam);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct LOGFONT
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
		private static extern int EnumFontFamiliesEx(IntPtr hdc, ref LOGFONT logFont, EnumFontFamExProc proc, IntPtr lParam, uint flags);

		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteDC(IntPtr hdc);
	}
}
