/*
 * Holds the attribute names the protection grid uses with CPU attribute access, so that every read
 * and write spells them the same way.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// Names of the CPU attributes the protection grid reads and writes.
    /// </summary>
    internal static class Strings
    {
        public const string acProtectionLevel = "ProtectionLevel";

        /// <summary>
        /// The three numbered passwords match the three MemoryAreaMasks.ProtectionLevel values, so
        /// Level1 uses password 1; the fail-safe password stands beside them.
        /// </summary>
        public const string acEncryptedPassword1 = "EncryptedPassword1";

        public const string acEncryptedPassword2 = "EncryptedPassword2";

        public const string acEncryptedPassword3 = "EncryptedPassword3";

        public const string acEncryptedPasswordFailsafe = "EncryptedPasswordFailsafe";

        /// <summary>
        /// There are four confirmation flags, as many as the three numbered passwords plus the
        /// fail-safe one.
        /// </summary>
        public const string acPasswordConfirmationValid1 = "PasswordConfirmationValid1";

        public const string acPasswordConfirmationValid2 = "PasswordConfirmationValid2";

        public const string acPasswordConfirmationValid3 = "PasswordConfirmationValid3";

        public const string acPasswordConfirmationValid4 = "PasswordConfirmationValid4";

        public const string acPasswordDigestWithoutExtensionCapable = "PasswordDigestWithoutExtensionCapable";

        public const string acPcIdent = "PcIdent";

        public const string acSupportsAddressingByRuntimeIdentifier = "SupportsAddressingByRuntimeIdentifier";
    }
}
