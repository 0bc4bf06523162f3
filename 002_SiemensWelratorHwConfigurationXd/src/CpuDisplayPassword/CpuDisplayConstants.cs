/*
 * Shared constants for the CPU display password: length limits, a pattern for disallowed
 * characters, message IDs for each validation failure, attribute names, and keys for the SHA-256
 * enforcement and for the password reset messages used when modules are exchanged.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    internal static class CpuDisplayConstants
    {
        /// <summary>
        /// Lower length limit, paired with s_DisplayPasswordMinCharacterError, just as
        /// c_DisplayPasswordMaxLength (8) is paired with the max-character error.
        /// </summary>
        internal const int c_DisplayPasswordMinLength = 3;

        internal const int c_DisplayPasswordMaxLength = 8;

        internal const string s_DisplayPasswordMaxCharacterError = "OPN_DisplayPasswordMaxCharacterError";

        internal const string s_DisplayPasswordMinCharacterError = "OPN_DisplayPasswordMinCharacterError";

        /// <summary>
        /// Regex that matches one or more characters outside \w. For "ab c!" it matches the space
        /// and the "!", so a password with no match holds only letters, digits or underscores.
        /// </summary>
        internal const string s_regexInvalidCharecterRule = "[^\\w]+"; // NOSONAR

        internal const string s_DisplayPasswordInvalidCharacter =
            "OPN_DisplayPasswordInvalidCharacter";

        internal const string s_DisplayPasswordEmptyError = "OPN_DisplayPasswordEmptyError";

        internal const string s_DisplayPasswordOnlySpaceError =
            "OPN_DisplayPasswordOnlySpaceError";

        internal const string c_DisplayPasswordParametersDisabled =
            "OPN_DisplayParametersDisabled";

        internal const string s_ReadOnlyAccess = "ReadOnlyAccess";

        internal const string s_EnableDisplayProtection = "EnableDisplayProtection";

        /// <summary>
        /// These attribute names match, by name, the DisplayPassword, ConfirmDisplayPassword and
        /// EnableDisplayProtection members of ICpuDisplayPasswordConfigObjectDataAccess.
        /// </summary>
        internal const string s_DisplayPasswordAttribute = "DisplayPassword";

        internal const string s_ConfirmDisplayPasswordAttribute = "ConfirmDisplayPassword";

        internal const string s_DisplayPasswordProviderFeedBackId =
            "CpuDisplayPasswordProviderFeedback";

        internal const string HwcnDisplayPasswordSHA256Enforcement = "Hwcn-DisplayPassword-SHA256-Enforcement";

        internal const string ExchangeToHigherEncryptionAlgorithmModule_ResetDisplayPassword = "Exc_ToHigherEncryptionAlgorithmModule_ResetDisplayPassword";

        internal const string ExchangeToLowerEncryptionAlgorithmModule_ResetDisplayPassword = "Exc_ToLowerEncryptionAlgorithmModule_ResetDisplayPassword";
    }
}
