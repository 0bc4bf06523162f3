using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Shows a format pattern (e.g. "999.99") with the decimal separator of the user interface's
	/// language and stores it with '.', as the format pattern editor lists it.
	/// </summary>
	public class UIFormatPatternTypeConverter : StringConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is string pattern)
			{
				return pattern.Replace('.', Separator);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string pattern)
			{
				return pattern.Replace(Separator, '.');
			}
			return base.ConvertFrom(context, culture, value);
		}

		private static char Separator
		{
			get { return Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0]; }
		}
	}
}
