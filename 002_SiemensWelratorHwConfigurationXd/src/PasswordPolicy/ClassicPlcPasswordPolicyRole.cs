/*
 * Reads and writes the classic PLCs' password policy as project attributes through the
 * IHwProject's attribute access, so every property read goes back to the project and nothing is
 * cached here. Each getter passes a default to GetAnyAttribute, false for the switches and 0 for
 * the counts. Setters write straight through. Change notices come from the project's notification
 * service, keyed by the same attribute names.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// The password policy of the project's classic PLCs, kept as project attributes of the names
    /// their adapters have: whether it is on, and its rules (length, digits, special characters, upper
    /// and lower case). A classic PLC's password has at most 8 characters.
    /// </summary>
    internal class ClassicPlcPasswordPolicyRole : IClassicPlcPasswordPolicyRole
    {
        /// <summary>
        /// A fixed bound reported by MaxLength; it is not stored as an attribute and has no setter.
        /// </summary>
        private const ushort c_MaxLength = 8;

        private readonly IHwProject m_HwProject;

        internal ClassicPlcPasswordPolicyRole(IHwProject hwProject)
        {
            m_HwProject = hwProject;
        }

        /// <summary>
        /// These attribute name strings must match, character for character, the names callers
        /// register with the notification service, since HwProject looks callbacks up by ordinal,
        /// case-sensitive comparison.
        /// </summary>
        public bool IsPasswordPolicyEnabled
        {
            get => Get("IsClassicPlcPasswordPolicyEnable", false);
            set => Set("IsClassicPlcPasswordPolicyEnable", value);
        }

        /// <summary>
        /// Hands out the project's own notification service, so callbacks registered here fire on
        /// changes to the attributes this class writes.
        /// </summary>
        public IHwProjectNotificationService HwProjectNotificationService => m_HwProject.NotificationService;

        public ushort MinimumLength
        {
            // The explicit <ushort> matters: with a bare 0 the default would make T int.
            get => Get<ushort>("ClassicPlcPasswordMinimumLength", 0);
            set => Set("ClassicPlcPasswordMinimumLength", value);
        }

        public ushort MinimumSpecialCharacterLength
        {
            get => Get<ushort>("ClassicPlcPasswordMinimumSpecialChar", 0);
            set => Set("ClassicPlcPasswordMinimumSpecialChar", value);
        }

        public ushort MinimumNumericCharacterLength
        {
            get => Get<ushort>("ClassicPlcPasswordMinimumNumeric", 0);
            set => Set("ClassicPlcPasswordMinimumNumeric", value);
        }

        public bool IsCapitalSmallCaseEnabled
        {
            get => Get("ClassicPlcCapitalSmallCaseEnable", false);
            set => Set("ClassicPlcCapitalSmallCaseEnable", value);
        }

        public ushort MaxLength => c_MaxLength;

        /// <summary>
        /// T is inferred from the default value unless given, and a new AttributeAccessCode is
        /// passed on each read.
        /// </summary>
        private T Get<T>(string attributeName, T defaultValue) => m_HwProject.AttributeAccess.GetAnyAttribute(attributeName, new AttributeAccessCode(), defaultValue);

        /// <summary>
        /// Writes the value as given; no range check against MaxLength or between the minimums
        /// happens here.
        /// </summary>
        private void Set<T>(string attributeName, T value) => m_HwProject.AttributeAccess.SetAnyAttribute(attributeName, value);
    }
}
