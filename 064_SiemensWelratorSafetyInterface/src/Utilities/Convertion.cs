using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Conversion of passwords between plain strings and <see cref="SecureString"/>; a null password stays null.
    /// </summary>
    public static class Convertion
    {
        /// <summary>
        /// The password as a read-only secure string. The plain string stays in memory as the caller holds it.
        /// </summary>
        public static SecureString ConvertToSecureString(this string password)
        {
            if (password == null)
            {
                return null;
            }
            var securePassword = new SecureString();
            foreach (char c in password)
            {
                securePassword.AppendChar(c);
            }
            securePassword.MakeReadOnly();
            return securePassword;
        }

        /// <summary>
        /// The plain text of the secure string; the unmanaged copy made to read it is cleared at once.
        /// </summary>
        public static string ConvertToUnsecrureString(this SecureString securePassword)
        {
            if (securePassword == null)
            {
                return null;
            }
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }
}
