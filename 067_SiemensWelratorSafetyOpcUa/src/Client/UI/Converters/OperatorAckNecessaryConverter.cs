using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.Converters
{
    /// <summary>
    /// Shows a bool as the word "manually" or "automatically" in a property grid; the exclusive
    /// standard values make the grid offer only those two choices.
    /// </summary>
    public class OperatorAckNecessaryConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // Only a boxed true maps to "manually"; false, null or any non-bool value maps to
            // "automatically".
            return (value is bool && (bool)value == true) ? "manually" : "automatically";
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return StandardValues;
        }

        /// <summary>
        /// The order false, true sets the order of the entries offered in the drop-down.
        /// </summary>
        private StandardValuesCollection StandardValues { get; set; } = new StandardValuesCollection(new bool[] { false, true });
    }
}
