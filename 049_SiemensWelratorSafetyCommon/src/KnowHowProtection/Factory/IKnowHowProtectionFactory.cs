using System.Security;
using System.Security.Cryptography;
using Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer;
using Siemens.Welrator.Safety.Common.KnowHowProtection.Worker;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Factory
{
    /// <summary>
    /// The central factory for know-how protection of F-blocks, covering passwords, workers, key
    /// generation, decryption and the cipher.
    /// </summary>
    internal interface IKnowHowProtectionFactory
    {
        /// <summary>
        /// Returns the user password for the given password identifier.
        /// </summary>
        /// <param name="passwordIdentifier"> that specifies the required password </param>
        /// <returns> the requested password </returns>
        SecureString GetKnowHowProtectionPassword(KnowHowProtectionPasswordIdentifier passwordIdentifier);

        /// <summary>
        /// Creates a <see cref="IProtectionWorker"/>.
        /// </summary>
        /// <remarks> Assumes that the file is already compiled. </remarks>
        /// <param name="fBlock"> The F-Block the <see cref="IProtectionWorker"/> is for. </param>
        /// <returns> A <see cref="IProtectionWorker"/> </returns>
        IProtectionWorker CreateProtectionWorker(IFBlock fBlock);

        /// <summary>
        /// Creates a <see cref="IPasswordIdentifierDeterminer"/>.
        /// </summary>
        /// <param name="fBlock">The F-Block to create the password determiner for.</param>
        /// <param name="isInsideCreateSysLib">Defines if it is called inside of createSysLib.</param>
        /// <returns>A <see cref="IPasswordIdentifierDeterminer"/>.</returns>
        IPasswordIdentifierDeterminer CreatePasswordDeterminer(IFBlock fBlock, bool isInsideCreateSysLib);

        /// <summary>
        /// Creates a user <see cref="IPasswordIdentifierDeterminer"/>.
        /// </summary>
        /// <param name="fBlock">The F-Block to create the password determiner for.</param>
        /// <param name="userPassword">The user password to be built by the password identifier determiner.</param>
        /// <returns>A user <see cref="IPasswordIdentifierDeterminer"/>.</returns>
        IPasswordIdentifierDeterminer CreateUserPasswordDeterminer(IFBlock fBlock, SecureString userPassword);

        /// <summary>
        /// Creates the <see cref="IPasswordIdentifierDeterminer"/> of a block migrated from Distributed Safety.
        /// </summary>
        /// <param name="fBlock">The migrated F-Block to create the password determiner for.</param>
        /// <returns>A <see cref="IPasswordIdentifierDeterminer"/>.</returns>
        IPasswordIdentifierDeterminer CreateDistributedSafetyMigrationPasswordDeterminer(IFBlock fBlock);

        /// <summary>
        /// Creates the generator that turns a compile unit and its password into the protection
        /// key; that key may be null.
        /// </summary>
        IKeyGenerator CreateKeyGenerator();

        /// <summary>
        /// Creates a <see cref="IClassicCompileUnitDecrypter"/>.
        /// </summary>
        /// <returns>A <see cref="IClassicCompileUnitDecrypter"/>.</returns>
        IClassicCompileUnitDecrypter CreateClassicDecrypter();

        /// <summary>
        /// Creates the AES algorithm.
        /// </summary>
        SymmetricAlgorithm CreateAesAlgorithm();
    }
}
