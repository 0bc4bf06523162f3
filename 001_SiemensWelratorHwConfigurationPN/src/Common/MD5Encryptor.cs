using System;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The 16-byte MD5 hash the system data blocks use as fingerprints and UUIDs.</summary>
    internal static class MD5Encryptor
    {
        /// <summary>The MD5 hash of the data; false (and no hash) for no data or where MD5 is not to be had.</summary>
        public static bool Encrypt(byte[] data, out byte[] hash)
        {
            hash = null;
            if (data == null)
            {
                return false;
            }
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    hash = md5.ComputeHash(data);
                }
                return true;
            }
            catch (InvalidOperationException)
            {
                // MD5 is refused where only FIPS-approved algorithms may run.
                return false;
            }
        }

        /// <summary>The MD5 hash of the text's UTF-8 bytes.</summary>
        public static bool Encrypt(string text, out byte[] hash)
        {
            return Encrypt(text == null ? null : Encoding.UTF8.GetBytes(text), out hash);
        }
    }
}
