// Stands in for the native security library behind 071's wrappers (outside code: the C++ half of the mixed assembly,
// reached through its module functions): memory, construction of its native objects, the bytes of a password, the
// core key of a classic protected block.
using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Safety.Security.Native
{
    public static unsafe class Module1
    {
        /// <summary>Zero-filled native memory; freed by delete.</summary>
        public static void* @new(ulong size)
        {
            byte* p = (byte*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1ul));
            for (ulong i = 0; i < size; i++)
            {
                p[i] = 0;
            }
            return p;
        }

        public static void delete(void* p)
        {
            if (p != null)
            {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }

        public static void delete(void* p, ulong size)
        {
            delete(p);
        }

        /// <summary>An empty classic password.</summary>
        public static ClassicPassword* ConstructClassicPassword(ClassicPassword* password)
        {
            password->Length = 0;
            return password;
        }

        public static PasswordGenerator* ConstructPasswordGenerator(PasswordGenerator* generator)
        {
            return generator;
        }

        public static void DestructPasswordGenerator(PasswordGenerator* generator)
        {
        }

        /// <summary>A core key not yet generated.</summary>
        public static ClassicCoreKeyNative* ConstructClassicCoreKeyNative(ClassicCoreKeyNative* coreKey)
        {
            coreKey->Generated = 0;
            return coreKey;
        }

        /// <summary>
        /// Derives the core key from a stored password hash: the key is the hash's SHA-256, the IV its MD5 (the
        /// stand-in's derivation; the same hash gives the same key).
        /// </summary>
        public static void GenerateClassicCoreKey(ClassicCoreKeyNative* coreKey, byte[] passwordHash)
        {
            if (passwordHash == null)
            {
                throw new ArgumentNullException(nameof(passwordHash));
            }
            byte[] key;
            byte[] iv;
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                key = sha.ComputeHash(passwordHash);
            }
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                iv = md5.ComputeHash(passwordHash);
            }
            for (int i = 0; i < ClassicCoreKeyNative.KeyLength; i++)
            {
                coreKey->Key[i] = key[i];
            }
            for (int i = 0; i < ClassicCoreKeyNative.IvLength; i++)
            {
                coreKey->Iv[i] = iv[i];
            }
            coreKey->Generated = 1;
        }

        /// <summary>The key of a generated core key (empty before Generate).</summary>
        public static byte[] GetCoreKey(ClassicCoreKeyNative* coreKey)
        {
            byte[] bytes = new byte[coreKey->Generated != 0 ? ClassicCoreKeyNative.KeyLength : 0];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = coreKey->Key[i];
            }
            return bytes;
        }

        /// <summary>The IV of a generated core key (empty before Generate).</summary>
        public static byte[] GetCoreKeyIv(ClassicCoreKeyNative* coreKey)
        {
            byte[] bytes = new byte[coreKey->Generated != 0 ? ClassicCoreKeyNative.IvLength : 0];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = coreKey->Iv[i];
            }
            return bytes;
        }

        /// <summary>The characters of a classic password, one byte each.</summary>
        public static byte[] ToByteArray(ClassicPassword* password)
        {
            byte[] bytes = new byte[password->Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = password->Characters[i];
            }
            return bytes;
        }
    }
}
