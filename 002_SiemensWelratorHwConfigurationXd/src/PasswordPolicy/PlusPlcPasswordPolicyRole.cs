using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// The password policy of the project's PLCs of the newer kind: whether it is on (the project's
    /// "IsPlusPlcPasswordPolicyEnable", the name its adapter has).
    /// </summary>
    internal class PlusPlcPasswordPolicyRole : IPasswordPolicyRole
    {
        private const string c_IsPasswordPolicyEnabled = "IsPlusPlcPasswordPolicyEnable";

        private readonly IHwProject m_HwProject;

        internal PlusPlcPasswordPolicyRole(IHwProject hwProject)
        {
            m_HwProject = hwProject;
        }

        public bool IsPasswordPolicyEnabled
        {
            get => m_HwProject.AttributeAccess.GetAnyAttribute(c_IsPasswordPolicyEnabled, new AttributeAccessCode(), false);
            set => m_HwProject.AttributeAccess.SetAnyAttribute(c_IsPasswordPolicyEnabled, value);
        }

        public IHwProjectNotificationService HwProjectNotificationService => m_HwProject.NotificationService;
    }
}
