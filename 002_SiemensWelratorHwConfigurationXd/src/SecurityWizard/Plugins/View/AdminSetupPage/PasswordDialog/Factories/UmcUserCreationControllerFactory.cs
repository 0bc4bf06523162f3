/*
 * Creates the controller for the user creation dialog. Create rejects a null core object. When the
 * factory was built with password policies on, it resolves IPasswordPolicyService from the core
 * object's working context; otherwise the service passed on is null. The controller receives an
 * adapter factory bound to the same core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Factories
{
    /// <summary>
    /// Factory to create <see cref="IUmcUserCreationController"/>
    /// </summary>
    internal class UmcUserCreationControllerFactory : IUmcUserCreationControllerFactory
    {
        private readonly bool m_UsePasswordPolicies;

        public UmcUserCreationControllerFactory(bool usePasswordPolicies)
        {
            m_UsePasswordPolicies = usePasswordPolicies;
        }

        IUmcUserCreationController IUmcUserCreationControllerFactory.Create(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            IPasswordPolicyService passwordPolicyService = null;
            if(m_UsePasswordPolicies)
            {
                passwordPolicyService = GeneralUtilities.GetWorkingContext(coreObject).DlcResolver.Get<IPasswordPolicyService>();
            }

            return new UmcUserCreationController(new UmcUserCreationAdapterFactory(coreObject), passwordPolicyService);
        }
    }
}
