/*
 * Drives the enabled state of the dialog's OK button from the other fields. GetPropertyAdapter
 * creates a bool adapter that starts disabled and whose validation callbacks report whether every
 * dependent adapter's owner says it is valid. DependentPropertyAdapters must be called after
 * GetPropertyAdapter. It stores the dependent adapters and subscribes to their PropertyChanged,
 * and each change recomputes Enable as the AND of all owners' IsValid. This provider's own IsValid
 * simply returns that Enable flag.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter
{
    /// <summary>
    /// Provides a validation adapter
    /// </summary>
    internal class UserDialogButtonAdapter : IUserDialogAdapterProvider, IUserDialogButtonAdapter
    {
        /// <summary>
        /// defines the private variable,
        /// which holds the adapter for the propertydefinition
        /// </summary>
        private UserPasswordBaseAdapter m_PropertyAdapter;

        /// <summary>
        /// Contains a list of dependends Property Adapters.
        /// </summary>
        private List<IPropertyAdapter> m_DependentPropertyAdapters;

        #region IUserDialogAdapterProvider Members

        /// <summary>
		/// Provides a propery adapter.
		/// </summary>
        /// <returns>the property adapter</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // Each call replaces the stored adapter, so later Enable updates and IsValid apply
            // only to the most recently created one.
            m_PropertyAdapter = new UserPasswordBaseAdapter(propertyName, typeof(bool))
            {
                PropertyOwner = this,
                Browsable =true,
                ReadOnly =false,
                Enable = false,
                PropertyValidationValidateValue = ValidateValue,
                PropertyValidationUserNameValue = ValidateValueUserName
            };
            return m_PropertyAdapter;
        }

        bool IUserDialogAdapterProvider.IsValid()
        {
            return m_PropertyAdapter.Enable;
        }
        #endregion IUserDialogAdapterProvider Members

        #region Private Methods

        /// <summary>
        /// Callback validation
        /// </summary>
        private bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Each dependent adapter's PropertyOwner must be an IUserDialogAdapterProvider, since
            // IsValid is called on the cast result. An empty list gives true.
            return m_DependentPropertyAdapters.TrueForAll(p => (p.PropertyOwner as IUserDialogAdapterProvider).IsValid());
        }

        /// <summary>
        /// Callback validation
        /// </summary>
        private bool ValidateValueUserName(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {

            return m_DependentPropertyAdapters.TrueForAll(p => (p.PropertyOwner as IUserDialogAdapterProvider).IsValid());
        }

        void IUserDialogButtonAdapter.DependentPropertyAdapters(IEnumerable<IPropertyAdapter> dependentAdapters)
        {
            // A null argument leaves the previous list and subscriptions as they were.
            if ( dependentAdapters == null)
            {
                return;
            }
            // The sequence is copied into a new list, so later changes to the caller's collection
            // do not alter the set that is checked.
            m_DependentPropertyAdapters = dependentAdapters.ToList() ;

            foreach (var dependendAdapter in m_DependentPropertyAdapters)
            {
                // Handlers are only added here, so calling this again with the same adapters
                // subscribes them a second time.
                dependendAdapter.PropertyChanged += DependentPropertyAdapter_PropertyChanged;
            }
        }

        private void DependentPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Example: with a user name adapter and two password adapters, Enable becomes true
            // only when all three owners report IsValid true after any one of them changes.
            m_PropertyAdapter.Enable = m_DependentPropertyAdapters.TrueForAll(p => (p.PropertyOwner as IUserDialogAdapterProvider).IsValid());
        }
        #endregion

    }
}
