using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.OpcUa.Base.UI;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// Validator for ConsumerTimeout
    /// </summary>
    class ConsumerTimeoutValidator : IPropertyValidateValue
    {
        /// <summary>
        /// Min and divider value
        /// </summary>
        public const uint MinValue = 1000;
        /// <summary>
        /// Max Value
        /// </summary>
        public const uint MaxValue = uint.MaxValue;

        /// <summary>
        /// Validate value provided.
        /// </summary>
        /// <param attribute="inputValue"></param>
        /// <param attribute="typeContext"></param>
        /// <param attribute="cultureInfo"></param>
        /// <param attribute="errorInfo"></param>
        /// <returns>Validation result</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string stringValue = inputValue as string;
            bool isValidValue = stringValue != null && IsValid(stringValue);

            if(isValidValue)
            {
                ApplyState(errorInfo, ErrorState.Valid);
                return isValidValue;
            }

            ApplyState(errorInfo, ErrorState.Error, UiResources.S7FOPC_ClientInterface_InputFormatIsNotValid);
            return isValidValue;
        }

        /// <summary>
        /// Applies Error state and short description to errorInfo object.
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <param name="state"></param>
        /// <param name="description"></param>
        private void ApplyState(IErrorInfo errorInfo, ErrorState state, string description = null)
        {
            if(errorInfo != null)
            {
                errorInfo.ErrorState = state;
                errorInfo.ErrorDescription = description ?? string.Empty;
            }
        }

        /// <summary>
        /// IsValid
        /// </summary>
        private bool IsValid(string stringValue)
        {
            uint coreValue;
            // All three checks must pass: exact decimal form, at least MinValue, and a whole
            // multiple of MinValue.
            return IsReflective(stringValue, out coreValue) && IsInRange(coreValue) && IsMultipleOfMinValue(coreValue);
        }

        /// <summary>
        /// IsReflective
        /// </summary>
        private bool IsReflective(string stringValue, out uint coreValue)
        {
            // A round-trip check rejects forms that TryParse would accept, such as "01000", "
            // 1000" and "+1000", so only canonical text passes.
            if(uint.TryParse(stringValue, out coreValue) && coreValue.ToString() == stringValue) return true;
            return false;
        }

        /// <summary>
        /// IsInRange
        /// </summary>
        private bool IsInRange(uint coreValue)
        {
            // The upper bound can never fail for a uint; the practical limit is the largest
            // multiple of 1000 in range, 4294967000.
            return coreValue >= MinValue && coreValue <= MaxValue;
        }

        /// <summary>
        /// IsMultipleOfMinValue
        /// </summary>
        private bool IsMultipleOfMinValue(uint coreValue)
        {
            // Example: 2500 % 1000 = 500 is rejected, while 3000 is accepted. Zero is already
            // excluded by the range check.
            return (coreValue % MinValue) == 0;
        }
    }
}
