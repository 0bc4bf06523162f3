using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Shows an option's value (e.g. a language choice) as its text in the options grid and hands a
	/// typed text back as it is; the option's setter turns the text into its value.
	/// </summary>
	public class OptionsGenericTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return value is string ? value : base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return value?.ToString() ?? string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
