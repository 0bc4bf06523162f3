using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Shows a colour property as text: a theme colour by its name, any other colour as a colour
	/// name or its ARGB values; a gradient as its colours in order, separated by "; ".
	/// </summary>
	public class ComplexColorToStringConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is ComplexColor complexColor)
			{
				if (complexColor.IsSimpleColor)
				{
					return ToText(complexColor.SimpleColor, context, culture);
				}
				return string.Join("; ", complexColor.GradientColor.SimpleColors.Select(c => ToText(c, context, culture)));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		private static string ToText(SimpleColor color, ITypeDescriptorContext context, CultureInfo culture)
		{
			if (color == null)
			{
				return string.Empty;
			}
			if (color.IsThemeColor)
			{
				return color.ThemeColor;
			}
			return TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(context, culture, color.ColorValue);
		}
	}
}
