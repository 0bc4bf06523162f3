/*
 * Password type for classic CPUs: it passes false as the plus flag to the password manager and
 * otherwise behaves exactly like PasswordTypeBase.
 */
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using Siemens.Welrator.Safety.Interface.Security;

    internal class PasswordTypeClassic : PasswordTypeBase
    {
        public PasswordTypeClassic(IPasswordManager passwordManager)
            : base(passwordManager)
        {
        }

        protected override bool IsPlusPasswordType
        {
            get
            {
                return false;
            }
        }
    }
}
