namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;

    /// <summary>
    /// Responsible for create propertyadapter for passwordcontrol
    /// Implements the <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordDialogPropertyAdapterFactory" />
    /// </summary>
    internal class PasswordDialogPropertyAdapterFactory : IPasswordDialogPropertyAdapterFactory
    {
        /// <summary>
        /// Creates the property adapter.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="dependentPropertyAdapter">The dependent property adapter.</param>
        /// <param name="passwordPolicyService">The password policy service.</param>
        /// <returns>Returns PasswordDialog PropertyAdapter.</returns>
        IPropertyAdapter IPasswordDialogPropertyAdapterFactory.CreatePropertyAdapter(string propertyName, IPropertyAdapter dependentPropertyAdapter, IPasswordPolicyService passwordPolicyService)
        {
            // This exact name selects the OK button adapter; every other name gets a
            // password-field adapter.
            if (propertyName == "OkButtonAdapter")
            {
                // The button adapter returned here has no dependents yet; they must be supplied
                // through IPasswordDialogDepedentAdapter before it can change its enabled state.
                return new PasswordDialogButtonPropertyAdapter().GetPropertyAdapter(propertyName);
            }

            // A non-null dependentPropertyAdapter makes this the confirmation field, checked
            // against the dependent's value.
            return ((IPasswordDialogPropertyAdapter)new PasswordDialogPropertyAdapter(dependentPropertyAdapter, new PasswordDialogRulesProvider(), passwordPolicyService)).GetPropertyAdapter(propertyName);
        }
    }
}
