/*
 * Common base for password policy property adapters shown in a property view. Writes to
 * PropertyValue go through ConfigUtilities rather than straight to the policy role. Subscribing to
 * PropertyChanged ties the adapter to the role's project notification service, so changes to the
 * property made elsewhere refresh it. The adapter also offers itself as the IPropertyValidateValue
 * service and supplies its description through a callback that derived classes can override.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy.Common.Resource;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class PasswordPropertyAdapterBase : PropertyAdapterBase, IPropertyValidateValue
    {
        private readonly string m_PropertyName;
        private readonly IWorkingContext m_WorkingContext;
        private readonly IPasswordPolicyRole m_PolicyRole;
        private DescriptionProviderCallback m_DescriptionProviderCallback;

        public PasswordPropertyAdapterBase(string propertyName, Type propertyType, IWorkingContext workingContext, IPasswordPolicyRole policyRole)
            : base(true, null, null, true, propertyName, null, propertyType, null, null, false, null, null)
        {
            m_PropertyName = propertyName;
            m_WorkingContext = workingContext;
            m_PolicyRole = policyRole;
            // GetDescription is virtual, so this delegate calls the most derived override even
            // though it is created in the base constructor.
            DescriptionProvider = GetDescription;
        }

        public override object PropertyValue
        {
            set { SetValueCommand(value); }
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                base.PropertyChanged += value;
                // Registration is keyed by the property name, and removing a handler unregisters
                // that name.
                m_PolicyRole.HwProjectNotificationService.Register(m_PropertyName, OnAttributeChange);
            }
            remove
            {
                base.PropertyChanged -= value;
                m_PolicyRole.HwProjectNotificationService.UnRegister(m_PropertyName);
            }
        }

        public override object GetService(Type serviceType)
        {
            // Returning this makes ValidateValue below the validator, which accepts every value
            // unless a derived class overrides it.
            return serviceType == typeof(IPropertyValidateValue) ? this : base.GetService(serviceType);
        }

        public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return true;
        }

        public virtual void GetDescription(IPropertyAdapter adapter, ICommand command,
         out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Derived classes change this text by overriding GetDescriptionMessageId or this whole
            // method.
            simpleDescription = new MultiLanguageString(GetDescriptionMessageId(), typeof (SecuritySettingPolicy)).ToString();
            detailedDescription = null;
            tooltipText = null;
        }

        public sealed override DescriptionProviderCallback DescriptionProvider
        {
            get { return base.DescriptionProvider; }
            set
            {
                m_DescriptionProviderCallback = value;
                base.DescriptionProvider = m_DescriptionProviderCallback;
            }
        }

        public override bool ReadOnly { get; set; }

        public virtual string GetDescriptionMessageId()
        {
            return string.Empty;
        }

        public int CapitalSmallCaseActive
        {
            get
            {
                // Valid only when the role also implements IClassicPlcPasswordPolicyRole;
                // otherwise the cast throws InvalidCastException. Returns 2 when the
                // capital/small-case rule is on and 0 when it is off.
                return ((IClassicPlcPasswordPolicyRole)m_PolicyRole).IsCapitalSmallCaseEnabled ? 2 : 0;
            }
        }

        private void OnAttributeChange()
        {
            // Called by the notification service registered in the PropertyChanged add accessor;
            // refreshes the adapter so the shown value follows changes made elsewhere.
            Refresh(PropertyChangedReason.AnyReason, false);
        }

        private void SetValueCommand(object newValue)
        {
            // Every assignment to PropertyValue ends here, passing this adapter and the new value
            // to ConfigUtilities.
            ConfigUtilities.SetPropertyValueWithOutCoreObject(m_WorkingContext, this, newValue);
        }
    }
}
