using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.KnowHowProtection
{
    /// <summary>
    /// A session holds its own key context, so unlike IProtectionService no key is passed per call.
    /// Dispose it when done to release that context.
    /// </summary>
    public interface IBlockCryptSession : IDisposable
    {
        /// <summary>
        /// Encrypts an unencrypted <see cref="ICoreXmlBlob"/>.
        /// </summary>
        /// <param name="xmlBlob">The unencrypted xmlblob.</param>
        /// <returns>The encrypted xmlblob.</returns>
        CoreXmlBlob EncryptCoreXmlBlob(CoreXmlBlob xmlBlob);

        /// <summary>
        /// Decrypts an encrypted <see cref="ICoreXmlBlob"/>.
        /// </summary>
        /// <param name="xmlBlob">The encrypted <see cref="ICoreXmlBlob"/>.</param>
        /// <returns>The unencrypted CoreXmlBlob.</returns>
        CoreXmlBlob DecryptCoreXmlBlob(CoreXmlBlob xmlBlob);

        /// <summary>
        /// Encrypts an unencrypted <see cref="CoreBlob"/>.
        /// </summary>
        /// <param name="blob">The unencrypted blob.</param>
        /// <returns>The encrypted blob.</returns>
        CoreBlob EncryptCoreBlob(CoreBlob blob);

        /// <summary>
        /// Decrypts an encrypted <see cref="CoreBlob"/>.
        /// </summary>
        /// <param name="blob">The encrypted <see cref="CoreBlob"/>.</param>
        /// <returns>The unencrypted CoreBlob.</returns>
        CoreBlob DecryptCoreBlob(CoreBlob blob);
    }
}
