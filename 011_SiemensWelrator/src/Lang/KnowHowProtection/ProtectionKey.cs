using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;

namespace Siemens.Welrator.Lang.KnowHowProtection
{
  /// <summary>
  /// A know-how protection key: the key derived from the password, and the initialization vector, salt
  /// and password hash kept with the protected block.
  /// </summary>
  internal sealed class ProtectionKey : IProtectionKey
  {
    public ProtectionKey(EncryptionModes mode, byte[] key, byte[] iv, byte[] salt, byte[] passwordHash)
    {
      Mode = mode;
      Key = key;
      Iv = iv;
      Salt = salt;
      PasswordHash = passwordHash;
    }

    public EncryptionModes Mode { get; }

    public byte[] Key { get; }

    public byte[] Iv { get; }

    public byte[] Salt { get; }

    public byte[] PasswordHash { get; }

    EncryptionModes IKeyInfo.Version => Mode;

    byte[] IKeyInfo.IvValue => Iv;

    IReadOnlyCollection<byte> IKeyInfo.PasswordHash => PasswordHash;
  }
}
