using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;


namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Converter from ulong to string
    /// </summary>
    internal class LTimePropTypeConverter : LTimeTypeConverter
    {
        #region TypeConverter member overrides

        /// <summary>Converts the given value object to the specified type, using the specified context.</summary>
        /// <returns>An <see cref="T:System.Object"/> that represents the converted value.</returns>
        /// <param name="context"> An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context. </param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed. </param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to. </param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Non-ulong values and other destination types go to the LTimeTypeConverter base.
            if (value is ulong)
            {
                if (destinationType == typeof(ulong))
                {
                    return value;
                }
                if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
                {
                    // ulong is always positive
                    if (((ulong)value) == 0)
                    {
                        // Zero shows as an empty field instead of a zero duration.
                        return string.Empty;
                    }
                    else
                    {
                        // Convert.ToInt64 throws OverflowException for values above long.MaxValue.
                        var result = LTimeTypeConverter.GetTimeString(Convert.ToInt64(value), "_");
                        if (destinationType == typeof(MultiLanguageString))
                        {
                            return new MultiLanguageString(result);
                        }
                        return result;
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
