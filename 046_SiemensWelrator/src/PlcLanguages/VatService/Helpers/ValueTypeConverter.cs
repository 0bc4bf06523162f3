/*
 * Converts strings to enum, numeric and date values and formats values back, using invariant
 * culture so that results do not depend on the current locale.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Helpers
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Xml;

	static class ValueTypeConverter
	{
		/// <summary>
		/// Enum names are matched ignoring case. Null or whitespace gives defaultValue, and an
		/// unknown name throws.
		/// </summary>
		public static T ToEnum<T>(this string value, T defaultValue) where T : struct, IConvertible
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return defaultValue;
			}

			return (T)Enum.Parse(typeof(T), value, true);
		}

		public static DateTime ToDateTimeFromXml(this string value)
		{
			// The parsed time is converted to UTC.
			return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc);
		}

		public static T ToType<T>(this string value, T defaultValue = default(T)) where T : struct, IConvertible
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return defaultValue;
			}

			// With invariant culture, "1.5" becomes 1.5 for a double even where the local decimal
			// separator is a comma.
			return (T)((IConvertible)value).ToType(typeof(T), CultureInfo.InvariantCulture);
		}

		public static string ToString<T>(T value) where T : struct, IConvertible
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
