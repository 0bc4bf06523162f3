// Stands in for the host framework's Siemens.Automation.ObjectFrame.KnowHowProtection interface IKnowHowProtectionService, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public interface IKnowHowProtectionService
    {
        /// <summary>The hash of the password that protects an object, as stored with it.</summary>
        string HashPassword(string password);

        /// <summary>Whether the password is the one the stored hash (as <see cref="HashPassword"/> made it) stands for.</summary>
        bool PasswordEqual(string storedPassword, string password);

        /// <summary>The key of the kind for the object, made from the password.</summary>
        ICoreKey GenerateDefaultKey(ICoreObject coreObject, CoreKeyType keyType, string password);

        /// <summary>The text encrypted with the key.</summary>
        string EncryptString(string text, ICoreKey key);

        /// <summary>The text encrypted with the service's own key (e.g. clipboard data).</summary>
        string EncryptString(string text);

        /// <summary>The text <see cref="EncryptString(string)"/> encrypted, decrypted again.</summary>
        string DecryptString(string encryptedText);

        /// <summary>The XML blob encrypted with the key (049's classic know-how protection of a compile unit).</summary>
        CoreXmlBlob EncryptCoreXmlBlob(CoreXmlBlob blob, ICoreKey key);

        /// <summary>The XML blob <see cref="EncryptCoreXmlBlob"/> encrypted with the key, decrypted again.</summary>
        CoreXmlBlob DecryptCoreXmlBlob(CoreXmlBlob blob, ICoreKey key);
    }
}
