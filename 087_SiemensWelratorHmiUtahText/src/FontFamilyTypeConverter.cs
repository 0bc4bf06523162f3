using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Converts the font families of the device language font settings to and from their names.
	/// The families made from names are kept (they hold GDI resources) until ReleaseResources.
	/// </summary>
	public class FontFamilyTypeConverter : TypeConverter
	{
		private static readonly Dictionary<string, FontFamily> families = new Dictionary<string, FontFamily>(StringComparer.OrdinalIgnoreCase);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string name = value as string;
			if (name == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			name = name.Trim();
			if (name.Length == 0)
			{
				return null;
			}
			lock (families)
			{
				FontFamily family;
				if (!families.TryGetValue(name, out family))
				{
					// An unknown family name throws ArgumentException, as the font families do.
					family = new FontFamily(name);
					families[name] = family;
				}
				return family;
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				FontFamily family = value as FontFamily;
				return family != null ? family.Name : (value == null ? string.Empty : value.ToString());
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>Disposes the font families made from names.</summary>
		public static void ReleaseResources()
		{
			lock (families)
			{
				foreach (FontFamily family in families.Values)
				{
					family.Dispose();
				}
				families.Clear();
			}
		}
	}
}
