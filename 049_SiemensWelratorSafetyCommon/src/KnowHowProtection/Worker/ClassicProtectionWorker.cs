/*
 * Protects and unprotects classic F-blocks by encrypting or decrypting the XML of each compile
 * unit, keeping protection flags and a password hash on the block and its units. Lock and
 * EnableProtection encrypt every unit that has XML. UnLock decrypts them, decompresses content
 * wrapped as CompressedCompileUnit, and clears the protection data. Keys come from the factory's
 * key generator; for code blocks the key uses a built-in password instead of the caller's.
 * ContentAsBase64Reader exposes an XML element's base64 text as a read-only stream for the base
 * class's decompression.
 */
namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Worker
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Security;
    using System.Xml;
    using Interface.FOM;
    using Interface.KnowHowProtection;
    using Interface.Utilities;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.Compression;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.KnowHowProtection;
    using Siemens.Welrator.Safety.Common.KnowHowProtection.Factory;

    internal class ClassicProtectionWorker : ProtectionWorkerBase
    {
        private readonly IKnowHowProtectionFactory m_KnowHowProtectionFactory;
        private readonly IKnowHowProtectionService m_KnowHowProtectionService;

        public ClassicProtectionWorker(IFBlock fBlock, IKnowHowProtectionFactory knowHowProtectionFactory, IKnowHowProtectionService knowHowProtectionService)
            : base(fBlock)
        {
            this.m_KnowHowProtectionFactory = knowHowProtectionFactory ?? throw new ArgumentNullException(nameof(knowHowProtectionFactory));
            this.m_KnowHowProtectionService = knowHowProtectionService ?? throw new ArgumentNullException(nameof(knowHowProtectionService));
        }

        public override void Lock(SecureString password)
        {
            // Units are encrypted before the block flags are set, so an exception while encrypting
            // leaves the block flags as they were.
            this.ProcessCompileUnits(true, password);
            this.FBlock.ProtectionMode = ProtectionMode.ReadProtected;
            this.FBlock.IsKnowHowProtected = true;

            string unsecurePassword = password.ConvertToUnsecrureString();
            string passwordHash = string.Empty;
            // An empty password stores an empty hash on the block. A non-empty one stores the
            // base64 hash, the same value Encrypt gives each unit.
            if (!string.IsNullOrEmpty(unsecurePassword))
            {
                passwordHash = this.HashPassword(password);
            }

            this.FBlock.SetPassword(passwordHash);
        }

        public override bool UnLock(SecureString password)
        {
            // Returns true whenever no exception is thrown; failures surface as exceptions from
            // decryption or the XML check.
            this.ProcessCompileUnits(false, password);
            this.FBlock.ProtectionMode = ProtectionMode.NotProtected;

            this.FBlock.UpgradeBlockIfRequired();

            return true;
        }

        public override void EnableProtection(SecureString password)
        {
            // The keep flag is set before locking, so it is already in place even if Lock throws.
            this.FBlock.SetKeepKnowHowProtection(true);
            this.Lock(password);
        }

        public override void DisableProtection(SecureString password)
        {
            // Classic blocks cannot have protection disabled through this worker; callers get
            // NotSupportedException.
            throw new NotSupportedException();
        }

        private void ProcessCompileUnits(bool encrypt, SecureString password)
        {
            this.FBlock.GetCompileUnits().ForEach(t => this.CryptUnit(t, encrypt, password));
        }

        private void CryptUnit(IFCompileUnit compileUnit, bool encrypt, SecureString password)
        {
            // Units without XML are left untouched in both directions.
            if (compileUnit.Xml.IsNullOrEmpty() || compileUnit.Xml.Length == 0)
            {
                return;
            }

            if (encrypt)
            {
                this.Encrypt(compileUnit, password);
            }
            else
            {
                this.Decrypt(compileUnit, password);
            }
        }

        private void Decrypt(IFCompileUnit compileUnit, SecureString password)
        {
            // Encrypt and Decrypt both derive the key through GenerateKey, so a unit decrypts with
            // the same key it was encrypted with.
            var key = this.GenerateKey(compileUnit, password);
            var blob = new CoreXmlBlob(compileUnit.Xml);
            blob.SaveFromXmlDocument(compileUnit.XmlDocument);

            var decryptedXml = this.m_KnowHowProtectionService.DecryptCoreXmlBlob(blob, key);
            // Decrypted content may itself be a compressed wrapper; other content passes through
            // unchanged.
            var decompressedXml = this.DecompressCoreXmlBlobIfNeccessary(decryptedXml);

            compileUnit.XmlDocument = decompressedXml.LoadAsXmlDocument();

            // Clears the unit's password, protection mode and know-how flag, checks the decrypted
            // XML, and empties the block password; this happens once per unit.
            this.UnprotectCompileUnit(compileUnit);
            compileUnit.CheckDecryptedXml();
            this.FBlock.SetPassword(string.Empty);
        }

        private void UnprotectCompileUnit(IFCompileUnit compileUnit)
        {
            this.PrepareCompileUnit(compileUnit, string.Empty, ProtectionMode.NotProtected, false);
        }

        private void Encrypt(IFCompileUnit compileUnit, SecureString password)
        {
            // The unit is marked know-how protected with the password hash before its key is
            // generated and its content serialized and encrypted.
            this.PrepareCompileUnit(compileUnit, this.HashPassword(password), ProtectionMode.KnowHowProtected, true);
            var key = this.GenerateKey(compileUnit, password);

            var blob = new CoreXmlBlob(compileUnit.Xml);
            blob.SaveFromXmlDocument(compileUnit.XmlDocument);

            var encryptedXml = this.m_KnowHowProtectionService.EncryptCoreXmlBlob(blob, key);
            compileUnit.XmlDocument = encryptedXml.LoadAsXmlDocument();
        }

        private void PrepareCompileUnit(IFCompileUnit compileUnit, string password, ProtectionMode protectionMode, bool hasToBeKnowHowProtected)
        {
            compileUnit.Password = password;
            compileUnit.Protection = protectionMode;
            compileUnit.IsKnowHowProtected = hasToBeKnowHowProtected;
        }

        private ICoreKey GenerateKey(IFCompileUnit fCompileUnit, SecureString password)
        {
            return this.GenerateKeyIntern(fCompileUnit, KnowHowProtectionPasswordIdentifier.KopId_Password, password);
        }

        private ICoreKey GenerateKeyIntern(IFCompileUnit fCompileUnit, Interface.KnowHowProtection.KnowHowProtectionPasswordIdentifier identifier, SecureString password)
        {
            // For code blocks the caller's password is replaced by the built-in KopId_Password
            // password, so the key does not depend on what the user typed; other blocks use the
            // given password.
            if (this.FBlock is IFCodeBlock)
            {
                password = this.m_KnowHowProtectionFactory.GetKnowHowProtectionPassword(identifier);
            }

            return this.GenerateKeyDefault(fCompileUnit, password);
        }

        private ICoreKey GenerateKeyDefault(IFCompileUnit fCompileUnit, SecureString password)
        {
            return this.m_KnowHowProtectionFactory.CreateKeyGenerator().GenerateKey(fCompileUnit, password);
        }

        public string HashPassword(SecureString password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // Hashes through a fresh security strings wrapper and encodes the bytes as base64; a
            // null password has already thrown before any wrapper exists.
            using (Security.ISecurityStringsWrapper hashContext = new Security.SecurityStringsWrapper())
            {
                return Convert.ToBase64String(hashContext.ComputeHash(password));
            }
        }
    }

    /// <summary>
    /// Adapts an XmlReader positioned on an element into a forward-only, read-only stream of that
    /// element's base64-decoded content; only Read is usable.
    /// </summary>
    internal class ContentAsBase64Reader : Stream
    {
        private XmlReader XmlReader { get; }

        internal ContentAsBase64Reader(XmlReader xmlReader)
        {
            this.XmlReader = xmlReader;
            // Advances one node, from the start element into its content, where
            // ReadContentAsBase64 can read.
            this.XmlReader.Read();
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override void Flush()
        {
            throw new System.NotImplementedException();
        }

        public override long Length => throw new System.NotImplementedException();

        public override long Position
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Decodes up to count bytes per call and returns 0 once the content is exhausted,
            // which ends the caller's copy loop.
            return this.XmlReader.ReadContentAsBase64(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotImplementedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new System.NotImplementedException();
        }
    }
}
