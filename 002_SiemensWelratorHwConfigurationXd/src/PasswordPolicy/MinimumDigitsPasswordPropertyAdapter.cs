/*
 * Binds the minimum digit count of the classic password policy to the shared role. ValidateValue
 * refuses a count that exceeds MinimumLength once the case allowance and the special-character
 * minimum are added, and reports a localized fatal error. Accepted values are written by
 * SetValueWithoutCommand. The adapter is enabled only while the policy-enabled adapter holds true,
 * and it refreshes its enable state when that adapter changes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy.Common.Resource;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class MinimumDigitsPasswordPropertyAdapter : PasswordPropertyAdapterBase
    {
        private readonly IPropertyAdapter m_DependPropertyAdapter;
        private readonly IClassicPlcPasswordPolicyRole m_PolicyRole;
        internal MinimumDigitsPasswordPropertyAdapter(string name, IPropertyAdapter dependPropertyAdapter,
            IWorkingContext workingContext, IClassicPlcPasswordPolicyRole policyRole)
            : base(name, typeof(ushort), workingContext, policyRole)
        {
            m_DependPropertyAdapter = dependPropertyAdapter;
            m_PolicyRole = policyRole;
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                base.PropertyChanged += value;
                // Each add or remove also hooks or unhooks the dependency handler once.
                m_DependPropertyAdapter.PropertyChanged += m_DependPropertyAdapter_PropertyChanged;
            }
            remove
            {
                base.PropertyChanged -= value;
                m_DependPropertyAdapter.PropertyChanged -= m_DependPropertyAdapter_PropertyChanged;
            }
        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // IsValidateValue is true when the value breaks the rule, which selects the error
            // branch.
            if (IsValidateValue(inputValue))
            {
                errorInfo.ErrorState = ErrorState.FatalError;
                errorInfo.ErrorDescription = new MultiLanguageString("MinimumDigitLengthError", typeof(SecuritySettingPolicy)).ToString();
                return false;
            }

            errorInfo.ErrorState = ErrorState.Valid;
            errorInfo.ErrorDescription = null;
            return true;
        }

        private bool IsValidateValue(object inputValue)
        {
            // Example: with MinimumLength 8, a case allowance of 2 and 1 special character, 5
            // digits sum to 8 and pass, while 6 sum to 9 and are refused. Convert.ToUInt16 throws
            // on negative, over-65535 or non-numeric input.
            return Convert.ToUInt16(inputValue) + CapitalSmallCaseActive + m_PolicyRole.MinimumSpecialCharacterLength > m_PolicyRole.MinimumLength;
        }

        public override void SetValueWithoutCommand(object value)
        {
            m_PolicyRole.MinimumNumericCharacterLength = Convert.ToUInt16(value);
        }

        public override string GetDescriptionMessageId()
        {
            return "UNDO_MINIMUMNUMERIC_CHANGE";
        }

        /// <summary>
        /// Read-only here; writes reach the role only through SetValueWithoutCommand.
        /// </summary>
        public override object PropertyValue => m_PolicyRole.MinimumNumericCharacterLength;

        public override bool Enable
        {
            // Throws if the dependency's value is not a boxed bool.
            get => (bool)m_DependPropertyAdapter.PropertyValue;
        }

        private void m_DependPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.EnableState, true);
        }
    }
}
