/*
 * Validates a user-entered password against the strong-password policy. The constructor resolves a
 * policy validator factory from the working context and creates the validator once. Each
 * ValidatePassword call delegates to that validator and copies back its error text.
 */
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    class PasswordConfigurationViewModel : IPasswordConfigurationViewModel
    {
        private readonly IWorkingContext m_WorkingContext;
        private IPasswordPolicyValidator m_PasswordPolicyValidator;

        public PasswordConfigurationViewModel(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            CreatePasswordValidator();
        }

        private void CreatePasswordValidator()
        {
            IPasswordPolicyValidatorFactory passwordPolicyValidatorFactory = m_WorkingContext.DlcResolver.Get<IPasswordPolicyValidatorFactory>();
            // The null-conditional leaves the validator null when no factory is registered in the
            // resolver.
            m_PasswordPolicyValidator = passwordPolicyValidatorFactory?.Create(PasswordPolicyType.StrongPassword);
        }

        bool IPasswordConfigurationViewModel.ValidatePassword(SecureString password, out string errorDescription)
        {
            IErrorInfo errorInfo = m_PasswordPolicyValidator.ValidatePolicies(password);
            errorDescription = errorInfo.ErrorDescription;
            // Only ErrorState.NoError counts as valid; the description is handed out either way.
            return errorInfo.ErrorState == ErrorState.NoError;
        }
    }
}
