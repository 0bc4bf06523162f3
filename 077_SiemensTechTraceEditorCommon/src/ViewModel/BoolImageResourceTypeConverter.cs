using System;
using Siemens.Automation.Basics;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Converter from bool to ImageResource or Icon
    /// </summary>
    internal sealed class BoolImageResourceTypeConverter : TypeConverter
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="BoolImageResourceTypeConverter"/> class.
        /// </summary>
        /// <param name="trueValue">Image resource shown if value is true.</param>
        /// <param name="falseValue">Image resource shown if value is false.</param>
        public BoolImageResourceTypeConverter(ImageResource trueValue, ImageResource falseValue)
        {
            // Both images are required; the converter hands them out as they are and never
            // substitutes a default.
            ExceptionHelper.ThrowIfNull(trueValue, "trueValue");
            ExceptionHelper.ThrowIfNull(falseValue, "falseValue");
            m_TrueValue = trueValue;
            m_FalseValue = falseValue;
        }

        /// <summary>Returns whether this converter can convert a value to the specified type, using the specified context.</summary>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        /// <param name="context"> An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context. </param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert to. </param>
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(ImageResource))
            {
                // Conversion to ImageResource or Icon is offered only while both images are valid;
                // otherwise the base converter decides.
                return (m_TrueValue.IsValid && m_FalseValue.IsValid);
            }
            if (destinationType == typeof(Icon))
            {
                return (m_TrueValue.IsValid && m_FalseValue.IsValid);
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context.
        /// </summary>
        /// <returns>An <see cref="T:System.Object"/> that represents the converted value.</returns>
        /// <param name="context"> An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context. </param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed. </param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to. </param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            // The same validity check as CanConvertTo is repeated so a direct ConvertTo call
            // cannot return an invalid image.
            if (m_TrueValue.IsValid && m_FalseValue.IsValid
                && (destinationType == typeof(ImageResource) || destinationType == typeof(Icon)))
            {
                // The value is cast directly to bool, so a null or non-bool value throws here.
                ImageResource image = (bool) value ? m_TrueValue : m_FalseValue;
                if (destinationType == typeof(Icon))
                {
                    return image.Icon();
                }
                return image;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #region Private fields
        private readonly ImageResource m_TrueValue;
        private readonly ImageResource m_FalseValue;
        #endregion
    }
}
