using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;

using Siemens.TechTrace.Editor.Common.CultureVariant;


namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Converter from color to display string
    /// </summary>
    internal sealed class AdvancedColorPickerTypeConverter : ColorPickerTypeConverter
    {
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the <see cref="AdvancedColorPickerTypeConverter"/> class.
        /// </summary>
        public AdvancedColorPickerTypeConverter()
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="AdvancedColorPickerTypeConverter"/> class.
        /// </summary>
        /// <param name="colorList">The color string list.</param>
        public AdvancedColorPickerTypeConverter(Color[] colorList) : base(colorList)
        {
        }
        #endregion

        #region TypeConverter member overrides

        /// <summary>
        /// Converts the value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Destination type.</param>
        /// <returns>The value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null or non-Color value is left to the base converter.
            if (!(value is Color))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            var color = (Color)value;
            // Color.Empty displays as empty text instead of the base converter's name for it.
            if (Color.Empty == color)
            {
                return string.Empty;
            }
            return base.ConvertTo(context, culture, color, destinationType);
        }

        #endregion
    }
}
