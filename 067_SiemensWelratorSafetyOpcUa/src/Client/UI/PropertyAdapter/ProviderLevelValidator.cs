using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.OpcUa.Base.UI;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// The Validator for the ProviderLevel
    /// </summary>
    internal class ProviderLevelValidator : IPropertyValidateValue
    {
        /// <summary>
        /// The accepted range is inclusive at both ends, so "1" and "4" pass while "0" and "5"
        /// fail.
        /// </summary>
        public const byte MinValue = 1;
        public const byte MaxValue = 4;

        public ProviderLevelValidator()
        {
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string stringInput = inputValue as string;
            // Only string input is checked; a boxed number or null fails, because the value must
            // arrive as typed text.
            bool isValid = (null != stringInput && IsValid(stringInput));
            if (isValid)
            {
                ApplyState(errorInfo, ErrorState.NO_ERROR, null);
                return isValid;
            }
            else
            {
                // A failed check always writes the error state into errorInfo before returning
                // false, so the editor can show the message.
                ApplyState(errorInfo, ErrorState.VALIDATION_FAILED, UiResources.S7FOPC_ClientInterface_InputFormatIsNotValid);
                return isValid;
            }
        }

        private void ApplyState(IErrorInfo errorInfo, ErrorState state, string description = null)
        {
            if (null != errorInfo)
            {
                errorInfo.ErrorState= state;
                // The description is never left null, so a cleared error shows an empty text
                // rather than a stale one.
                errorInfo.ErrorDescription = description ?? string.Empty;
            }
        }

        /// <summary>
        /// checks, whether the given String is a valid ProviderLevel
        /// </summary>
        /// <param name="stringValue">important: the input String will be converted to an byte value, while parsing e.g. „0003“ (meaning 3)  will be accepted as valid input. For that reason the parsed value is converted again to a String and is compared with the input, to accept only inputs that are already in the required number format</param>
        private bool IsValid(string stringValue)
        {
            byte byteValue;
            bool isValid = IsReflective(stringValue, out byteValue);
            isValid = isValid && IsValidSIL(byteValue);
            return isValid;
        }

        private bool IsReflective(string stringValue, out byte coreValue)
        {
            // The round trip rejects forms that Byte.TryParse accepts but are not canonical:
            // "0003" parses to 3, yet "3" differs, so it fails; " 3" and "+3" fail too.
            if (Byte.TryParse(stringValue, out coreValue) && coreValue.ToString() == stringValue)
                return true;
            return false;
        }

        private bool IsValidSIL(byte coreValue)
        {
            // Comparison happens after parsing, so "300" fails in TryParse by overflow and never
            // reaches this check.
            if (coreValue >= MinValue && coreValue <= MaxValue)
                return true;
            return false;
        }
    }
}
