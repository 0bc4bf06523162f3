using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// Names of the attributes that hold protection password data on the CPU. AllPasswordAttributes
    /// is the union of PasswordAttributes (the five digests, including failsafe) and
    /// PasswordConfirmationAttributes (the four confirmation flags). The numbered suffixes 1 to 4
    /// match between digest and confirmation names, so a level's digest and its flag share one
    /// index. These values are attribute keys read and written through attribute access. Renaming
    /// one, including misspelled names such as ActivePasswordDigestAlgorithmVerion, changes which
    /// stored attribute is addressed. The H system repair copies only PasswordAttributes to the
    /// partner.
    /// </summary>
    static class ProtectionPasswordAttributes
    {
        /// <summary>
        /// An attribute to store the firmware version for comparison purpose.
        /// </summary>
        internal const string PreviousFwVersion = "PrevFwVersion";

        /// <summary>
        /// The algorithm version used in the previous firmware version
        /// </summary>
        internal const string PreviousAlgorithmVersion = "PrevAlgorithmVersion";

        /// <summary>
        /// An attribute to store the possible algorithm versions for passwordDigest added in V4.0 FW.
        /// Use to compare between digest without extension algorithm version and digest with extension algorithm version
        /// </summary>
        internal const string PossiblePasswordDigestAlgorithmVersion = "PossiblePasswordDigestAlgorithmVersion";

        /// <summary>
        /// An attribute to store the effectively configured failsafe password digest.
        /// </summary>
        internal const string EncryptedPasswordFailsafe = "EncryptedPasswordFailsafe";

        /// <summary>
        /// An attribute to store the "Use same password digest for all protection levels". 
        /// </summary>
        internal const string SamePassword = "SamePassword";

        /// <summary>
        /// An attribute telling whether the failsafe CPU supports the F-parameter version (1) that keeps a failsafe password.
        /// </summary>
        internal const string Failsafe_Supported_F_Par_Version = "Failsafe_Supported_F_Par_Version";

        /// <summary>
        /// An attribute to store the effectively configured password digest for protection empty
        /// </summary>
        internal const string EncryptedPassword1 = "EncryptedPassword1";

        /// <summary>
        /// An attribute to store the effectively configured password digest for read only
        /// </summary>
        internal const string EncryptedPassword2 = "EncryptedPassword2";

        /// <summary>
        /// An attriubute to store the effectively configured password digest for read/write protection
        /// </summary>
        internal const string EncryptedPassword3 = "EncryptedPassword3";

        /// <summary>
        /// An attribute to store the effectively configured password digest for read/write know protection
        /// </summary>
        internal const string EncryptedPassword4 = "EncryptedPassword4";

        /// <summary>
        /// An attribute to store the password confirmation valid for protection empty
        /// </summary>
        internal const string PasswordConfirmationValid1 = "PasswordConfirmationValid1";

        /// <summary>
        /// An attribute to store the password confirmation valid for read only
        /// </summary>
        internal const string PasswordConfirmationValid2 = "PasswordConfirmationValid2";

        /// <summary>
        /// An attriubute to store the password confirmation valid for read/write protection
        /// </summary>
        internal const string PasswordConfirmationValid3 = "PasswordConfirmationValid3";

        /// <summary>
        /// An attribute to store the password confirmation valid for read/write know protection
        /// </summary>
        internal const string PasswordConfirmationValid4 = "PasswordConfirmationValid4";

        /// <summary>
        /// An attribute to store the level of password
        /// </summary>
        internal const string ProtectionLevel = "ProtectionLevel";

        /// <summary>
        /// An attribute to store the current password digest algorithm
        /// </summary>
        internal const string ActiveDigestAlgorithmVersion = "ActiveDigestAlgorithmVersion";

        /// <summary>
        /// An attribute to store the current password digest length specifier
        /// </summary>
        internal const string ActivePasswordDigestAlgorithmVerion = "ActivePasswordDigestAlgorithmVerion";

        /// <summary>
        /// An attribute to store the extension capability
        /// </summary>
        internal const string PasswordDigestWithoutExtensionCapable = "PasswordDigestWithoutExtensionCapable";

        /// <summary>
        /// An attribute to store the Nonce 
        /// </summary>
        internal const string PcIdent = "PcIdent";

        /// <summary>
        /// An Attribute to store the Auto Upgradable version as a string
        /// </summary>
        internal const string PasswordAutoUpgradableVersions = nameof(PasswordAutoUpgradableVersions);

        /// <summary>
        /// A collection of all password attributes
        /// </summary>
        internal static readonly IReadOnlyCollection<string> AllPasswordAttributes = new List<string>
        {
            EncryptedPassword1, EncryptedPassword2, EncryptedPassword3, EncryptedPassword4, EncryptedPasswordFailsafe,
            PasswordConfirmationValid1, PasswordConfirmationValid2, PasswordConfirmationValid3, PasswordConfirmationValid4
        };

        /// <summary>
        /// An attribute to store rng salt for crypto salt
        /// </summary>
        internal const string RngCryptoSalt = "RngCryptoSalt";

        /// <summary>
        /// An attribute to store Failsafe F_Version for F-Block CPUS
        /// </summary>
        internal const string FailSafeAttributeName = "Failsafe_Supported_F_Par_Version";

        /// <summary>
        /// Remote service id to acces the atribut to check if PaswwordBased Exchange is sent
        /// </summary>
        internal const string FeedbackServiceId = "XddExchangeFeedbackServiceId";

        /// <summary>
        /// To get Message which displays in compile, if the user enabled/disabled protection password better encryption.
        /// </summary>
        internal const string CompileMessageBetterEncryption = "CC_Msg_Protection_Password_Exchange_Upgrade";

        /// <summary>
        /// Key for Treeanchor entry (Compare)
        /// </summary>
        internal const string TreeAnchorProtectionMenu = "ParameterProtectionMenu";

        /// <summary>
        /// A collection of the encrypted password attributes
        /// </summary>
        internal static readonly IReadOnlyCollection<string> PasswordAttributes = new List<string>
        {
            EncryptedPassword1, EncryptedPassword2, EncryptedPassword3, EncryptedPassword4, EncryptedPasswordFailsafe
        };

        /// <summary>
        /// A collection of all password confirmation attributes
        /// </summary>
        internal static readonly IReadOnlyCollection<string> PasswordConfirmationAttributes = new List<string>
        {
            PasswordConfirmationValid1, PasswordConfirmationValid2, PasswordConfirmationValid3, PasswordConfirmationValid4
        };
    }
}
