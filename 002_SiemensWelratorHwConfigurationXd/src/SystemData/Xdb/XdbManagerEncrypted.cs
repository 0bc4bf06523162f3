/*
 * Turns the XDB image produced by the version 2 writer into one password-protected AES-256-GCM
 * blob. InitializeBinaryWriter points BinaryStream at an in-memory buffer, so the header, index
 * and SDB writes made through BinaryStream collect there instead of in FileStream. FinalizeXdbFile
 * then copies the buffer, encrypts it with a key derived from the station's XDB password, and
 * writes a header describing the encryption, followed by the ciphertext, to FileStream. Project
 * and station metadata go in as additional authenticated data, which ties them to the ciphertext
 * without encrypting them. The OpenSSL wrapper and the user-management service are both loaded on
 * demand through the working context's DLC manager.
 */
using System;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Security;
using System.IO;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.OpenSsl;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    public class XdbManagerEncrypted : XdbManagerVer2
    {
        /// <summary>
        /// Strength argument passed to RandomBytesEx for every salt and IV drawn here.
        /// </summary>
        private const int c_XdbEncrytionRandomStrength = 256;
        /// <summary>
        /// Ids that open the project and station sub-blocks of the AAD built by CreateAadBlock.
        /// </summary>
        private const int c_SubBlockIdAadProjectInfo = 1;
        private const int c_SubBlockIdAadStationInfo = 2;

        public XdbManagerEncrypted(IConfigBase pcStation, IConfigObjectCollection relevantModules, ISystemDataFeedback feedBackService)
            : base(pcStation, relevantModules, feedBackService)
        {
        }

        /// <summary>
        /// Sends every BinaryStream write into m_MemoryStream, so FinalizeXdbFile can read the
        /// complete image back with ToArray and encrypt it in one piece.
        /// </summary>
        protected override void InitializeBinaryWriter()
        {
            m_MemoryStream = new MemoryStream();
            BinaryStream = new BinaryWriter(m_MemoryStream);
        }

        /// <summary>
        /// Marker written as the first field of the encrypted blob.
        /// </summary>
        private const int c_XDBBlockId = 0xFEFE;
        /// <summary>
        /// Key-derivation iteration count. It is passed to EncryptGcm and also stored in the blob
        /// header, so decryption can repeat the same derivation.
        /// </summary>
        private const int c_KeyDeviationIterations = 1000;

        /// <summary>
        /// Loads the OpenSSL manager on first use and caches it. It returns null if the station,
        /// working context or DLC manager is missing, or if the load does not yield an
        /// IOpenSslManager. A null result is not cached, so the load is tried again on the next
        /// access.
        /// </summary>
        private IOpenSslManager OpenSslManager
        {
            get
            {
                if (null == m_OpenSslManager)
                    m_OpenSslManager = PcStation?.GetWorkingContext()?.DlcManager?.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates.OpenSslManager") as IOpenSslManager;

                return m_OpenSslManager;
            }
        }

        /// <summary>
        /// When the project is not protected, this reports success and writes none of the buffered
        /// data to FileStream. Otherwise it flushes, copies and closes the buffer, then writes the
        /// encrypted blob. A null or empty blob, which includes the case where the OpenSSL manager
        /// could not be loaded, makes it return false. Because the buffer is closed here, no writes
        /// through BinaryStream may follow.
        /// </summary>
        protected override bool FinalizeXdbFile()
        {
            // der Blob ist nur dann fehlerfrei zu schreieben, wenn das Projekt geschÃ¼tzt ist
            if (!IsProjectProtected(PcStation?.GetWorkingContext()))
                return true;

            // Flushing before ToArray ensures that nothing still held by the writer is missing
            // from the copied bytes.
            BinaryStream.Flush();
            Byte[] dataToEncrypt = m_MemoryStream.ToArray();
            m_MemoryStream.Close();

            Byte[] encryptedHeader = EncryptDataViaGcm(dataToEncrypt);

            if ((null == encryptedHeader) || (0 == encryptedHeader.Length))
                return false;

            FileStream.Write(encryptedHeader, 0, encryptedHeader.Length);
            return true;
        }

        /// <summary>
        /// Encrypts the plaintext and prefixes it with what a reader needs to decrypt it: the
        /// digest and cipher names, IV, salt, iteration count, AAD, authentication tag and
        /// plaintext length. Returns null when no OpenSSL manager is available. That check must
        /// come before GetIvValue and GetSaltValue, which use the manager without checking it.
        /// </summary>
        private Byte[] EncryptDataViaGcm(Byte[] dataToEncrypt)
        {
            if (null == OpenSslManager)
                return null;

            Byte[] iv = GetIvValue();
            Byte[] salt = GetSaltValue();
            Byte[] additionalAuthenticationData = CreateAadBlock();
            MessageDigest digest = GetMessageDigest();

            // calculate the whole header
            CipherMode cipherMode = CipherMode.AES_256_GCM;
            Byte[] authTag;
            // The digest, salt and iteration count feed the password-based key derivation. The AAD
            // is authenticated but not encrypted, and the returned tag covers both AAD and
            // ciphertext, so changing either one makes decryption fail.
            Byte[] encryptedData = OpenSslManager.EncryptGcm(dataToEncrypt, digest, GetXdbFilePassword(PcStation), salt, iv,
                additionalAuthenticationData, out authTag, c_KeyDeviationIterations);

            BlobCreator blobCreator = new BlobCreator();

            int sizeIndexBlb = blobCreator.Index;
            blobCreator.SerializeUShort(c_XDBBlockId);
            blobCreator.SerializeUShort(1); // version
            // Remembers where the total-size field sits. The field is written as 0 now and
            // overwritten at the end, once the blob length is known.
            int sizeIndexSz = blobCreator.Index;
            blobCreator.SerializeUInt(0);
            // Both names are written with a fixed length of 32, which keeps the fields after them
            // at fixed offsets.
            blobCreator.SerializeStringWithExactLength(ConvertDigest(digest), 32); // digest method name
            blobCreator.SerializeStringWithExactLength(cipherMode.ToString(), 32); // cipher method name
            blobCreator.SerializeByteArrayExt(2, iv);
            blobCreator.SerializeByteArrayExt(2, salt);
            blobCreator.SerializeUInt(c_KeyDeviationIterations);
            blobCreator.SerializeByteArrayExt(2, additionalAuthenticationData);
            blobCreator.SerializeByteArrayExt(2, authTag);
            blobCreator.SerializeUInt((uint)dataToEncrypt.Length);
            blobCreator.SerializeByteArrayExt(4, encryptedData);
            // Back-patches the size field with the byte count from the block id to the end. For
            // example, a blob that starts at Index 0 and ends at Index 600 stores 600, which
            // includes the id, the version and the size field itself.
            blobCreator.SerializeUInt((uint)(blobCreator.Index - sizeIndexBlb), sizeIndexSz);

            return blobCreator.ToByteArray();
        }

        /// <summary>
        /// Decrypts a stored secret through the user-management service. Any of the four caught
        /// exception types is turned into UserCanceled, and the caller only uses the result when it
        /// is NoError. Throws NotSupportedException when the service cannot be loaded; after the
        /// decrypt call, the service is unloaded again.
        /// </summary>
        internal static CryptReturnCode DecryptPassword(IWorkingContext wc, byte[] encodedValue, out string decryptedValue)
        {
            ISecUM secumHelper = wc.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.Sec.UserManagement.UmService") as ISecUM;
            if (secumHelper == null)
                throw new NotSupportedException();
            decryptedValue = string.Empty;
            CryptReturnCode crc;
            try
            {
                crc = secumHelper.Decrypt<string>(encodedValue, out decryptedValue, SecurityLevel.JobTriggerBackUpCreate);
            }
            catch (Automation.Umac.BL.SADS.SecurityLevelNotAvailableException)
            {
                crc = CryptReturnCode.UserCanceled;
            }
            catch (Automation.Basics.ApplicationFailedException)
            {
                crc = CryptReturnCode.UserCanceled;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                crc = CryptReturnCode.UserCanceled;
            }
            catch (Automation.Umac.BL.Common.Exceptions.InvalidCallingContractException)
            {
                crc = CryptReturnCode.UserCanceled;
            }

            wc.DlcManager.Unload(secumHelper as IDlc);
            return crc;
        }


        /// <summary>
        /// Derives the password from the PcXdbFilePassword attribute. The value is decoded as
        /// Base64 and decrypted through DecryptPassword. If the attribute read fails or decryption
        /// does not return NoError, the attribute text itself becomes the password. A null station
        /// throws ArgumentNullException.
        /// </summary>
        internal static SecureString GetXdbFilePassword(IConfigBase pcStation)
        {
            if (null == pcStation)
                throw new ArgumentNullException("pcStation");

            AttributeAccessCode accessCode = new AttributeAccessCode();
            String key = pcStation.AttributeAccess.GetAnyAttribute("PcXdbFilePassword", accessCode, String.Empty);

            String password;
            if (accessCode.IsOkay && (CryptReturnCode.NoError == DecryptPassword(pcStation.ConfigObject.GetWorkingContext(), Convert.FromBase64String(key), out password)))
                return password.StringToSecureString();
            else
                return key.StringToSecureString();
        }

        /// <summary>
        /// Maps the digest enum to the OpenSSL EVP function name stored in the header. Any value
        /// not listed gets the SHA-512 name.
        /// </summary>
        private string ConvertDigest(MessageDigest digest)
        {
            // MD5, SHA1, SHA224, SHA256, SHA384, SHA512, SHA3_256 and SHA3_512
            switch (digest)
            {
                case MessageDigest.MD5:
                    return "EVP_md5";
                case MessageDigest.SHA1:
                    return "EVP_sha1";
                case MessageDigest.SHA224:
                    return "EVP_sha224";
                case MessageDigest.SHA256:
                    return "EVP_sha256";
                case MessageDigest.SHA384:
                    return "EVP_sha384";
                case MessageDigest.SHA512:
                    return "EVP_sha512";
                case MessageDigest.SHA3_256:
                    return "EVP_sha3_256";
                case MessageDigest.SHA3_512:
                    return "EVP_sha3_512";
                default:
                    return "EVP_sha512";
            }
        }

        /// <summary>
        /// Digest choice comes from the station's XdbEncryptionDigest attribute, default SHA-512.
        /// The stored integer is cast directly to the enum.
        /// </summary>
        private MessageDigest GetMessageDigest()
        {
            return (MessageDigest)PcStation.AttributeAccess.GetAnyAttribute("XdbEncryptionDigest", new AttributeAccessCode(), (int)MessageDigest.SHA512);
        }

        /// <summary>
        /// Builds the AAD as two sub-blocks, project first and station second. Each holds an id
        /// byte, version 0 and a size placeholder, then the UTF-8 name, author and default-language
        /// comment, then the creation and modified times as tick counts. Each size is patched in
        /// afterwards.
        /// </summary>
        private Byte[] CreateAadBlock()
        {
            BlobCreator aadBlobCreator = new BlobCreator(c_KeyDeviationIterations);

            int sizeCrtBlock = aadBlobCreator.Index;
            // project info
            aadBlobCreator.SerializeByte(c_SubBlockIdAadProjectInfo);
            aadBlobCreator.SerializeByte(0); // version
            int sizeIndexPrj = aadBlobCreator.Index;
            aadBlobCreator.SerializeUShort(0);

            IConfigBase pcStation = PcStation;

            IConfigObject project = pcStation.GetProject();
            Byte[] name = Encoding.UTF8.GetBytes(project.GetName());
            aadBlobCreator.SerializeByteArrayExt(2, name);
            Byte[] author = Encoding.UTF8.GetBytes(GetAuthorAttribute(project));
            aadBlobCreator.SerializeByteArrayExt(2, author);
            Byte[] comment = Encoding.UTF8.GetBytes(GetComment(project.ConfigObject));
            aadBlobCreator.SerializeByteArrayExt(2, comment);

            aadBlobCreator.SerializeULong(GetCreationTime(project));
            aadBlobCreator.SerializeULong(GetModifiedTime(project));

            // The size counts from the sub-block's id byte, not from the size field, and is cast
            // to ushort, so each sub-block must stay below 65536 bytes.
            aadBlobCreator.SerializeUShort((ushort)(aadBlobCreator.Index - sizeCrtBlock), sizeIndexPrj);

            // station info
            sizeCrtBlock = aadBlobCreator.Index;
            aadBlobCreator.SerializeByte(c_SubBlockIdAadStationInfo);
            aadBlobCreator.SerializeByte(0); // version
            // sizeIndexPrj is reused here for the station sub-block's size field.
            sizeIndexPrj = aadBlobCreator.Index;
            aadBlobCreator.SerializeUShort(0);

            name = Encoding.UTF8.GetBytes(pcStation.GetName());
            aadBlobCreator.SerializeByteArrayExt(2, name);
            author = Encoding.UTF8.GetBytes(GetAuthorAttribute(pcStation));
            aadBlobCreator.SerializeByteArrayExt(2, author);
            comment = Encoding.UTF8.GetBytes(GetComment(pcStation.ConfigObject));
            aadBlobCreator.SerializeByteArrayExt(2, comment);

            aadBlobCreator.SerializeULong(GetCreationTime(pcStation));
            aadBlobCreator.SerializeULong(GetModifiedTime(pcStation));

            aadBlobCreator.SerializeUShort((ushort)(aadBlobCreator.Index - sizeCrtBlock), sizeIndexPrj);

            return aadBlobCreator.ToByteArray();
        }

        /// <summary>
        /// Returns the Author of the core attribute set, or an empty string when that set is not
        /// available.
        /// </summary>
        private string GetAuthorAttribute(IConfigBase configObject)
        {
            Automation.ObjectFrame.ICoreAttributes coreAttributeSet = configObject?.ConfigObject.CoreObject.GetAttributeSet(typeof(Automation.ObjectFrame.ICoreAttributes), false) as Automation.ObjectFrame.ICoreAttributes;
            if (null != coreAttributeSet)
                return coreAttributeSet.Author;
            return String.Empty;
        }

        private ulong GetCreationTime(IConfigBase configObject)
        {
            // Stored as raw DateTime tick counts, converted to ulong.
            return (ulong)configObject.ConfigObject.CoreObject.GetAttribute<DateTime>("Siemens.Automation.ObjectFrame.ICoreAttributes", "CreationTime").Ticks;
        }

        private ulong GetModifiedTime(IConfigBase configObject)
        {
            return (ulong)configObject.ConfigObject.CoreObject.GetAttribute<DateTime>("Siemens.Automation.ObjectFrame.ICoreAttributes", "ModifiedTime").Ticks;
        }

        /// <summary>
        /// Salt length in bytes comes from XdbEncryptionSaltLen, default 32. A fresh random salt is
        /// drawn for each encryption and recorded in the header.
        /// </summary>
        private Byte[] GetSaltValue()
        {
            int saltLength = PcStation.AttributeAccess.GetAnyAttribute("XdbEncryptionSaltLen", new AttributeAccessCode(), 32);
            return OpenSslManager.RandomBytesEx(saltLength, c_XdbEncrytionRandomStrength);

        }

        /// <summary>
        /// IV length in bytes comes from XdbEncryptionIVLen, default 32. A fresh random IV is drawn
        /// for each encryption and recorded in the header.
        /// </summary>
        private Byte[] GetIvValue()
        {
            int ivLength = PcStation.AttributeAccess.GetAnyAttribute("XdbEncryptionIVLen", new AttributeAccessCode(), 32);
            return OpenSslManager.RandomBytesEx(ivLength, c_XdbEncrytionRandomStrength);
        }

        /// <summary>
        /// Returns false when the working context, its resolver or the protection service is
        /// missing, so an unavailable service counts as unprotected.
        /// </summary>
        private bool IsProjectProtected(IWorkingContext wc)
        {
            Automation.Umac.BL.ProjectProtection.IProjectProtectionService projectProtectionService = wc?.DlcResolver?.Get<Automation.Umac.BL.ProjectProtection.IProjectProtectionService>();
            return (null != projectProtectionService) && projectProtectionService.IsProjectProtected;
        }

        /// <summary>
        /// Releases the buffer here in case FinalizeXdbFile never closed it. Disposing a
        /// MemoryStream that is already closed has no further effect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing &&
                (null != m_MemoryStream))
            {
                m_MemoryStream.Dispose();
                m_MemoryStream = null;
            }

            base.Dispose(disposing);
        }


        private MemoryStream m_MemoryStream;
        private IOpenSslManager m_OpenSslManager;

    }
}
