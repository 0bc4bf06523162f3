// Stand-in for the host framework: Siemens.Automation.AdvancedProtection.BL's factory of the errors a
// protection command reports (a new recoverable exception on every call).
using Siemens.Automation.Basics;

namespace Siemens.Automation.AdvancedProtection.BL
{
    public static class AdvancedProtectionExceptionFactory
    {
        public static RecoverableException PasswordNotSpecified()
        {
            return new RecoverableException("No password was specified.");
        }

        public static RecoverableException ObjectIsAlreadyProtected()
        {
            return new RecoverableException("The object is already protected.");
        }

        public static RecoverableException ObjectIsAlreadyUnprotected()
        {
            return new RecoverableException("The object is already unprotected.");
        }
    }
}
