using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Passwords as secure strings: made from and read into plain text, and compared.</summary>
    public static class SecUtilities
    {
        /// <summary>A read-only secure string of the text (an empty one for null).</summary>
        public static SecureString StringToSecureString(string value)
        {
            var secure = new SecureString();
            foreach (char c in value ?? string.Empty)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// The form a password's hash is kept in: the hash's own bytes (a copy), as the hash already hides the
        /// password; null for null.
        /// </summary>
        public static byte[] GetEncryptedPassword(byte[] passwordHash)
        {
            return (byte[])passwordHash?.Clone();
        }

        /// <summary>The plain text of the secure string (an empty text for null).</summary>
        public static string SecureStringToString(this SecureString value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            IntPtr buffer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(buffer) ?? string.Empty;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(buffer);
            }
        }

        /// <summary>Whether both secure strings hold the same text.</summary>
        public static bool IsEquals(SecureString first, SecureString second)
        {
            return string.Equals(SecureStringToString(first), SecureStringToString(second), StringComparison.Ordinal);
        }
    }
}
