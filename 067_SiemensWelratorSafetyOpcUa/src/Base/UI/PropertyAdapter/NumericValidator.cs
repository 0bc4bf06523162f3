/*
 * Validates property input text as an unsigned whole number within inclusive bounds and reports
 * the outcome to an optional error info.
 */
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter
{
    /// <summary>
    /// Accepts only whole numbers in the exact decimal text form that uint.ToString() produces, within the given
    /// bounds (both included).
    /// </summary>
    public class NumericValidator : IPropertyValidateValue
    {
        private readonly uint m_MinValue;
        private readonly uint m_MaxValue;

        public NumericValidator(uint minValue, uint maxValue)
        {
            m_MinValue = minValue;
            m_MaxValue = maxValue;
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            var stringValue = inputValue as string;
            // The round-trip check rejects text that parses but is not in canonical form. With
            // bounds 1 to 100, "42" passes, while "042", "+42" and " 42" all parse to 42 but
            // differ from "42" and fail. A non-string input, such as a boxed uint, fails at the
            // cast.
            var succeeded = stringValue != null && uint.TryParse(stringValue, out uint coreValue) && coreValue.ToString() == stringValue
                && coreValue >= m_MinValue && coreValue <= m_MaxValue;
            if (errorInfo != null)
            {
                errorInfo.ErrorState = succeeded ? ErrorState.Valid : ErrorState.Error;
                errorInfo.ErrorDescription = succeeded ? string.Empty : UiResources.S7FOPC_ClientInterface_InputFormatIsNotValid;
            }

            return succeeded;
        }
    }
}
