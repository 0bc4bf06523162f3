/*
 * Builds the property adapter for one field of the user creation dialog, choosing by property
 * name. "OkButtonAdapter" gets a bool button adapter, and "UserName" gets a user name validation
 * adapter bound to the stored core object. Every other name gets a password validation adapter
 * built with a new rules provider and the given policy service. The dependent adapter is passed
 * only to the password branch, where a non-null one switches validation to the mismatch rules
 * against its value.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Factories
{
    /// <summary>
    /// Property adapter factory
    /// </summary>
    internal class UmcUserCreationAdapterFactory : IUmcUserCreationAdapterFactory
    {
        /// <summary>
        /// Core object shared by the user name and password adapters so that both check against the
        /// same project object.
        /// </summary>
        private readonly ICoreObject m_coreObject;

        public UmcUserCreationAdapterFactory(ICoreObject coreObject)
        {
            m_coreObject = coreObject;
        }
        IPropertyAdapter IUmcUserCreationAdapterFactory.CreatePropertyAdapter(string propertyName, 
                                                                                IPropertyAdapter dependentPropertyAdapter, IPasswordPolicyService passwordPolicyService)
        {
            if (propertyName == "OkButtonAdapter")
            {
                return ((IUserDialogAdapterProvider)new UserDialogButtonAdapter()).GetPropertyAdapter(propertyName);
            }

            if(propertyName == "UserName")
            {
                return new UserNameValidationAdapter(m_coreObject, propertyName, typeof(string));
            }
            // Any name other than the two above, including an unknown one, ends up here.
            return ((IUserDialogAdapterProvider)new UserDialogPasswordValidationAdapter(m_coreObject,
                                                                                        dependentPropertyAdapter,
                                                                                       new PasswordDialogRulesProvider(), passwordPolicyService)).GetPropertyAdapter(propertyName);
        }
    }
}
