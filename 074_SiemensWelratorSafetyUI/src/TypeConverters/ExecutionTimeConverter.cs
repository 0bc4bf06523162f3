using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI.TypeConverters
{
	/// <summary>
	/// F-CPU Execution Time Converter for DomainGrid 
	/// Converts an uint cycletime to a MultiLanguageString
	/// </summary>
	public class ExecutionTimeConverter : TypeConverter
	{
		/// <summary>
		/// Determines whether this <paramref name="context" /> can convert from the specified source type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type" />
		/// that represents the type you wish to convert from.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(MultiLanguageString) || destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified destination type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <param name="culture">An optional <see cref="T:System.Globalization.CultureInfo" />
		/// representing the current culture.</param>
		/// <param name="value">The <see cref="T:System.Object" />
		/// to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type" />
		/// to convert the value to.</param>
		/// <returns>
		/// An <see cref="T:System.Object" />
		/// that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only a boxed uint is shown as a number. null, int and every other type fall through
			// to the "not available" text. A string request receives that text as a string.
			if ( value is uint )
			{
				return value.ToString();
			}

			MultiLanguageString notAvailable = new MultiLanguageString("MsgNotAvailable", typeof(PlusRuntimegroupView));
			return destinationType == typeof(string) ? (object)notAvailable.ToString() : notAvailable;

		}
	}
}
