using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// The adapter of whether the classic PLCs' password policy is on; the adapters of the policy's
    /// rules are enabled by it.
    /// </summary>
    internal class IncludesClassicPasswordPolicyPropertyAdapter : PasswordPropertyAdapterBase
    {
        private readonly IClassicPlcPasswordPolicyRole m_PolicyRole;

        internal IncludesClassicPasswordPolicyPropertyAdapter(string propertyName, IWorkingContext workingContext, IClassicPlcPasswordPolicyRole policyRole)
            : base(propertyName, typeof(bool), workingContext, policyRole)
        {
            m_PolicyRole = policyRole;
        }

        /// <summary>Switches the policy on or off (the value must be a bool).</summary>
        public override void SetValueWithoutCommand(object value)
        {
            m_PolicyRole.IsPasswordPolicyEnabled = (bool)value;
        }

        public override object PropertyValue
        {
            get
            {
                return m_PolicyRole.IsPasswordPolicyEnabled;
            }
        }

        public override string GetDescriptionMessageId()
        {
            return "UNDO_ENABLEPOLICY_CHANGE";
        }
    }
}
