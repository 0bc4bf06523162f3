// Stand-in for the host framework: the native crypto interop of the hardware configuration (password digests and compare).
// Here a digest is a salt of 16 random bytes followed by the SHA-256 of the salt and the password (UTF-8), so that
// PasswordCompare can check a password against a stored digest (the key of the CPU is not used).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.Basics.CsiInterop
{
    public class CsiInterop : IDisposable
    {
        const int c_SaltLength = 16;
        const int c_HashLength = 32;

        /// <summary>The key of the CPU; this stand-in's digests do not use it.</summary>
        public CsiInterop(byte[] key)
        {
        }

        public CsiInterop(byte[] key, bool isCpuKey) : this(key)
        {
        }

        public uint AlgorithmVersion { get; set; }

        public bool AddHash { get; set; }

        public bool HashedPassword { get; set; }

        /// <summary>A new digest of the password: a random salt (or <paramref name="salt"/>) and the SHA-256 of salt and password.</summary>
        public byte[] CalculatePasswordDigest(SecureString password, byte[] salt)
        {
            if (salt == null)
            {
                salt = new byte[c_SaltLength];
                using (var random = RandomNumberGenerator.Create())
                    random.GetBytes(salt);
            }
            return salt.Concat(Hash(salt, password)).ToArray();
        }

        /// <summary>Whether <paramref name="digest"/> is a digest of <paramref name="password"/>.</summary>
        public static bool PasswordCompare(byte[] digest, SecureString password)
        {
            if (digest == null || digest.Length <= c_SaltLength)
                return false;
            byte[] salt = digest.Take(c_SaltLength).ToArray();
            return digest.Skip(c_SaltLength).SequenceEqual(Hash(salt, password));
        }

        /// <summary>The digest algorithm of a stored digest: 1 for this stand-in's digests (salt and SHA-256), 0 for none.</summary>
        public static int GetActivePasswordDigestAlgorithmVerion(byte[] digest)
        {
            return digest != null && digest.Length >= c_SaltLength + c_HashLength ? 1 : 0;
        }

        /// <summary>Whether a stored digest carries an extension: bytes after its salt and SHA-256.</summary>
        public static bool GetActivePasswordDigestExtension(byte[] digest)
        {
            return digest != null && digest.Length > c_SaltLength + c_HashLength;
        }

        static byte[] Hash(byte[] salt, SecureString password)
        {
            string text = string.Empty;
            if (password != null)
            {
                IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(password);
                try
                {
                    text = Marshal.PtrToStringUni(pointer) ?? string.Empty;
                }
                finally
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
            using (var sha = SHA256.Create())
                return sha.ComputeHash(salt.Concat(Encoding.UTF8.GetBytes(text)).ToArray());
        }

        public void Dispose()
        {
        }
    }
}
