/*
 * Presents an access-level value from a business-logic adapter to the UI in a different form.
 * Reads convert the wrapped adapter's value to UInt16 and map it with
 * SecurityWizardHelper.GetAccessUmacLevel, while writes pass the value through unchanged and raise
 * a refresh. Enable and ReadOnly mirror the wrapped adapter. Subscribing to PropertyChanged also
 * hooks the wrapped adapter, so its changes are forwarded as refreshes of this one.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    internal class AccessLevelUmacUiAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        private readonly IPropertyAdapter m_AccessLevelUmacBlAdapter;
        internal AccessLevelUmacUiAdapter(string propertyName, IPropertyAdapter accessLevelBlAdapter)
            : base(true, null, null, true, propertyName, null, typeof(uint), 0U, null, false, null, null)
        {
            m_AccessLevelUmacBlAdapter =  accessLevelBlAdapter;
        }

        #region IPropertyValidateValue

        bool IPropertyValidateValue.ValidateValue(object inputValue,
            ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input is accepted and errorInfo is left untouched.
            return true;
        }

        public override bool Enable
        {
            get { return m_AccessLevelUmacBlAdapter.Enable;}
        }

        public override bool ReadOnly
        {
            get { return m_AccessLevelUmacBlAdapter.ReadOnly; }
        }

        public override object PropertyValue
        {
            get
            {
                // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535.
                return SecurityWizardHelper.GetAccessUmacLevel(Convert.ToUInt16(m_AccessLevelUmacBlAdapter.PropertyValue));
            }
            set
            {
                // The UI value is stored as given, without the inverse of the mapping the getter
                // applies.
                m_AccessLevelUmacBlAdapter.PropertyValue = value;
                Refresh(PropertyChangedReason.Unspecified, true);
            }
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Each add attaches one more forwarding handler to the wrapped adapter and each
                // remove detaches one, so every add needs a matching remove.
                m_AccessLevelUmacBlAdapter.PropertyChanged += OnDependentAdapterChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                m_AccessLevelUmacBlAdapter.PropertyChanged -= OnDependentAdapterChanged;
                base.PropertyChanged -= value;

            }
        }
        private void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            this.Refresh(PropertyChangedReason.Unspecified, true);
        }

        #endregion
        
        public override object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyValidateValue) ? (this) : base.GetService(serviceType);
        }
    }
}
