/*
 * Shows a value together with its symbolic name when one of the named values matches it. The match
 * compares strings: the helper's text for each named value against the invariant text of the
 * input. The numeric part is always formatted by a formatter from the factory, with a format and
 * type that the helper may adjust. The result is either "name (number)" or just the number.
 */
using System.Collections.Generic;
using System.Globalization;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class NamedValueFormatter : IDisplayFormatter
    {
        /// <summary>
        /// Maps names to values. It may be null, and then no name is ever shown.
        /// </summary>
        private readonly IDictionary<string, ValueUnion> m_NamedValues;
        private readonly TraceDisplayFormat m_DisplayFormat;
        private readonly TraceConfigurationSignalTypeCode m_TypeCode;
        private readonly IDisplayFormatterFactory m_DisplayFormatFactory;
        private readonly INamedValueFormatterHelper m_NamedValueFormatterHelper;

        public NamedValueFormatter(
            IDictionary<string, ValueUnion> namedValues,
            TraceDisplayFormat displayFormat, 
            TraceConfigurationSignalTypeCode typeCode)
        {
            m_NamedValues = namedValues;
            m_DisplayFormat = displayFormat;
            m_TypeCode = typeCode;
            // Both collaborators are shared singletons, so this class holds no formatting state of
            // its own.
            m_DisplayFormatFactory = DisplayFormatterFactory.Instance;
            m_NamedValueFormatterHelper = NamedValueFormatterHelper.Instance;
        }

        public string Format(double value)
        {
            var formattedValueName = string.Empty;

            // Invariant text of the raw double, so 3.0 becomes "3". A named value matches only
            // when the helper's text is exactly that string.
            var formattedValue = value.ToString(CultureInfo.InvariantCulture);
            if (m_NamedValues != null)
            {
                // The first match in the dictionary's enumeration order wins, which matters when
                // several names share one value.
                foreach (var namedValue in m_NamedValues)
                {
                    var valueName = m_NamedValueFormatterHelper.GetStringValue(namedValue.Value, m_TypeCode);
                    if (valueName == formattedValue)
                    {
                        formattedValueName = namedValue.Key;
                        break;
                    }
                } 
            }
            
            // The numeric part is computed whether or not a name matched.
            var formattedTotalValue = GetFormattedValue(value);

            if (!string.IsNullOrEmpty(formattedValueName))
                formattedTotalValue = formattedValueName + " (" + formattedTotalValue + ")";

            return formattedTotalValue;
        }

        private string GetFormattedValue(double value)
        {
            TraceDisplayFormat displayFormat;
            TraceConfigurationSignalTypeCode typeCode;
            // The helper may replace the stored display format and type code before a formatter is
            // requested.
            m_NamedValueFormatterHelper.AllowDoubleValues(m_DisplayFormat, m_TypeCode, out displayFormat, out typeCode);
           
            // A new formatter is created on every Format call and then dropped.
            return m_DisplayFormatFactory.GetDisplayFormatter(displayFormat, typeCode).Format(value);
        }
    }
}
