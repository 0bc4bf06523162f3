using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.TypeConverters
{
	/// <summary>
	/// F-CPU CycleTime Converter for DomainGrid 
	/// Converts an int cycletime to a MultiLanguageString
	/// </summary>
	public class CycleTimeConverter : TypeConverter
	{
		/// <summary>
		/// Determines whether this <paramref name="context" /> can convert from the specified source type.
		/// </summary>
		/// <param name="context">
		/// An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.
		/// </param>
		/// <param name="destinationType">A <see cref="T:System.Type" />
		/// that represents the type you wish to convert from.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return (base.CanConvertTo(context, destinationType) || (destinationType == typeof(MultiLanguageString)) ||
					(destinationType == typeof(string)));
		}

		/// <summary>
		/// Converts the given value object to the specified destination type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <param name="culture">An optional <see cref="T:System.Globalization.CultureInfo" />
		/// representing the current culture.</param>
		/// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type" />
		/// to convert the value to.</param>
		/// <returns>
		/// An <see cref="T:System.Object" /> that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}

			// -1 is the value ConvertFrom produces for unparsable input. Here it is shown as 0, so
			// an invalid entry displays as "0" and not "-1".
			if (value.ToString() == "-1")
			{
				// Overwrite -1 as CycleTimeValue with 0 
				value = 0.ToString();
			}

			if (destinationType == typeof(MultiLanguageString))
			{
				return new MultiLanguageString(value.ToString());
			}
			if (destinationType == typeof(string))
			{
				return value.ToString();
			}
			// Returns null for any destination type other than MultiLanguageString or string, even
			// when base.CanConvertTo accepted that type.
			return null;
		}

		/// <summary>
		/// Determines whether this<paramref name="context" /> can convert an object of the given type to the type of this converter.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <param name="sourceType">A <see cref="T:System.Type" />
		/// that represents the type you wish to convert from.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (base.CanConvertFrom(context, sourceType) || (sourceType == typeof(MultiLanguageString)) ||
					(sourceType == typeof(string)));
		}

		/// <summary>
		/// Converts the given value object to the type of this converter, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <param name="culture">An optional <see cref="T:System.Globalization.CultureInfo" />
		/// representing the current culture.</param>
		/// <param name="value">The <see cref="T:System.Object" />
		/// to convert.</param>
		/// <returns>
		/// An <see cref="T:System.Object" />
		/// that represents the converted value.
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}

			// Text that does not parse as an int is returned as -1, not as an error. For example
			// "abc" gives -1, and ConvertTo later shows that as 0.
			int convertedValue;
			// Set to -1 if input value is not valid
			if (!int.TryParse(value.ToString(), out convertedValue))
			{
				convertedValue = -1;
			}

			return convertedValue;
		}

		/// <summary>
		/// Gets a value indicating whether this object supports a standard set of values that can be picked from a list.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <returns>
		/// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> should be called to find a common set of values the object supports; otherwise, false.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Always true, so the grid always asks GetStandardValues and therefore always needs a
			// PETypeDescriptorContext.
			return true;
		}

		/// <summary>
		/// Gets a collection of standard values for the data type this type converter is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be null.</param>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> that holds a standard set of valid values, or null if the data type does not support a standard set of values.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="context "/>is null.</exception>
		/// <exception cref="T:System.InvalidOperationException">Expected exception after using <code>context</code>
		/// Check that context was queried with a Domain Grid context.</exception>
		/// <exception cref="T:System.ArgumentException"><paramref name="context"/> is not of concret Type <see cref="PETypeDescriptorContext"/>.</exception>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if ( null == context )
			{
				throw new ArgumentNullException("context");
			}

			// The direct cast throws InvalidCastException if the context is not a
			// PETypeDescriptorContext. The list is only available when the converter is used from
			// the domain grid.
			IPropertyAdapter propertyAdapter = ((PETypeDescriptorContext)context).PropertyAdapter;
			if ( !( propertyAdapter is IStandardValues ) )
			{
				throw new InvalidOperationException("The given property adapter does not implement the IStandardValues interface.");
			}
			return new StandardValuesCollection(((IStandardValues)propertyAdapter).GetStandardValues());
		}

		/// <summary>
		/// Gets a value indicating whether the list of standard values returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> is an exclusive list of possible values, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.</param>
		/// <returns>
		/// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> is an exhaustive list of possible values; false if other values are possible.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// False lets the user type a value that is not in the list. The list only offers
			// suggestions.
			return false;
		}

		/// <summary>
		/// Determines whether this <paramref name="context " />instance can perform a conversion from a string to the type of converter.
		/// </summary>
		/// <param name="context">A <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// object that provides the context information.</param>
		/// <param name="value">A <see cref="T:System.String" />
		/// that represents the formatted type of the converter.</param>
		/// <returns>
		/// true if the string used in the value parameter is a valid type; otherwise, false.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">value is null.</exception>
		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}
			bool isValid = false;
			int converted;

			if (int.TryParse(value.ToString(), out converted))
				isValid = true;
			// Any text that parses as an int is valid, including "-1" and negative numbers. Range
			// checks are left to whoever consumes the value.
			return base.IsValid(context, value) || isValid;
		}
	}
}
