/*
 * Binds the minimum special-character count of the classic password policy to the shared role.
 * ValidateValue refuses a count that exceeds MinimumLength once the digit minimum and the case
 * allowance are added, and reports a localized fatal error. Accepted values are written by
 * SetValueWithoutCommand. Enable follows the policy-enabled adapter, and the adapter refreshes its
 * enable state whenever that adapter raises PropertyChanged.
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
    internal class MinimumSpecialCharactersPropertyAdapter : PasswordPropertyAdapterBase
    {
        private readonly IPropertyAdapter m_DependPropertyAdapter;
        private readonly IClassicPlcPasswordPolicyRole m_PolicyRole;

        internal MinimumSpecialCharactersPropertyAdapter(string propertyName, IPropertyAdapter dependPropertyAdapter, 
            IWorkingContext workingContext, IClassicPlcPasswordPolicyRole policyRole)
            : base(propertyName, typeof(ushort), workingContext, policyRole)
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

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // IsValidValue is true when the value breaks the rule, which selects the error branch.
            if (IsValidValue(inputValue))
            {
                errorInfo.ErrorState = ErrorState.FatalError;
                errorInfo.ErrorDescription = new MultiLanguageString("MinimumSpecialCharLengthError", typeof(SecuritySettingPolicy)).ToString();
                return false;
            }

            errorInfo.ErrorState = ErrorState.Valid;
            errorInfo.ErrorDescription = null;
            return true;
        }

        public override void SetValueWithoutCommand(object value)
        {
            // Convert.ToUInt16 throws on negative, over-65535 or non-numeric input.
            m_PolicyRole.MinimumSpecialCharacterLength = Convert.ToUInt16(value);
        }

        public override string GetDescriptionMessageId()
        {
            return "UNDO_MINIMUMSPECIAL_CHANGE";
        }

        /// <summary>
        /// Read-only here; writes reach the role only through SetValueWithoutCommand.
        /// </summary>
        public override object PropertyValue => m_PolicyRole.MinimumSpecialCharacterLength;

        public override bool Enable => (bool)m_DependPropertyAdapter.PropertyValue;

        private void m_DependPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.EnableState, true);
        }

        private bool IsValidValue(object inputValue)
        {
            // Example: with MinimumLength 8, 2 digits and a case allowance of 2, a count of 4 sums
            // to 8 and passes, while 5 sums to 9 and is refused.
            return Convert.ToInt32(inputValue) +
                   m_PolicyRole.MinimumNumericCharacterLength +
                   CapitalSmallCaseActive > m_PolicyRole.MinimumLength;
        }
    }
}
