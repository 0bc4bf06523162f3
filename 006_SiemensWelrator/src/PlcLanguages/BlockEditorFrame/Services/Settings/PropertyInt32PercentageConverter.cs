using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings {
    /// <summary>
    /// Int32 property converter depending on a collection of standard values and a "%" suffix
    /// </summary>
    public class PropertyInt32PercentageConverter : PropertyInt32Converter {

        #region Constructors
        /// <summary>
        /// Constructor taking a collection of standard values
        /// </summary>
        /// <param name="standardvalues">Collection of standard values</param>
        public PropertyInt32PercentageConverter(ICollection standardvalues)
            : base(standardvalues) {
        }
        #endregion

        /// <summary>
        /// Converts a property value in % to an Int32 value
        /// </summary>
        /// <param name="context">ITypeDescriptorContext value</param>
        /// <param name="culture">Culture</param>
        /// <param name="value">Value to convert</param>
        /// <returns>Converted value</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            // Null is rejected before ToString is called.
            if(value == null) {
                throw new ArgumentNullException("value");
            }

            string strvalue = value.ToString();
            // Only one trailing "%" is stripped: "125%" gives 125 and "125" also gives 125, while
            // "12%%" leaves "12%", which fails to parse.
            if(strvalue.EndsWith("%")) {
                strvalue = strvalue.Substring(0, strvalue.Length - 1);
            }
            return base.ConvertFrom(context, culture, strvalue);
        }

        /// <summary>
        /// Converts an Int32 property value to a percentage value
        /// </summary>
        /// <param name="context">ITypeDescriptorContext value</param>
        /// <param name="culture">Culture</param>
        /// <param name="value">Value to convert</param>
        /// <param name="destinationType">Type to convert to</param>
        /// <returns>Converted value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            // "%" is appended whatever destinationType is requested, so the result is always a
            // string. For example, 125 gives "125%".
            return string.Format("{0}%", base.ConvertTo(context, culture, value, destinationType));
        }
    }
}
