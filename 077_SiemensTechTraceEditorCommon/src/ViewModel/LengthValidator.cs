/*
 * Checks that an input string is no longer than a fixed maximum, then passes it on to an optional
 * second validator. On a length failure it sets an error state and a description built by the
 * derived class. On success it clears the error before the second validator runs, so that
 * validator can set a new one.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    internal abstract class LengthValidator
        :
        IPropertyValidateValue
    {
        private readonly int m_MaximalLength;
        private readonly IPropertyValidateValue m_SecondLevelValidator;

        protected LengthValidator(int maximalLength, IPropertyValidateValue secondLevelValidator) 
        {
            m_MaximalLength = maximalLength;
            m_SecondLevelValidator = secondLevelValidator;
        }

        bool IPropertyValidateValue.ValidateValue(object inputValue,
            ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            var s = inputValue as string;
            if (s == null)
            {
                // A non-string or null input is rejected without touching errorInfo.
                return false;
            }

            // The limit is inclusive. With a maximum of 10, a 10-character string passes and an
            // 11-character one fails.
            if (s.Length > m_MaximalLength)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = CreateErrorDescription(s.Length, m_MaximalLength);
                return false;
            }

            // A null second validator means the length check alone decides the result.
            errorInfo.ErrorState = ErrorState.Normal;
            errorInfo.ErrorDescription = null;
            return (m_SecondLevelValidator == null)
                || m_SecondLevelValidator.ValidateValue(s, typeContext, cultureInfo,
                                                        errorInfo);
        }

        /// <summary>
        /// Receives the actual and allowed lengths, for example 11 and 10, to build the message.
        /// </summary>
        protected abstract string CreateErrorDescription(int inputLength, int maximalLength);
    }
}
