/*
 * Drives the enabled state of the dialog's OK button from the password fields. GetPropertyAdapter
 * creates a bool adapter that starts disabled, and DependentPropertyAdapters subscribes to each
 * field adapter's PropertyChanged event. Every change recomputes Enable as the AND of the owners'
 * IsValid results, and this adapter's own IsValid just reports that flag. GetPropertyAdapter must
 * run before any dependent change fires, and DependentPropertyAdapters must run before
 * ValidateValue is called.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>
    /// Represents which will be used to observable actions
    /// Implements <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordDialogPropertyAdapter" />
    /// </summary>
    internal class PasswordDialogButtonPropertyAdapter : IPasswordDialogPropertyAdapter, IPasswordDialogDepedentAdapter
    {
        /// <summary>
        /// Replaced on every GetPropertyAdapter call, so IsValid and the change handler act on the
        /// most recently created adapter.
        /// </summary>
        private PasswordPropertyAdapter m_PropertyAdapter;
        private List<IPropertyAdapter> m_DependentPropertyAdapters;

        /// <summary>
        /// Gets the property adapter.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>Returns the property adapter.</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // The initializer runs after the PasswordPropertyAdapter constructor, which sets
            // Enable to true. This false therefore wins, and the button stays off until a change
            // event finds every field valid.
            m_PropertyAdapter = new PasswordPropertyAdapter(propertyName, typeof(bool))
            {
                PropertyOwner = this,
                Browsable = true,
                ReadOnly = false,
                Enable = false,
                PropertyValidationValidateValue = new ValidateValueCallback(this.ValidateValue)
            };

            return m_PropertyAdapter;
        }

        /// <summary>
        /// IPasswordDialogPropertyAdapter.IsValid implementation.
        /// </summary>
        /// <returns>return a true flag if action is enable</returns>
        bool IPasswordDialogPropertyAdapter.IsValid()
        {
            return m_PropertyAdapter.Enable;
        }

        private bool ValidateValue(
            object inputValue,
            System.ComponentModel.ITypeDescriptorContext typeContext,
            System.Globalization.CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            // Accepts a value only when every dependent owner reports valid. For example, with a
            // valid password and an empty confirm field, All yields false.
            return m_DependentPropertyAdapters.All(p => (p.PropertyOwner as IPasswordDialogPropertyAdapter).IsValid());
        }

        void IPasswordDialogDepedentAdapter.DependentPropertyAdapters(IEnumerable<IPropertyAdapter> dependentAdapters)
        {
            // A null argument leaves any earlier list and its subscriptions as they were.
            if (dependentAdapters == null)
            {
                return;
            }

            m_DependentPropertyAdapters = dependentAdapters.ToList();
            foreach (var dependentPropertyAdapter in m_DependentPropertyAdapters)
            {
                dependentPropertyAdapter.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(this.DependentPropertyAdapter_PropertyChanged);
            }
        }

        private void DependentPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // For example, a valid password and a mismatched confirm value give true AND false, so
            // the button is disabled. It turns on only when a later change leaves both fields
            // valid.
            this.m_PropertyAdapter.Enable = this.m_DependentPropertyAdapters.All(p => (p.PropertyOwner as IPasswordDialogPropertyAdapter).IsValid());
        }
    }
}
