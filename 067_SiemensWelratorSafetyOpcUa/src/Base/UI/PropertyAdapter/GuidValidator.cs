using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter
{
    /// <summary>
    /// Accepts only GUID strings in the exact text form that Guid.ToString() produces.
    /// </summary>
    public class GuidValidator : IPropertyValidateValue
    {
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            var guidString = inputValue as string;
            // A null or non-string input fails. errorInfo is optional and is only updated when
            // given.
            var succeeded = guidString != null && IsValid(guidString);
            if (errorInfo != null)
            {
                if (succeeded)
                {
                    errorInfo.ErrorState = ErrorState.None;
                    errorInfo.ErrorDescription = string.Empty;
                }
                else
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = UiResources.S7FOPC_ServerInterface_ErrorGuidValidator_Description;
                }
            }

            return succeeded;
        }

        private bool IsValid(string stringValue)
        {
            Guid coreValue;
            return IsReflective(stringValue, out coreValue);
        }

        private bool IsReflective(string stringValue, out Guid coreValue)
        {
            if (Guid.TryParse(stringValue, out coreValue))
            {
                // The round-trip compare rejects braces, missing hyphens and upper-case hex, which
                // TryParse would otherwise accept.
                if (coreValue.ToString() == stringValue)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
