/*
 * Exposes the failsafe password operations as a DLC by handing every IFailsafePassword call,
 * unchanged, to a FailsafePasswordService that it builds itself. When the DLC is attached, it
 * registers the access control service under its DLC id and registers PasswordTypeFactory as the
 * password type factory. It then resolves both and passes them into the inner service. No method
 * adds checks or state of its own, so the behaviour is whatever the inner service does.
 */
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using System.Security;
    using Siemens.Welrator.Safety.Interface;
    using static Siemens.Welrator.Safety.Interface.Dlcs;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;

    internal class FailsafePasswordServiceDlc : AbstractDlc, IFailsafePassword
    {
        private FailsafePasswordService m_FailsafePasswordService;

        private FailsafePasswordServiceDlc()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IFailsafeAccessControl>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeAccessControl);
            Register<IPasswordTypeFactory, PasswordTypeFactory>();
            // This line must come after the two Register calls, because Resolve can only hand out
            // what has been registered. Until OnPostAttach runs, the field is null and every
            // public method throws NullReferenceException.
            m_FailsafePasswordService = new FailsafePasswordService(Resolve<IFailsafeAccessControl>(), Resolve<IPasswordTypeFactory>());
        }

        public void CreatePassword(IFCpu fCpu, SecureString newPassword)
        {
            m_FailsafePasswordService.CreatePassword(fCpu, newPassword);
        }

        public void ChangePassword(IFCpu fCpu, SecureString newPassword, SecureString currentPassword)
        {
            m_FailsafePasswordService.ChangePassword(fCpu, newPassword, currentPassword);
        }

        public void RevokePassword(IFCpu fCpu)
        {
            m_FailsafePasswordService.RevokePassword(fCpu);
        }

        public IPasswordType CreatePasswordType(IFCpu fCpu)
        {
            return m_FailsafePasswordService.CreatePasswordType(fCpu);
        }

        public bool CheckPassword(IFCpu fCpu, SecureString password)
        {
            return m_FailsafePasswordService.CheckPassword(fCpu, password);
        }

        public bool CheckPasswordForEquality(IPasswordType passwordType, SecureString newPassword, IPassword oldPassword)
        {
            return m_FailsafePasswordService.CheckPasswordForEquality(passwordType, newPassword, oldPassword);
        }
    }
}
