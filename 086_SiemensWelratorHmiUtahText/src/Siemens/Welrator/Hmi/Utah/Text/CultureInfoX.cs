using System;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A culture as the language system uses it: texts keep their contents in properties named after
	/// the culture of each language.
	/// </summary>
	[Serializable]
	public partial class CultureInfoX : CultureInfo
	{
		public CultureInfoX(string name)
			: base(name)
		{
		}

		public CultureInfoX(CultureInfo culture)
			: base(culture.Name)
		{
		}

		/// <summary>Whether the culture is installed on this machine.</summary>
		public bool IsInstalledCulture
		{
			get
			{
				// Mono lists no Win32 cultures: there each culture the runtime knows counts as installed.
				CultureInfo[] installed = GetCultures(CultureTypes.InstalledWin32Cultures);
				return (installed.Length > 0 ? installed : GetCultures(CultureTypes.AllCultures)).Any(c => string.Equals(c.Name, Name, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>The culture of the given name.</summary>
		public static CultureInfoX CreateCulture(string name)
		{
			return new CultureInfoX(name);
		}

		/// <summary>Whether a (property) name is the name of a culture, e.g. "de-DE".</summary>
		public static bool IsCultureName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			try
			{
				return GetCultureInfo(name).Name.Length > 0;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}
	}
}
