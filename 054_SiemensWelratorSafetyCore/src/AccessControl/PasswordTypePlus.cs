/*
 * Password type for plus CPUs: it passes true as the plus flag to the password manager and
 * otherwise behaves exactly like PasswordTypeBase.
 */
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using Siemens.Welrator.Safety.Interface.Security;

    internal class PasswordTypePlus : PasswordTypeBase
    {
        public PasswordTypePlus(IPasswordManager passwordManager)
            : base(passwordManager)
        {
        }

        protected override bool IsPlusPasswordType
        {
            get
            {
                return true;
            }
        }
    }
}
