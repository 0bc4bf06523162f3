/*
 * Maps an algorithm enum value to a HashAlgorithm instance, a type that implements IDisposable.
 */
using System.Security.Cryptography;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    internal interface IHashAlgorithmCryptoServiceProviderFactory
    {
        HashAlgorithm Create(CryptographicHashAlgorithms passwordEncryptionAlgorithmVersion);
    }
}
