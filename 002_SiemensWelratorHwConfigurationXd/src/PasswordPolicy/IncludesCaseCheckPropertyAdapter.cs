/*
 * Binds the case-check switch of the classic password policy to the shared role. A proposed value
 * is tested first. If counting the case requirement would push the required characters past
 * MinimumLength, a modal feedback message is logged and the adapter refreshes without writing;
 * otherwise the value goes to the base setter. Enable follows the enable adapter's boolean value,
 * and changes to that adapter trigger an enable-state refresh.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy.Common.Resource;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class IncludesCaseCheckPropertyAdapter : PasswordPropertyAdapterBase
    {
        private const int NoOfCapitalAndSmallLetters = 2;
        private const int NoCharacters = 0;
        /// <summary>
        /// The policy-enabled adapter; its PropertyValue must be a bool because Enable casts it.
        /// </summary>
        private readonly IPropertyAdapter m_DependPropertyAdapter;
        private readonly IClassicPlcPasswordPolicyRole m_PolicyRole;
        private readonly IFeedbackService m_FeedBackService;
        internal IncludesCaseCheckPropertyAdapter(string propertyName, IPropertyAdapter dependPropertyAdapter,
            IWorkingContext workingContext, IClassicPlcPasswordPolicyRole policyRole)
            : base(propertyName, typeof(bool), workingContext, policyRole)
        {
            m_DependPropertyAdapter = dependPropertyAdapter;
            m_PolicyRole = policyRole;
            // Loaded by name through the DLC manager; FeedBackService skips the message when this
            // is null.
            m_FeedBackService = (IFeedbackService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Each add also hooks the dependency handler once and each remove unhooks it once,
                // so the two subscriptions stay paired.
                base.PropertyChanged += value;
                m_DependPropertyAdapter.PropertyChanged += m_DependPropertyAdapter_PropertyChanged;
            }
            remove
            {
                base.PropertyChanged -= value;
                m_DependPropertyAdapter.PropertyChanged -= m_DependPropertyAdapter_PropertyChanged;
            }
        }

        /// <summary>
        /// Returns true when the value must be refused. Example: with 1 special character, 2 digits
        /// and MinimumLength 4, turning the check on gives 5 &gt; 4 and is refused, turning it off
        /// gives 3 and is accepted, and a sum equal to MinimumLength is accepted.
        /// </summary>
        private bool OnValueChangeValidate(object inputValue)
        {
            int capitalAndSmallCase = Convert.ToBoolean(inputValue)
                ? NoOfCapitalAndSmallLetters
                : NoCharacters;
            int settingMinLength = capitalAndSmallCase + m_PolicyRole.MinimumSpecialCharacterLength +
                                   m_PolicyRole.MinimumNumericCharacterLength;
            return settingMinLength > m_PolicyRole.MinimumLength;
        }

        public override void SetValueWithoutCommand(object value)
        {
            // Direct cast, so a value that is not a boxed bool throws InvalidCastException.
            m_PolicyRole.IsCapitalSmallCaseEnabled = (bool)value;
        }

        public override object PropertyValue
        {
            get => m_PolicyRole.IsCapitalSmallCaseEnabled;
            set
            {
                // A refused value is never written to the role, so the refresh reads back the
                // stored setting.
                if (OnValueChangeValidate(value))
                {
                    FeedBackService();
                    OnAttributeChange();
                }
                else
                {
                    base.PropertyValue = value;
                }

            }
        }

        private void OnAttributeChange()
        {
            Refresh(PropertyChangedReason.MaskAllManipulationReasons, false);
        }

        private void m_DependPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Enable is derived from the dependency, so only the enable state needs refreshing.
            Refresh(PropertyChangedReason.EnableState, true);
        }

        public override string GetDescriptionMessageId()
        {
            return "UNDO_CASE_CHANGE";
        }

        private void FeedBackService()
        {
            if (m_FeedBackService == null)
            {
                return;
            }

            m_FeedBackService.DefaultContext.SetTitle(
                "FeedBack_TitleId",
                typeof(SecuritySettingPolicy),
                1);
            m_FeedBackService.DefaultContext.Log("Classic-PasswordPolicy-Feedback",
                "FeedBack_TextId",
                DisplayStrategy.Modal,
                new MessageCellParameters(null, string.Empty, false, 1));
        }

        public override bool Enable
        {
            get => (bool)m_DependPropertyAdapter.PropertyValue;
        }
    }
}
