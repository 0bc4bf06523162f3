/*
 * Declares a factory that builds a user creation adapter chosen by property name, linked to one
 * dependent adapter and given a password policy service for the password settings.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IUmcUserCreationAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyName, IPropertyAdapter dependentPropertyAdapter, IPasswordPolicyService passwordPolicyService);
    }
}
