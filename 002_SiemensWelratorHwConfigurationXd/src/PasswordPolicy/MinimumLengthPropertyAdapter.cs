/*
 * Binds the minimum password length of the classic policy to the shared role. ValidateValue
 * refuses a length shorter than the digit minimum plus the special-character minimum plus the case
 * allowance, and reports a localized fatal error. Accepted values are written by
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
    internal class MinimumLengthPropertyAdapter : PasswordPropertyAdapterBase
    {
        private readonly IPropertyAdapter m_DependPropertyAdapter;
        private readonly IClassicPlcPasswordPolicyRole m_PolicyRole;

        internal MinimumLengthPropertyAdapter(string propertyName, IPropertyAdapter dependPropertyAdapter,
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

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // IsValidValue is true when the value breaks the rule, which selects the error branch.
            if (IsValidValue(inputValue))
            {
                errorInfo.ErrorState = ErrorState.FatalError;
                errorInfo.ErrorDescription = new MultiLanguageString("MinimumLengthConfigurationError", typeof(SecuritySettingPolicy)).ToString();
                return false;
            }

            errorInfo.ErrorState = ErrorState.Valid;
            errorInfo.ErrorDescription = null;
            return true;
        }

        public override void SetValueWithoutCommand(object value)
        {
            // Convert.ToUInt16 throws on negative, over-65535 or non-numeric input.
            m_PolicyRole.MinimumLength = Convert.ToUInt16(value);
        }

        public override string GetDescriptionMessageId()
        {
            return "UNDO_MINIMUMLEGTH_CHANGE";
        }

        /// <summary>
        /// Read-only here; writes reach the role only through SetValueWithoutCommand.
        /// </summary>
        public override object PropertyValue => m_PolicyRole.MinimumLength;

        public override bool Enable
        {
            get => (bool)m_DependPropertyAdapter.PropertyValue;
        }

        private void m_DependPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.EnableState, true);
        }

        private bool IsValidValue(object inputValue)
        {
            // Example: 2 digits, 1 special character and a case allowance of 2 require 5, so a
            // length of 5 or more passes and 4 is refused.
            return m_PolicyRole.MinimumNumericCharacterLength +
                   m_PolicyRole.MinimumSpecialCharacterLength +
                   CapitalSmallCaseActive > Convert.ToUInt16(inputValue);
        }
    }
}
