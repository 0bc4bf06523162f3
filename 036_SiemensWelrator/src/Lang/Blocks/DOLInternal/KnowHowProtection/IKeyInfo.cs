/*
 * Reads back key data: the EncryptionModes version, the IV and salt as byte arrays, and the
 * password hash as a read-only collection of bytes.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
    public interface IKeyInfo
    {
        EncryptionModes Version { get; }

        byte[] IvValue { get; }

        byte[] Salt { get; }

        IReadOnlyCollection<byte> PasswordHash { get; }
    }
}
