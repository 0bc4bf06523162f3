using System;
using System.IO;
using System.Security.Cryptography;
using Siemens.Welrator.Lang.PLInterface;
using tgPlcLang = Siemens.Welrator.Lang;    

namespace Siemens.Welrator.PlcLanguages.PlusCodeGenerator
{
  /// <summary>
  /// Class for accessing library functionality
  /// </summary>
  public class LibraryTasks : ILibraryTasks, IDisposable
  {
    #region fields

    private RSACryptoServiceProvider m_RSA;

    #endregion

    /// <summary>
    /// Checks the signature of a MC7+ code block
    /// </summary>
    /// <param name="mc7Plus">Code block stream</param>
    /// <param name="signature">Signature</param>
    /// <returns>True if signature is valid, false otherwise</returns>
    public bool CheckSignature(Stream mc7Plus, byte[] signature)
    {
      if (mc7Plus == null)
      {
        throw new ArgumentNullException("mc7Plus");
      }

      if (signature == null)
      {
        throw new ArgumentNullException("signature");
      }


      Siemens.Automation.Signing.SignatureCheck check = new Siemens.Automation.Signing.SignatureCheck();

      check.Load(signature);

      if (!check.IsValid())
      {
        return false;
      }

      byte[] codesHash;

      using (SHA256CryptoServiceProvider sha256 = new SHA256CryptoServiceProvider())
      {
        codesHash = sha256.ComputeHash(mc7Plus);
      }
      byte[] checkData = check.GetContent();

      if (codesHash.Length != checkData.Length)
      {
        return false;
      }

      for (int i = 0; i < codesHash.Length; ++i)
      {
        if (codesHash[i] != checkData[i])
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Returns the decrypted MC7+ stream
    /// </summary>
    /// <param name="mc7Plus">Encrypted MC7+ stream</param>
    /// <param name="libKey">Library key</param>
    /// <returns>Decrypted MC7+ stream</returns>
    public Stream GetDecryptedStream(Stream mc7Plus, byte[] libKey)
    {
      if (mc7Plus == null)
      {
        return (null);
      }

      if (libKey == null)
      {
        return (null);
      }

      if ((m_RSA == null) && !RsaInit())
      {
        return (null);
      }

      using (RijndaelManaged rijndael = new RijndaelManaged())
      {
        byte[] key = m_RSA.Decrypt(libKey, true);
        byte[] aesKey = new byte[32];
        byte[] iv = new byte[16];

        for (int i = 0; i < aesKey.Length; i++)
        {
          aesKey[i] = key[i];
        }

        for (int i = 0; i < iv.Length; i++)
        {
          iv[i] = key[i + aesKey.Length];
        }

        rijndael.Key = aesKey;
        rijndael.IV = iv;

        using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
        {
          // The reader is not disposed so that the caller's stream stays open.
          StreamReader sr = new StreamReader(new CryptoStream(mc7Plus, decryptor, CryptoStreamMode.Read));

          MemoryStream decryptedStream = new MemoryStream();

          for (int data = sr.Read(); data >= 0; data = sr.Read())
            decryptedStream.WriteByte((byte)data);
          decryptedStream.Position = 0;
          return decryptedStream;
        }
      }
    }

    /// <summary>
    /// Disposes all unmanaged resources
    /// </summary>
    /// <param name="disposing">True if dispose was called, false otherwise</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_RSA?.Dispose();

        m_RSA = null;
      }
    }

    /// <summary>
    /// Disposes all unmanaged resources
    /// </summary>
    public void Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Initializes RSA
    /// </summary>
    /// <returns>True if RSA initialisation could be successfully finished, false otherwise</returns>
    private bool RsaInit()
    {
      if (m_RSA != null)
      {
        return (true);
      }

      byte[] keyAES = new byte[32]; // placeholder
      byte[] ivAES = new byte[16]; // placeholder
      byte[] base64RsapubEncrypted = new byte[0]; // placeholder

      System.Security.Cryptography.ICryptoTransform decryptor;
      System.Security.Cryptography.RijndaelManaged aes = new System.Security.Cryptography.RijndaelManaged();

      aes.Key = keyAES;
      aes.IV = ivAES;

      decryptor = aes.CreateDecryptor();
      MemoryStream ms = new MemoryStream(base64RsapubEncrypted);
      CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
      StreamReader sr = new StreamReader(cs);

      // NOTE: using sr.ReadToEnd() while reading the whole stream into memory ist much faster.
      char[] chars = sr.ReadToEnd().ToCharArray();

      byte[] buffer = new byte[chars.Length];

      for (int i = 0; i < chars.Length; i++)
        buffer[i] = (byte)chars[i];

      m_RSA = new System.Security.Cryptography.RSACryptoServiceProvider();
      m_RSA.ImportCspBlob(buffer);

      return (true);
    }

  }
}
