/*
 * Creates the user creation password dialog for a core object, rejecting null. The same
 * usePasswordPolicies flag goes to the dialog and to the controller factory, so the controller's
 * policy service and the dialog's setting agree. Each call builds a new controller factory and
 * controller.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Factories
{
    /// <summary>
    /// Factory to create <see cref="IUserCreationPasswordDialogWindow"/>
    /// </summary>
    internal class UmcUserDialogFactory : IUmcUserDialogFactory
    {
        IUserCreationPasswordDialogWindow IUmcUserDialogFactory.CreateUserDialog(ICoreObject coreObject, bool usePasswordPolicies)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            return new UserCreationPasswordDialogWindow(coreObject,
                                                    ((IUmcUserCreationControllerFactory)new UmcUserCreationControllerFactory(usePasswordPolicies)).Create( coreObject ),
                                                    usePasswordPolicies);
        }
    }
}
