/*
 * Binds the single enable flag of the Plus PLC password policy to the property view. Reads and
 * direct writes go to the role's IsPasswordPolicyEnabled, while assignments to PropertyValue still
 * use the setter inherited from the base class.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy.Common.Resource;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// Represents PLUSPLCPasswordPolicy PropertyAdapter.
    /// </summary>
    internal class PlusPasswordPolicyPropertyAdapter : PasswordPropertyAdapterBase
    {
        private readonly IPasswordPolicyRole m_PolicyRole;

        internal PlusPasswordPolicyPropertyAdapter(string propertyName, System.Type propertyType, IWorkingContext workingContext, IPasswordPolicyRole policyRole)
            : base(propertyName, propertyType, workingContext, policyRole)
        {
            m_PolicyRole = policyRole;
        }

        public override void SetValueWithoutCommand(object value)
        {
            // The value must be a boxed bool; unboxing null throws NullReferenceException and any
            // other type throws InvalidCastException.
            m_PolicyRole.IsPasswordPolicyEnabled = (bool)value;
        }

        public override void GetDescription(IPropertyAdapter adapter, ICommand command,
          out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Uses a fixed resource key instead of GetDescriptionMessageId, so overriding that id
            // has no effect for this adapter.
            simpleDescription = new MultiLanguageString("UNDO_PLUSENABLEPOLICY_CHANGE", typeof(SecuritySettingPolicy)).ToString();
            detailedDescription = null;
            tooltipText = null;
        }

        public override object PropertyValue
        {
            get
            {
                return m_PolicyRole.IsPasswordPolicyEnabled;
            }
        }
    }
}
