/*
 * Offers know-how protection behind the two protection interfaces: password hashing, creating and
 * regenerating keys, encrypting and decrypting XML and binary blobs, and computing a MAC for a
 * block. Most calls are passed straight to a KnowHowProtectionService built in the constructor.
 * The blob methods connect CoreXmlBlob and CoreBlob streams to that service's write methods. The
 * nested Dlc proxy builds the real service through CreateImplementation and forwards each explicit
 * interface call to it. CalcMac alone uses the factory, and only when the block's PLC reports a
 * CSI mode other than zero.
 */
using System;
using System.Security;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
  internal class SPLKnowHowProtectionService : IProtectionService, IIecplProtectionService
  {
    #region DLC
    /// <summary>
    /// Proxy whose explicit interface members each hand their arguments unchanged to Implementation
    /// and return its result.
    /// </summary>
    private class Dlc : ProxyDlcBase<SPLKnowHowProtectionService>, IProtectionService, IIecplProtectionService
    {
      protected override SPLKnowHowProtectionService CreateImplementation()
      {
        // The factory loaded here becomes m_Mc7PlusFactory, which only CalcMac uses.
        var factory = LoadDlc<IFactory>("Siemens.Simatic.PlcLanguages.MC7plus.Factory");
        return new SPLKnowHowProtectionService(factory);
      }

      protected override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
      {
        // The copy is attached to this proxy's own WorkingContext, so it reaches the same context
        // as the original.
        var result = new Dlc();
        ((Automation.Basics.IDlc)result).Attach(WorkingContext);
        return result;
      }

      byte[] IIecplProtectionService.CreateHashValue(EncryptionModes mode, string password, byte[] salt)
      {
        return Implementation.CreateHashValue(mode, password, salt);
      }

      byte[] IIecplProtectionService.CreateHashValue(EncryptionModes mode, SecureString password, byte[] salt)
      {
        return Implementation.CreateHashValue(mode, password, salt);
      }

      IProtectionKey IProtectionService.RegenerateKey(IKeyInfo keyInfo, string password)
      {
        return Implementation.RegenerateKey(keyInfo, password);
      }

      IProtectionKey IProtectionService.RegenerateKey(IKeyInfo keyInfo, SecureString password)
      {
        return Implementation.RegenerateKey(keyInfo, password);
      }

      IProtectionKey IProtectionService.CreateNewKey(EncryptionModes mode, string password)
      {
        return Implementation.CreateNewKey(mode, password);
      }

      IProtectionKey IProtectionService.CreateNewKey(EncryptionModes mode, SecureString password)
      {
        return Implementation.CreateNewKey(mode, password);
      }

      CoreXmlBlob IProtectionService.GetEmptyEncryptedCoreXmlBlob()
      {
        return Implementation.GetEmptyEncryptedCoreXmlBlob();
      }

      CoreXmlBlob IProtectionService.EncryptCoreXmlBlob(IProtectionKey key, CoreXmlBlob xmlBlob)
      {
        return Implementation.EncryptCoreXmlBlob(key, xmlBlob);
      }

      CoreXmlBlob IProtectionService.DecryptCoreXmlBlob(IProtectionKey key, CoreXmlBlob xmlBlob)
      {
        return Implementation.DecryptCoreXmlBlob(key, xmlBlob);
      }

      CoreBlob IProtectionService.EncryptCoreBlob(IProtectionKey key, CoreBlob blob)
      {
        return Implementation.EncryptCoreBlob(key, blob);
      }

      CoreBlob IProtectionService.DecryptCoreBlob(IProtectionKey key, CoreBlob blob)
      {
        return Implementation.DecryptCoreBlob(key, blob);
      }

      bool IProtectionService.DecryptCoreBlobSuccessfull(IProtectionKey key, CoreBlob blob)
      {
        return Implementation.DecryptCoreBlobSuccessfull(key, blob);
      }

      byte[] IProtectionService.ConvertHash(byte[] hash)
      {
        return Implementation.ConvertHash(hash);
      }

      byte[] IProtectionService.CalcMac(IBlock block, byte[] data)
      {
        return Implementation.CalcMac(block, data);
      }
    }
    #endregion

    #region Public methods and properties

    internal SPLKnowHowProtectionService(IFactory mc7PlusFactory)
    {
      // A null factory fails here, so CalcMac can call the factory without checking it.
      if (mc7PlusFactory == null)
        throw new ArgumentNullException("mc7PlusFactory");

      m_Mc7PlusFactory = mc7PlusFactory;
      m_KnowHowProtectionService = new Siemens.Welrator.Lang.KnowHowProtection.KnowHowProtectionService();
    }

    public byte[] CreateHashValue(EncryptionModes mode, String password, byte[] salt)
    {
      return m_KnowHowProtectionService.CreateHashValue(mode, password, salt);
    }

    public byte[] CreateHashValue(EncryptionModes mode, SecureString password, byte[] salt)
    {
      return m_KnowHowProtectionService.CreateHashValue(mode, password, salt);
    }

    public IProtectionKey RegenerateKey(IKeyInfo keyInfo, String password)
    {
      return m_KnowHowProtectionService.RegenerateKey(keyInfo, password);
    }

    public IProtectionKey RegenerateKey(IKeyInfo keyInfo, SecureString password)
    {
      return m_KnowHowProtectionService.RegenerateKey(keyInfo, password);
    }

    public IProtectionKey CreateNewKey(EncryptionModes mode, String password)
    {
      return m_KnowHowProtectionService.CreateNewKey(mode, password);
    }

    public IProtectionKey CreateNewKey(EncryptionModes mode, SecureString password)
    {
      return m_KnowHowProtectionService.CreateNewKey(mode, password);
    }
    
    public CoreXmlBlob GetEmptyEncryptedCoreXmlBlob()
    {
      // Each call starts from a fresh blob, and the using block disposes the write stream before
      // the blob is returned.
      CoreXmlBlob result = new CoreXmlBlob();
      using (var xmlBlobStream = result.GetStream(BlobMode.WRITE))
      {
        m_KnowHowProtectionService.WriteEmptyEncryptedXml(xmlBlobStream);
      }
      return result;
    }

    /// <summary>
    /// Encrypts a CoreXmlBlob
    /// </summary>
    /// <param name="key">Protection key used for encryption</param>
    /// <param name="xmlBlob">Input blob</param>
    /// <returns>Encrypted CoreXmlBlob</returns>
    public CoreXmlBlob EncryptCoreXmlBlob(IProtectionKey key, CoreXmlBlob xmlBlob)
    {
      // Empty input comes back as the same instance, not a new blob, so callers cannot rely on
      // getting a separate object.
      if (xmlBlob.Length == 0)
        return xmlBlob;

      CoreXmlBlob result = new CoreXmlBlob();

      // The source blob is only read; the encrypted XML streams from its reader into the write
      // stream of a new blob.
      using (var xmlBlobStream = result.GetStream(BlobMode.WRITE))
      {
        using (var xmlBlobReader = xmlBlob.GetXmlReader())
        {
          m_KnowHowProtectionService.WriteEncryptedXml(key, xmlBlobReader, xmlBlobStream);
        }
      }
      return result;
    }

    /// <summary>
    /// Decrypts a CoreXmlBlob
    /// </summary>
    /// <param name="key">Protection key used for decryption</param>
    /// <param name="xmlBlob">Input blob</param>
    /// <returns>Decrypted CoreXmlBlob</returns>
    public CoreXmlBlob DecryptCoreXmlBlob(IProtectionKey key, CoreXmlBlob xmlBlob)
    {
      // As in encryption, empty input is returned as the same instance and the source is left
      // unchanged.
      if (xmlBlob.Length == 0)
        return xmlBlob;

      var result = new CoreXmlBlob();

      using (var xmlBlobStream = result.GetStream(BlobMode.WRITE))
      {
        using (var encryedXmlBlobReader = xmlBlob.GetXmlReader())
        {
          m_KnowHowProtectionService.WriteDecryptedXml(key, encryedXmlBlobReader, xmlBlobStream);
        }
      }
      return result;
    }

    /// <summary>
    /// The result is the same blob encrypted in place, not a new object.
    /// </summary>
    public CoreBlob EncryptCoreBlob(IProtectionKey key, CoreBlob blob)
    {
      if (blob.Length == 0)
        return blob;

      // All contents are copied to an array first, because opening the blob for writing empties
      // it.
      byte[] data = blob.ReadToArray();
      using (var blobStreamWrite = blob.GetStream(BlobMode.WRITE))
        m_KnowHowProtectionService.WriteEncryptedBinary(key, data, blobStreamWrite);

      return blob;
    }

    public CoreBlob DecryptCoreBlob(IProtectionKey key, CoreBlob blob)
    {
      if (blob.Length == 0)
        return blob;

      // The buffer below is a byte array, which needs an int size, so a blob of 2^31 bytes or more
      // is rejected before allocation.
      if (blob.Length > int.MaxValue)
        throw new ArgumentException("Length of coreBlob is bigger than expected", "blob");

      int decodedLength = 0;

      // The buffer is sized to the encoded length, and decoding writes its plaintext into it.
      var encodedBytes = new byte[blob.Length];

      using (var blobStreamRead = blob.GetStream(BlobMode.READ))
      {
        // The returned value is the number of decoded bytes in the buffer, or -1 on failure.
        decodedLength = m_KnowHowProtectionService.WriteDecryptedBinary(key, blobStreamRead, encodedBytes);
      }

      // A failed decryption (-1) leaves the blob as it is, since opening it for writing empties it.
      if (decodedLength == -1)
        throw new System.Security.Cryptography.CryptographicException("The protected blob could not be decrypted with the given key.");

      using (var blobStreamWrite = blob.GetStream(BlobMode.WRITE))
      {
        // Only the first decodedLength bytes are written back; e.g. 48 encoded bytes that decode
        // to 40 leave a 40-byte blob, and the rest of the buffer is dropped.
        blobStreamWrite.Write(encodedBytes, 0, decodedLength);
      }

      return blob;
    }

    /// <summary>
    /// Runs the same decryption as DecryptCoreBlob but only reads the blob and discards the
    /// plaintext. Any result other than -1, including 0, counts as success.
    /// </summary>
    public bool DecryptCoreBlobSuccessfull(IProtectionKey key, CoreBlob blob)
    {
      int decodedLength = 0;

      var encodedBytes = new byte[blob.Length];

      using (var blobStreamRead = blob.GetStream(BlobMode.READ))
      {
        decodedLength = m_KnowHowProtectionService.WriteDecryptedBinary(key, blobStreamRead, encodedBytes);
      }

      if(decodedLength == -1)
        return false;
      else
        return true;
    }

    public byte[] ConvertHash(byte[] hash)
    {
      return m_KnowHowProtectionService.ConvertHash(hash);
    }

    /// <summary>
    /// Calculates the MAC data over the given block and data.
    /// </summary>
    /// <param name="block">Block, containing some context infos, needed for the calculation.</param>
    /// <param name="data">Data to be integrity protected.</param>
    /// <returns>Returns the MAC data as byte array, the data itself if the PLC uses no CSI, or null if the block is missing or the data is empty or too long.</returns>
    public byte[] CalcMac(IBlock block, byte[] data)
    {
      // Only 1 to 1023 bytes are accepted. For example, a 1024-byte array or an empty one returns
      // null without touching the PLC.
      if (block == null || data == null || data.Length == 0 || data.Length > 1023)
        return null;

      var versionInfo = block.PLC.VersionInfo;
      // Here the caller gets back its own array instance, not a copy or a MAC.
      if (versionInfo.CsiMode == 0)
        return data; // No CSI. No signature validation needed.

      // A new calculator is obtained from the factory on each call; none is kept between calls.
      var macCalculator = m_Mc7PlusFactory.CreateMacCalculator();

      // Create TargetInfo:
      var targetInfo = new Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.TargetInfo(versionInfo.TargetId, versionInfo.PublicId, versionInfo.CsiMode);
      return macCalculator.CalcMac(targetInfo, data);
    }

    #endregion

    #region Private properties and methods
    #region Members
    /// <summary>
    /// Set once in the constructor and never null afterwards.
    /// </summary>
    private readonly IFactory m_Mc7PlusFactory;
    private readonly Siemens.Welrator.Lang.KnowHowProtection.KnowHowProtectionService m_KnowHowProtectionService;
    #endregion
    #endregion
  }
}
