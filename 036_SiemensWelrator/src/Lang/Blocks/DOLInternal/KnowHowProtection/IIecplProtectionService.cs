/*
 * Computes a byte-array hash from an EncryptionModes value, a password and a salt. The plain
 * string overload is marked Obsolete in favour of the SecureString overload with the same other
 * arguments.
 */
using System;
using System.Security;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
    public interface IIecplProtectionService
    {
        [Obsolete("use CreateHashValue(EncryptionModes mode, SecureString password, byte[] salt) instead")]
        byte[] CreateHashValue(EncryptionModes mode, string password, byte[] salt);

        byte[] CreateHashValue(EncryptionModes mode, SecureString password, byte[] salt);
    }
}
