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

        /// <summary>The plain text of the secure string (an empty text for null).</summary>
        public static string SecureStringToString(SecureString value)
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
