using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;

namespace Siemens.Welrator.Lang.KnowHowProtection
{
  /// <summary>
  /// The know-how protection's keys and ciphers. A key is derived from the password and the salt
  /// (PBKDF2); the password hash kept with a protected block is the SHA-256 digest of that key, so a
  /// password is checked without keeping the key. Data is encrypted with AES (CBC) under the key and the
  /// key's initialization vector, together with a check sum of the plain data; protected XML is stored
  /// as one element holding the cipher text in Base64.
  /// </summary>
  internal class KnowHowProtectionService
  {
    private const int c_SaltLength = 16;
    private const int c_IvLength = 16;
    private const int c_KeyLength = 32;
    private const int c_Iterations = 10000;
    private const int c_CheckSumLength = 4;
    private const string c_EncryptedXmlElement = "EncryptedXml";

    public byte[] CreateHashValue(EncryptionModes mode, string password, byte[] salt)
    {
      CheckMode(mode);
      using (var sha = SHA256.Create())
        return sha.ComputeHash(DeriveKey(password, salt));
    }

    public byte[] CreateHashValue(EncryptionModes mode, SecureString password, byte[] salt)
    {
      return CreateHashValue(mode, ToPlainText(password), salt);
    }

    /// <summary>
    /// The key of a protected block; null when the password does not match the block's password hash.
    /// </summary>
    public IProtectionKey RegenerateKey(IKeyInfo keyInfo, string password)
    {
      if (keyInfo == null)
        throw new ArgumentNullException(nameof(keyInfo));
      CheckMode(keyInfo.Version);
      byte[] key = DeriveKey(password, keyInfo.Salt);
      byte[] hash;
      using (var sha = SHA256.Create())
        hash = sha.ComputeHash(key);
      if (keyInfo.PasswordHash != null && !hash.SequenceEqual(keyInfo.PasswordHash))
        return null;
      return new ProtectionKey(keyInfo.Version, key, keyInfo.IvValue, keyInfo.Salt, hash);
    }

    public IProtectionKey RegenerateKey(IKeyInfo keyInfo, SecureString password)
    {
      return RegenerateKey(keyInfo, ToPlainText(password));
    }

    /// <summary>
    /// A new key with a new random salt and initialization vector.
    /// </summary>
    public IProtectionKey CreateNewKey(EncryptionModes mode, string password)
    {
      CheckMode(mode);
      byte[] salt = RandomBytes(c_SaltLength);
      byte[] iv = RandomBytes(c_IvLength);
      byte[] key = DeriveKey(password, salt);
      byte[] hash;
      using (var sha = SHA256.Create())
        hash = sha.ComputeHash(key);
      return new ProtectionKey(mode, key, iv, salt, hash);
    }

    public IProtectionKey CreateNewKey(EncryptionModes mode, SecureString password)
    {
      return CreateNewKey(mode, ToPlainText(password));
    }

    public void WriteEmptyEncryptedXml(Stream output)
    {
      using (XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { CloseOutput = false }))
      {
        writer.WriteStartElement(c_EncryptedXmlElement);
        writer.WriteEndElement();
      }
    }

    public void WriteEncryptedXml(IProtectionKey key, XmlReader plainXml, Stream output)
    {
      plainXml.MoveToContent();
      byte[] plain = Encoding.UTF8.GetBytes(plainXml.ReadOuterXml());
      using (XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { CloseOutput = false }))
      {
        writer.WriteStartElement(c_EncryptedXmlElement);
        writer.WriteString(Convert.ToBase64String(Encrypt(key, plain)));
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes the plain XML; the empty encrypted form gives nothing.
    /// </summary>
    public void WriteDecryptedXml(IProtectionKey key, XmlReader encryptedXml, Stream output)
    {
      encryptedXml.MoveToContent();
      string cipherText = encryptedXml.ReadElementContentAsString();
      if (cipherText.Length == 0)
        return;
      byte[] plain = Decrypt(key, Convert.FromBase64String(cipherText));
      if (plain == null)
        throw new CryptographicException("The protected XML could not be decrypted with the given key.");
      output.Write(plain, 0, plain.Length);
    }

    public void WriteEncryptedBinary(IProtectionKey key, byte[] data, Stream output)
    {
      byte[] cipher = Encrypt(key, data);
      output.Write(cipher, 0, cipher.Length);
    }

    /// <summary>
    /// Decrypts the stream into <paramref name="output"/>; returns the length of the plain data, or -1
    /// when the key does not fit the data (or the check sum differs).
    /// </summary>
    public int WriteDecryptedBinary(IProtectionKey key, Stream input, byte[] output)
    {
      byte[] cipher;
      using (var buffer = new MemoryStream())
      {
        input.CopyTo(buffer);
        cipher = buffer.ToArray();
      }
      byte[] plain = Decrypt(key, cipher);
      if (plain == null || plain.Length > output.Length)
        return -1;
      Array.Copy(plain, output, plain.Length);
      return plain.Length;
    }

    /// <summary>
    /// The SHA-256 digest (32 bytes) of a hash of any length.
    /// </summary>
    public byte[] ConvertHash(byte[] hash)
    {
      if (hash == null)
        throw new ArgumentNullException(nameof(hash));
      using (var sha = SHA256.Create())
        return sha.ComputeHash(hash);
    }

    private static byte[] Encrypt(IProtectionKey key, byte[] plain)
    {
      ProtectionKey protectionKey = ToProtectionKey(key);
      byte[] data = new byte[plain.Length + c_CheckSumLength];
      Array.Copy(plain, data, plain.Length);
      Array.Copy(CheckSum(plain), 0, data, plain.Length, c_CheckSumLength);
      using (Aes aes = CreateAes(protectionKey))
      using (ICryptoTransform encryptor = aes.CreateEncryptor())
        return encryptor.TransformFinalBlock(data, 0, data.Length);
    }

    /// <summary>
    /// Null when the key does not fit the cipher text.
    /// </summary>
    private static byte[] Decrypt(IProtectionKey key, byte[] cipher)
    {
      ProtectionKey protectionKey = ToProtectionKey(key);
      byte[] data;
      try
      {
        using (Aes aes = CreateAes(protectionKey))
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
          data = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
      }
      catch (CryptographicException)
      {
        return null;
      }
      if (data.Length < c_CheckSumLength)
        return null;
      byte[] plain = new byte[data.Length - c_CheckSumLength];
      Array.Copy(data, plain, plain.Length);
      byte[] checkSum = CheckSum(plain);
      for (int i = 0; i < c_CheckSumLength; i++)
      {
        if (data[plain.Length + i] != checkSum[i])
          return null;
      }
      return plain;
    }

    private static Aes CreateAes(ProtectionKey key)
    {
      Aes aes = Aes.Create();
      aes.Mode = CipherMode.CBC;
      aes.Padding = PaddingMode.PKCS7;
      aes.Key = key.Key;
      aes.IV = key.Iv;
      return aes;
    }

    private static byte[] CheckSum(byte[] data)
    {
      using (var sha = SHA256.Create())
        return sha.ComputeHash(data);
    }

    private static byte[] DeriveKey(string password, byte[] salt)
    {
      if (salt == null || salt.Length == 0)
        throw new ArgumentException("The key needs a salt.", nameof(salt));
      using (var derive = new Rfc2898DeriveBytes(password ?? string.Empty, salt, c_Iterations))
        return derive.GetBytes(c_KeyLength);
    }

    private static byte[] RandomBytes(int length)
    {
      byte[] bytes = new byte[length];
      using (var random = RandomNumberGenerator.Create())
        random.GetBytes(bytes);
      return bytes;
    }

    private static void CheckMode(EncryptionModes mode)
    {
      if (mode == EncryptionModes.Invalid || mode == EncryptionModes.Unknown)
        throw new ArgumentException(string.Format("No key can be made for the encryption mode {0}.", mode), nameof(mode));
    }

    private static ProtectionKey ToProtectionKey(IProtectionKey key)
    {
      var protectionKey = key as ProtectionKey;
      if (protectionKey == null)
        throw new ArgumentException("The key was not made by the know-how protection.", nameof(key));
      return protectionKey;
    }

    private static string ToPlainText(SecureString password)
    {
      if (password == null)
        return null;
      IntPtr plain = Marshal.SecureStringToGlobalAllocUnicode(password);
      try
      {
        return Marshal.PtrToStringUni(plain);
      }
      finally
      {
        Marshal.ZeroFreeGlobalAllocUnicode(plain);
      }
    }
  }
}
