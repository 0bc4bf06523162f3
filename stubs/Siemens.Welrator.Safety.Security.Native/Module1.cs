// Stands in for the native security library behind 071's wrappers (outside code: the C++ half of the mixed assembly,
// reached through its module functions): memory, construction of its native objects, the bytes of a password.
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
