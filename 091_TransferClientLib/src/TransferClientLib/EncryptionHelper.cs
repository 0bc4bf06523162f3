/*
 * Hashes text with SHA-512 over its UTF-8 bytes and returns the digest as lowercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TransferClientLib
{
    public class EncryptionHelper
    {
        public static string SHA_512(string originalText)
        {
            byte[] array = Encoding.UTF8.GetBytes(originalText);
            byte[] result;
            using (SHA512 sha = SHA512.Create())
            {
                result = sha.ComputeHash(array);
            }
            // Removing the dashes that BitConverter inserts gives 128 hex characters for the
            // 64-byte digest.
            return BitConverter.ToString(result).Replace("-", "").ToLower();
        }
    }
}
