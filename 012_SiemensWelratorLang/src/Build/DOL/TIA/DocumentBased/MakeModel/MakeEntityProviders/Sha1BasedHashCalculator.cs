using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.MakeModel.MakeEntityProviders
{
    /// <summary>
    /// The hash calculator of document make entities: the SHA-1 hash of the text's UTF-8 bytes (a null text hashes
    /// as an empty one).
    /// </summary>
    internal sealed class Sha1BasedHashCalculator : IHashCalculator
    {
        public byte[] Calculate(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            }
        }
    }
}
