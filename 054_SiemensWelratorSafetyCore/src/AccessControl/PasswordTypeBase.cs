/*
 * Shared base for the password types. A subclass supplies only the IsPlusPasswordType flag, and
 * CreatePassword passes the plain-text password, that flag and a fixed false to the password
 * manager.
 */
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using System;
    using System.Security;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;
    using Siemens.Welrator.Safety.Interface.Utilities;

    internal abstract class PasswordTypeBase : IPasswordType
    {
        protected abstract bool IsPlusPasswordType { get; }

        private IPasswordManager PasswordManager { get; }

        protected PasswordTypeBase(IPasswordManager passwordManager)
        {
            // Checking here means CreatePassword can never meet a null manager.
            if (passwordManager == null)
            {
                throw new ArgumentNullException("passwordManager");
            }

            PasswordManager = passwordManager;
        }

        public IPassword CreatePassword(SecureString password)
        {
            return PasswordManager.CreatePassword(Convertion.ConvertToUnsecrureString(password), IsPlusPasswordType, false);
        }
    }
}
