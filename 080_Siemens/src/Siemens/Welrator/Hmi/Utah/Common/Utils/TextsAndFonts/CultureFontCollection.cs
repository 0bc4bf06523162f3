using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts
{
	/// <summary>
	/// The installed font families for a culture, with the script (GDI character set) the culture's
	/// texts are written in, taken from its ANSI code page. For device fonts only the families that
	/// can be drawn in their regular style are kept.
	/// </summary>
	public class CultureFontCollection
	{
		private readonly CultureInfo cultureInfo;
		private readonly bool deviceFontsOnly;

		public CultureFontCollection(CultureInfo cultureInfo)
			: this(cultureInfo, false)
		{
		}

		public CultureFontCollection(CultureInfo cultureInfo, bool deviceFontsOnly)
		{
			this.cultureInfo = cultureInfo;
			this.deviceFontsOnly = deviceFontsOnly;
		}

		/// <summary>The script of the culture; Western for a code page without its own character set.</summary>
		public FontCharSet FontCharSet
		{
			get
			{
				switch (this.cultureInfo.TextInfo.ANSICodePage)
				{
					case 1250: return new FontCharSet("Central European", 238);
					case 1251: return new FontCharSet("Cyrillic", 204);
					case 1253: return new FontCharSet("Greek", 161);
					case 1254: return new FontCharSet("Turkish", 162);
					case 1255: return new FontCharSet("Hebrew", 177);
					case 1256: return new FontCharSet("Arabic", 178);
					case 1257: return new FontCharSet("Baltic", 186);
					case 1258: return new FontCharSet("Vietnamese", 163);
					case 874: return new FontCharSet("Thai", 222);
					case 932: return new FontCharSet("Japanese", 128);
					case 936: return new FontCharSet("Chinese Simplified", 134);
					case 949: return new FontCharSet("Hangul", 129);
					case 950: return new FontCharSet("Chinese Traditional", 136);
					default: return new FontCharSet("Western", 0);
				}
			}
		}

		/// <summary>The installed font families (FontFamily) the collection offers.</summary>
		public ICollection Families
		{
			get
			{
				ArrayList families = new ArrayList();
				using (InstalledFontCollection installed = new InstalledFontCollection())
				{
					foreach (FontFamily family in installed.Families)
					{
						if (!this.deviceFontsOnly || family.IsStyleAvailable(FontStyle.Regular))
						{
							families.Add(family);
						}
					}
				}
				return families;
			}
		}
	}
}
