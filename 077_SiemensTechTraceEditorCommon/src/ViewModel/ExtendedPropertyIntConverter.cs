using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Converter that shows an empty text while the property is disabled.
    /// </summary>
    internal class ExtendedPropertyIntConverter : TypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedPropertyIntConverter"/> class.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        public ExtendedPropertyIntConverter(IPropertyAdapter propertyAdapter)
        {
            this.propertyAdapter = propertyAdapter;
        }

        #region TypeConverter Members

        /// <summary> 
        ///  convert object to string.
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <param name="destinationType">Input destination type.</param>
        /// <returns>Output value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // While the adapter is disabled, every value shows as empty text, whatever the
            // destination type.
            if (!propertyAdapter.Enable)
            {
                // null will be displayed in property browser -> return empty string instead.
                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }


        #endregion

        private IPropertyAdapter propertyAdapter;
    }
}
