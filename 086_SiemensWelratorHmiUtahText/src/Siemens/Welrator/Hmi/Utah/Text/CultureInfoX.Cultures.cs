using System;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The cultures a project language can be of, and whether a culture name is installed.</summary>
	public partial class CultureInfoX
	{
		/// <summary>Which cultures <see cref="GetCustomCultures(CustomCultureTypes)"/> lists.</summary>
		public enum CustomCultureTypes
		{
			All
		}

		/// <summary>All cultures (not the invariant one), as the language system uses them.</summary>
		public static CultureInfoX[] GetCustomCultures(CustomCultureTypes types = CustomCultureTypes.All)
		{
			return GetCultures(CultureTypes.AllCultures)
				.Where(culture => culture.Name.Length > 0)
				.Select(culture => new CultureInfoX(culture))
				.ToArray();
		}

		/// <summary>Whether the name is that of a culture installed on this machine.</summary>
		public static bool IsInstalledCultureName(string name)
		{
			return IsCultureName(name) && new CultureInfoX(name).IsInstalledCulture;
		}
	}
}
