/*
 * Declares a protection password algorithm: flags for adding a hash and for hashed passwords, a
 * version number, key and salt bytes, and a method that turns a password string into encrypted
 * bytes.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    /// <summary>
    /// Interface for an protection password algorithm.
    /// </summary>
    internal interface IProtectionPasswordAlgorithm
    {
        bool AddHash { get; }

        bool HashedPassword { get; }

        int AlgorithmVersion { get; }

        byte[] Key { get; }

        byte[] Salt { get; }

        byte[] GetEncryptedPassword(string passwordValue);
    }
}
