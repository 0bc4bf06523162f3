using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Security;

namespace Siemens.Welrator.PlcLanguages.KnowHowProtection
{
    /// <summary>
    /// Provides services around Know-How protection.
    /// </summary>
    public interface IProtectionService : IIecplProtectionService
    {
        /// <summary>
        /// Regenerates the protection key from the passed key info and the password.
        /// The original key is NOT restored, the key data must be wrong.
        /// </summary>
        /// <param name="keyInfo">The keyinfo.</param>
        /// <param name="password">The password.</param>
        /// <returns>A new protection key.</returns>
        [Obsolete("use RegenerateKey(IKeyInfo keyInfo, SecureString password) instead", false)]
        IProtectionKey RegenerateKey(IKeyInfo keyInfo, string password);

        /// <summary>
        /// Regenerates the protection key from the passed key info and the password.
        /// The original key is NOT restored, the key data must be wrong.
        /// </summary>
        /// <param name="keyInfo">The keyinfo.</param>
        /// <param name="password">The password.</param>
        /// <returns>A new protection key.</returns>
        IProtectionKey RegenerateKey(IKeyInfo keyInfo, SecureString password);

        /// <summary>
		/// Creates a new key for the protection service.
		/// </summary>
		/// <returns>The created <see cref="IProtectionKey"/>.</returns>
		[Obsolete("use CreateNewKey(EncryptionModes mode, SecureString password) instead", false)]
        IProtectionKey CreateNewKey(EncryptionModes mode, string password);

        /// <summary>
        /// Creates a new key for the protection service.
        /// </summary>
        /// <returns>The created <see cref="IProtectionKey"/>.</returns>
        IProtectionKey CreateNewKey(EncryptionModes mode, SecureString password);

        /// <summary>
        /// Gets an empty encrypted <see cref="CoreXmlBlob"/>.
        /// </summary>
        /// <returns>The empty encrypted <see cref="CoreXmlBlob"/>.</returns>
        CoreXmlBlob GetEmptyEncryptedCoreXmlBlob();

        /// <summary>
        /// Encrypts an unencrypted <see cref="ICoreXmlBlob"/>.
        /// </summary>
        /// <param name="key">The key that is used for encryption.</param>
        /// <param name="xmlBlob">The unencrypted xmlblob.</param>
        /// <returns>The encrypted xmlblob.</returns>
        CoreXmlBlob EncryptCoreXmlBlob(IProtectionKey key, CoreXmlBlob xmlBlob);

        /// <summary>
        /// Decrypts an encrypted <see cref="ICoreXmlBlob"/>.
        /// </summary>
        /// <param name="key">The key that is used for decryption.</param>
        /// <param name="xmlBlob">The encrypted <see cref="ICoreXmlBlob"/>.</param>
        /// <returns>The unencrypted CoreXmlBlob.</returns>
        CoreXmlBlob DecryptCoreXmlBlob(IProtectionKey key, CoreXmlBlob xmlBlob);

        /// <summary>
        /// Encrypts an unencrypted <see cref="CoreBlob"/>.
        /// </summary>
        /// <param name="key">The key that is used for encryption.</param>
        /// <param name="blob">The unencrypted blob.</param>
        /// <returns>The encrypted blob.</returns>
        CoreBlob EncryptCoreBlob(IProtectionKey key, CoreBlob blob);

        /// <summary>
        /// Decrypts an encrypted <see cref="CoreBlob"/>.
        /// </summary>
        /// <param name="key">The key that is used for decryption.</param>
        /// <param name="blob">The encrypted <see cref="CoreBlob"/>.</param>
        /// <returns>The unencrypted CoreBlob.</returns>
        CoreBlob DecryptCoreBlob(IProtectionKey key, CoreBlob blob);

        /// <summary>
        /// Safely decrypts an encrypted <see cref="CoreBlob"/> and checks the CRC.
        /// </summary>
        /// <param name="key">The key that is used for decryption.</param>
        /// <param name="blob">The encrypted <see cref="CoreBlob"/>.</param>
        /// <returns>true if the CoreBlob could be decrypted.</returns>
        bool DecryptCoreBlobSuccessfull(IProtectionKey key, CoreBlob blob);

        /// <summary>
        /// Converts a byte sequence hash to a 32 byte digest that
        /// may be used in e.g. calc mac.
        /// </summary>
        /// <param name="hash"> of arbitrary length </param>
        /// <returns> converted hash </returns>
        byte[] ConvertHash(byte[] hash);

        /// <summary>
        /// Compute signature
        /// </summary>
        /// <param name="block"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        byte[] CalcMac(IBlock block, byte[] data);
    }
}
