/*
 * Validates passwords by handing them to an ICustomMaximumLengthPasswordPolicyService, resolved
 * from the working context's DlcResolver during construction. Both validation and setting the
 * maximum length act only while the role reports the policy as enabled. When it is disabled,
 * validation returns a fresh PasswordPolicyErrorInfo and the length request does nothing.
 */
using System;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    internal class PlusPlcPasswordPolicyValidator : IPasswordPolicyValidator, IPasswordPolicyValidatorConfiguration
    {
        /// <summary>
        /// Assigned once by CreatePasswordPolicyService during construction; every later call uses
        /// that same service.
        /// </summary>
        private ICustomMaximumLengthPasswordPolicyService m_PasswordPolicyService;
        private readonly IPasswordPolicyRole m_PlusPlcPasswordPolicyRole;

        public PlusPlcPasswordPolicyValidator(IPasswordPolicyRole passwordPolicyRole, IWorkingContext workingContext)
        {
            m_PlusPlcPasswordPolicyRole = passwordPolicyRole;
            CreatePasswordPolicyService(workingContext);
        }

        IErrorInfo IPasswordPolicyValidator.ValidatePolicies(SecureString password)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            // The service's result is returned directly, so its error text and state reach the
            // caller unchanged.
            if (m_PlusPlcPasswordPolicyRole.IsPasswordPolicyEnabled)
                return m_PasswordPolicyService.ValidatePolicies(password);

            return new PasswordPolicyErrorInfo();
        }

        void IPasswordPolicyValidatorConfiguration.SetMaximumPasswordLength(short passwordLength)
        {
            // While the policy is disabled, the requested length is dropped. This class does not
            // keep it for later.
            if (m_PlusPlcPasswordPolicyRole.IsPasswordPolicyEnabled)
                m_PasswordPolicyService.SetMaximumLength(passwordLength);
        }

        private void CreatePasswordPolicyService(IWorkingContext workingContext)
        {
            // Resolved through the context at construction, so the working context must already be
            // able to provide this service.
            m_PasswordPolicyService = workingContext.DlcResolver.Get<ICustomMaximumLengthPasswordPolicyService>();
        }
    }
}
