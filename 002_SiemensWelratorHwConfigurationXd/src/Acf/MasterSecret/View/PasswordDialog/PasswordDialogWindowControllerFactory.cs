/*
 * Creates password dialog controllers; when the factory was built with password policies enabled,
 * each Create resolves IPasswordPolicyService from the working context's DlcResolver, otherwise
 * the controller gets null as its policy service.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal class PasswordDialogWindowControllerFactory : IPasswordDialogWindowControllerFactory
    {
        private readonly bool m_UsePasswordPolicies;

        public PasswordDialogWindowControllerFactory(bool usePasswordPolicies)
        {
            m_UsePasswordPolicies = usePasswordPolicies;
        }

        /// <summary>
        /// Explicit interface implementation, callable only through
        /// IPasswordDialogWindowControllerFactory; every call builds a new controller with a new
        /// property adapter factory.
        /// </summary>
        IPasswordDialogWindowController IPasswordDialogWindowControllerFactory.Create(IWorkingContext workingContext)
        {
            IPasswordPolicyService passwordPolicyService = null;

            if (m_UsePasswordPolicies)
            {
                passwordPolicyService = workingContext.DlcResolver.Get<IPasswordPolicyService>();
            }

            return new PasswordDialogWindowController(new PasswordDialogPropertyAdapterFactory(), passwordPolicyService);
        }
    }
}
